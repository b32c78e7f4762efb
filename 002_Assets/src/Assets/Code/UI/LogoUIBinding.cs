/*
 * Holds a play button offset editable in the Inspector, which defaults to 150 units down.
 */
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.UI {
    public class LogoUIBinding : MonoBehaviour {
        public Vector2 playButtonOffset = new Vector2(0f, -150f);
    }
}
