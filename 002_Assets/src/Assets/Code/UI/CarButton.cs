/*
 * Exposes four serialized references through read-only properties: the down-scale-with-sound
 * component, two canvases and a background rect. Other code can read them, while only the
 * Inspector assigns them.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.Models;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using Assets.Code.Utils;
using JetBrains.Annotations;

namespace Assets.Code.UI {
    public class CarButton : CarSpritesDisplay {
        /// <summary>
        /// NotNull marks these fields as required, but the getters do no null check, so an
        /// unassigned field reaches the caller as null.
        /// </summary>
        [SerializeField, NotNull] UIDownScaleWithSound _uiDownScale;
        [SerializeField, NotNull] Canvas _greenTextCanvas;
        [SerializeField, NotNull] Canvas _buttonCanvas;
        [SerializeField, NotNull] RectTransform _greenTextBackground;

        public UIDownScaleWithSound uiDownScale { get { return _uiDownScale; } }

        public Canvas greenTextCanvas { get { return _greenTextCanvas; } }

        public Canvas buttonCanvas { get { return _buttonCanvas; } }

        public RectTransform greenTextBackground { get { return _greenTextBackground; } }
    }

}
