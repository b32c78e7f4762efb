/*
 * Holds inspector-assigned references for a box purchase screen: buy and close click forwarders,
 * the box object, delayStuff, a glitter particle system and the price text.
 */
using Assets.Code.Utils;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Tween.fun_tween;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Currency {
  public class BuySupriseBoxBinding : MonoBehaviour {
    public UIClickForwarder buyBoxButton;
    public UIClickForwarder closeButton;
    public GameObject boxGameObject;
    public GameObject delayStuff;
    public ParticleSystem glitterParticleSystem;
    public Text boxPriceText;
  }
}
