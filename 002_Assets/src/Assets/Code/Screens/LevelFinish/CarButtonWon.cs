/*
 * Level-finish car display that exposes its close, play and watch-ad click forwarders to other
 * code and shows a cars skin model through the base class's car setup.
 */
using Assets.Code.Cars.Customizable;
using Assets.Code.Models;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Code.Screens.LevelFinish
{
    public class CarButtonWon : CarSpritesDisplay
    {
        /// <summary>
        /// FormerlySerializedAs keeps values already saved under the older field names close and
        /// play; _watchAd has no earlier name.
        /// </summary>
        [SerializeField][NotNull][FormerlySerializedAs("close")] private com.beltelor.TLPLib.Components.UIClickForwarder _close;
        [SerializeField][NotNull][FormerlySerializedAs("play")] private com.beltelor.TLPLib.Components.UIClickForwarder _play;
        [SerializeField][NotNull] private com.beltelor.TLPLib.Components.UIClickForwarder _watchAd;
        public com.beltelor.TLPLib.Components.UIClickForwarder close { get { return _close; } }
        public com.beltelor.TLPLib.Components.UIClickForwarder play { get { return _play; } }
        public com.beltelor.TLPLib.Components.UIClickForwarder watchAd { get { return _watchAd; } }
        public void setModel(CarsSkinModel model, CarMaterialFactory carMaterialFactory) { setCarWithCurrentParts(model, carMaterialFactory, 20f); }
    }
}
