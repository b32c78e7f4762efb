/*
 * Extends the free-coins popup so a single show call also writes the experience amount, as plain
 * digits, into both experience texts, then hands the coins to the base popup's display and result
 * future.
 */
using System;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.LevelFinish {
    [Serializable]
    public class DoubleCoinsAndExperiencePopup : FreeCoinsPopup {
        [SerializeField, NotNull] private Text leftXpCount;
        [SerializeField, NotNull] private Text rightXpCount;

        public Future<PopupResult> show(int coins, uint exp) {
            leftXpCount.text = rightXpCount.text = exp.ToString();
            return show(coins);
        }
    }
}
