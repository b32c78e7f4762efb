using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.GamePlugins {
  /// <summary>A part of a car that meets water: each trigger it enters (water, mud, ...) is a splash.</summary>
  public class WaterFloatSimple : MonoBehaviour, IMB_OnTriggerEnter2D {
    readonly Subject<Collider2D> _splash = new Subject<Collider2D>();
    public IObservable<Collider2D> splash => _splash;

    public void OnTriggerEnter2D(Collider2D collision) => _splash.push(collision);
  }
}
