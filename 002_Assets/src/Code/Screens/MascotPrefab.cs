/*
 * Serializable prefab reference typed to Mascot for inspector assignment.
 */
using System;
using com.beltelor.TLPLib.Data;
using JetBrains.Annotations;
using UnityEngine;

namespace Code.Screens {
  [Serializable] public class MascotPrefab : TagPrefab<Mascot> { }
}
