/*
 * Asset listing the logo objects for the splash screen, creatable from the Game menu.
 */
using UnityEngine;

namespace Assets.Code.Init {
  [CreateAssetMenu(menuName = "Game/Splash Screen Logos")]
  [AdvancedInspector.AdvancedInspector(true)]
  public class SplashScreenLogos : ScriptableObject {
    public GameObject[] logos;
  }
}
