/*
 * Picks one random Material on Awake through RandomOnAwake and assigns it as the shared material
 * of every target renderer, warning when targets is empty.
 */
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace Assets.Code.Utils {
  public class RandomMaterialMultiple : RandomOnAwake<Material> {
    [SerializeField] Renderer[] targets;

    public override void Awake() {
      base.Awake();
      if (targets.isEmpty() && Log.d.isWarn()) Log.d.warn(
        $"{nameof(RandomMaterialMultiple)}#{nameof(targets)} is empty on game object '{name}'"
      );
    }

    protected override void setChoice(Material a) {
      foreach (var r in targets) r.sharedMaterial = a;
    }
  }
}
