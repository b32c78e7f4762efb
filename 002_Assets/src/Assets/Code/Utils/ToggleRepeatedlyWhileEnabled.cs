/*
 * Runs the inherited coroutine only while enabled: OnEnable starts one unless one is already
 * recorded, and OnDisable stops it and clears the record so the next enable starts fresh.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace Assets.Code.Utils {
  public class ToggleRepeatedlyWhileEnabled : ToggleRepeatedlyBase, IMB_OnEnable, IMB_OnDisable {
    Option<Coroutine> coroutine;

    public void OnEnable() {
      if (coroutine.isNone)
        coroutine = F.opt(StartCoroutine(run()));
    }

    public void OnDisable() {
      foreach (var c in coroutine) StopCoroutine(c);
      coroutine = Option<Coroutine>.None;
    }
  }
}
