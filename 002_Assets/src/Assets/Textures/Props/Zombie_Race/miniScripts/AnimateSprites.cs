/*
 * Cycles the SpriteRenderer on this object through the sprites array, one sprite every `seconds`,
 * wrapping back to the first sprite; the renderer is fetched once in Awake.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Textures.Props.Zombie_Race.miniScripts
{
    [RequireComponent(typeof(SpriteRenderer))]
    class AnimateSprites : MonoBehaviour, IMB_Update, IMB_Awake
    {
        public Sprite[] sprites;
        public float seconds = 0.2f;
        float savedTime = 0;
        private int ind;
        SpriteRenderer sr;

        public void Awake() {
            sr = gameObject.GetComponent<SpriteRenderer>();
        }

        public void Update() {
            if (sprites == null || sprites.Length == 0) return;
            // Waits until the interval has passed. With seconds 0.2 and savedTime 1.0, the next
            // sprite shows only once Time.time passes 1.2.
            if ((savedTime + seconds) >= Time.time) return;
            // ind reaches sprites.Length right after the last sprite is shown, so it is reset here
            // before indexing.
            if (ind == sprites.Length) ind = 0;
            savedTime = Time.time;
            sr.sprite = sprites[ind];
            ind++;
        }
    }
}
