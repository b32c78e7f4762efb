/*
 * Puts the material passed to setChoice onto the Renderer's sharedMaterial, so no per-object
 * material copy is made.
 */
using UnityEngine;

namespace Assets.Code.Utils {
  [RequireComponent(typeof(Renderer))]
  public class RandomMaterial : RandomOnAwake<Material> {
    protected override void setChoice(Material a) { GetComponent<Renderer>().sharedMaterial = a; }
  }
}
