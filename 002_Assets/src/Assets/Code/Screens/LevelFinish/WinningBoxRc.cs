/*
 * Holds the level-finish place display, meaning its text, trophy image and background with their
 * DOTween animations, plus serialized trophy data for the first three places. FormerlySerializedAs
 * keeps values saved under the older field names after the fields were renamed with underscores.
 */
using System;
using Assets.Code.Models;
using com.beltelor.TLPLib.Functional;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Assets.Code.Screens.LevelFinish {
    public class WinningBoxRc : MonoBehaviour {
        
        [SerializeField, FormerlySerializedAs("trophies")]
        private Trophies _trophies;
        
        [Serializable]
        public struct Trophies {
            [SerializeField, FormerlySerializedAs("first")]
            private TrophyData _first;
            [SerializeField, FormerlySerializedAs("second")]
            private TrophyData _second;
            [SerializeField, FormerlySerializedAs("third")]
            private TrophyData _third;

            /// <summary>
            /// Only places 1, 2 and 3 map to a trophy. Any other value, such as 0 or 4, gives None.
            /// </summary>
            public Option<TrophyData> trophyByPlace(FinishData data) {
                switch (data.place) {
                    case 1: return first.some();
                    case 2: return second.some();
                    case 3: return third.some();
                }
                return Option<TrophyData>.None;
            }

            public TrophyData first => _first;
            public TrophyData second => _second;
            public TrophyData third => _third;
        }

        [Serializable]
        public struct TrophyData {
            [SerializeField, NotNull, FormerlySerializedAs("trophySprite")]
            private Sprite _trophySprite;
            [SerializeField, NotNull, FormerlySerializedAs("multiplierSprite")]
            private Sprite _multiplierSprite;
            /// <summary>
            /// No range is checked here. The value is returned exactly as set in the inspector.
            /// </summary>
            [SerializeField]
            private float _percentFromCoinsReward;

            public Sprite trophySprite => _trophySprite;
            public Sprite multiplierSprite => _multiplierSprite;
            public float percentFromCoinsReward => _percentFromCoinsReward;
        }
        
        [NotNull] public DOTweenAnimation placeTextAnimation;
        [NotNull] public DOTweenAnimation trophyAnimation;
        [NotNull] public Text placeText;
        [NotNull] public Image placeTrophy;
        [NotNull] public Image background;

        /// <summary>
        /// This is a read-only view of the serialized trophy set. Because Trophies is a struct,
        /// callers get a copy.
        /// </summary>
        public Trophies trophies => _trophies;
    }
}
