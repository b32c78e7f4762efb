/*
 * Unity component that exposes what a weapon upgrade animation needs: objects shown before and
 * after the upgrade, scale-in and scale-out durations, a holder transform for the car and a tint
 * image. It only stores these inspector-assigned values and hands them out read-only.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Weapons {
  public class WeaponUpgradeAnimationBinding : MonoBehaviour {
    [SerializeField, NotNull] private GameObject _beforeUpgrade;
    [SerializeField, NotNull] private GameObject _afterUpgrade;
    [SerializeField] private float _scaleInAnimDuration;
    [SerializeField] private float _scaleOutAnimDuration;

    [SerializeField] private Transform _carHolder;
    [SerializeField] private Image _tint;

    public GameObject beforeUpgrade { get { return _beforeUpgrade; } }
    public GameObject afterUpgrade { get { return _afterUpgrade; } }
    public float scaleInAnimDuration { get { return _scaleInAnimDuration; } }
    public float scaleOutAnimDuration { get { return _scaleOutAnimDuration; } }
    public Transform carHolder { get { return _carHolder; } }
    public Image tint { get { return _tint; } }
  }
}
