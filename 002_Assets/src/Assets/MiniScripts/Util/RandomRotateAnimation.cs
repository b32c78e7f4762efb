/*
 * Spins this object continuously at a random angular speed, picked once in Start with each axis
 * drawn between startRotation and endRotation.
 */
using System;
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;
using Random = UnityEngine.Random;
using Space = UnityEngine.Space;

namespace Assets.MiniScripts.Util {
  class RandomRotateAnimation: MonoBehaviour, IMB_Update, IMB_Start {
    [SerializeField] Space space = Space.Self;
    [SerializeField] Vector3 startRotation;
    [SerializeField] Vector3 endRotation;
    Vector3 rotation;

    public void Start() {
      rotation = new Vector3(
          Random.Range(startRotation.x, endRotation.x),
          Random.Range(startRotation.y, endRotation.y),
          Random.Range(startRotation.z, endRotation.z)
      );
    }

    public void Update() {
      // Multiplying by deltaTime makes the rotation degrees per second, so a y of 90 turns a
      // quarter turn each second at any frame rate.
      transform.Rotate(rotation * Time.deltaTime, space);
    }
  }
}
