/*
 * Swaps the renderer's material shader on demand; Start must run first to cache the Renderer.
 */
using UnityEngine;
using com.beltelor.TLPLib.Components.Interfaces;

namespace Assets.MiniScripts.Util {
  [RequireComponent(typeof(Renderer))]
  class ChangeMaterialShader : MonoBehaviour, IMB_Start {
    [SerializeField] Shader shader;

    Renderer rend;

    public void Start() {
      rend = gameObject.GetComponent<Renderer>();
    }

    public void ChangeShader() {
      rend.material.shader = shader;
    }
  }
}
