// Stand-in for Destructible2D (Destructible2D.D2dDestructible): a destructible sprite and its
// event after a split, which hands on the pieces. The stand-in cuts nothing, so it fires only when
// the host or a test invokes it.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Destructible2D {
  public class D2dDestructible : MonoBehaviour {
    [Serializable] public class D2dDestructibleListEvent : UnityEvent<List<D2dDestructible>> { }

    public D2dDestructibleListEvent OnEndSplit = new D2dDestructibleListEvent();
  }
}
