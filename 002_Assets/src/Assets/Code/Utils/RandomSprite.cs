/*
 * Sets the SpriteRenderer's sprite to whichever sprite setChoice receives.
 */
using UnityEngine;

namespace Assets.Code.Utils {
  [RequireComponent(typeof(SpriteRenderer))]
  public class RandomSprite : RandomOnAwake<Sprite> {
    protected override void setChoice(Sprite a) { GetComponent<SpriteRenderer>().sprite = a; }
  }
}
