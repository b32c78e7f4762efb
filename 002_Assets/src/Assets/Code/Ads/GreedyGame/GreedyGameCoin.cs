/*
 * Supplies the textures that coin native ads read through the base class: one static list shared
 * by every instance, empty until assigned.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using UnityEngine;

namespace Assets.Code.Ads.GreedyGame
{
    public class GreedyGameCoin : GreedyGameNativeAd
    {
        [NonSerialized]
        public static ImmutableList<Texture2D> textures = ImmutableList<Texture2D>.Empty;

        public override IList<Texture2D> textureSource
        {
            // Returns the shared static list, so replacing it changes what every coin instance
            // sees.
            get { return textures; }
        }
    }
}
