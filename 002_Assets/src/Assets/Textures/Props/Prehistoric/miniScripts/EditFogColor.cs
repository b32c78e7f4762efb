/*
 * Changes the scene's global fog settings, either at once or through coroutines that blend from
 * the current values to the configured ones. Entering a 2D trigger only sets the fog colour. The
 * other public methods apply the mode, distances and density, or start tweens. Several calls can
 * start several tweens that write fog values in the same frames.
 */
namespace Assets.Textures.Props.Prehistoric.miniScripts {
    using System.Collections;
    using com.beltelor.TLPLib.Components.Interfaces;
    using com.beltelor.TLPLib.Concurrent;
    using com.beltelor.TLPLib.Data;
    using com.beltelor.TLPLib.Extensions;
    using UnityEngine;

    [AddComponentMenu("")]
    public class EditFogColor : MonoBehaviour, IMB_OnTriggerEnter2D {

        [SerializeField] private float duration;
        [SerializeField] private Color color;
        [SerializeField] private FogMode fogMode;
        [SerializeField] private float fogDensity;
        [SerializeField] private float startFog;
        [SerializeField] private float endFog;

        public void OnTriggerEnter2D(Collider2D other) {
            RenderSettings.fogColor = color;
        }

        public void SetGlobalFog(){
            RenderSettings.fogMode = fogMode;
            RenderSettings.fogDensity = fogDensity;
            RenderSettings.fogStartDistance = startFog;
            RenderSettings.fogEndDistance = endFog;       
        }

        public void SetFogColor(){
            RenderSettings.fogColor = color;      
        }

        public void ColorTweenWithDuration(){
            StartCoroutine(TweenColor(duration));
        }

        public void ColorTween(float seconds){
            StartCoroutine(TweenColor(seconds));
        }

        public void FogModeTween(float seconds){
            StartCoroutine(TweenFogMode(seconds));
        }

        /// <summary>
        /// The starting colour is read when the tween begins, so a tween started during another one
        /// starts from the partly blended colour.
        /// </summary>
        private IEnumerator TweenColor(float seconds){
            var originalColor = RenderSettings.fogColor;
            // The loop advances one frame per step. Lerping from color to the original by 1 -
            // value equals going from the original to color by value. Example: a value of 0.25
            // moves a quarter of the way.
            var interval = new CoroutineInterval(seconds.seconds());
            foreach (Percentage percentage in interval){
                RenderSettings.fogColor = Color.Lerp(color, originalColor, 1-percentage.value);
                yield return null;
            }
        }

        private IEnumerator TweenFogMode(float seconds){
            var startingStartFog = RenderSettings.fogStartDistance;
            var startingEndFog = RenderSettings.fogEndDistance;
            var startingDensity = RenderSettings.fogDensity;
            var interval = new CoroutineInterval(seconds.seconds());
            foreach (Percentage percentage in interval){
                RenderSettings.fogStartDistance = Mathf.Lerp(startFog, startingStartFog, 1 - percentage.value);
                RenderSettings.fogEndDistance = Mathf.Lerp(endFog, startingEndFog, 1 - percentage.value);
                RenderSettings.fogDensity = Mathf.Lerp(fogDensity, startingDensity, 1 - percentage.value);
                yield return null;
            }
            // The targets are set after the loop, so the fog ends exactly on them even if the last
            // percentage falls short of 1.
            RenderSettings.fogStartDistance = startFog;
            RenderSettings.fogEndDistance = endFog;
            RenderSettings.fogDensity = fogDensity;
        }
        
        public void setDuration(float duration){
            this.duration = duration;
        }
    }

}
