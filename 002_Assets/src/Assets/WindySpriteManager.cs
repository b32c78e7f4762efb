/*
 * Copies the wind settings from the inspector onto the shared windy material every frame. Every
 * renderer that uses that material gets the same speed, strength, wave, amplitude and direction.
 */
using UnityEngine;

namespace Assets {
    public class WindySpriteManager : MonoBehaviour {
        public float speed = 3f;
        public float sideWave = 1f;
        public float amplitude = 1f;
        public float constantStrength = 0f;
        public Vector3 windDirection = new Vector3(1, 0, 0);

        /// <summary>
        /// Set to whichever manager ran Awake last.
        /// </summary>
        public static WindySpriteManager instance;

        private int idSpeed;
        private int idConstantStrength;
        private int idSideWave;
        private int idAmplitude;
        private int idWindDirection;

        /// <summary>
        /// Resolves the shader property names to IDs once, so Update can use the faster ID
        /// overloads of SetFloat and SetVector.
        /// </summary>
        void Awake() {
            instance = this;
            idSpeed = Shader.PropertyToID("_speed");
            idConstantStrength = Shader.PropertyToID("_constantStrength");
            idSideWave = Shader.PropertyToID("_sideWave");
            idAmplitude = Shader.PropertyToID("_amplitude");
            idWindDirection = Shader.PropertyToID("_windDirection");
        }

        void Update() {
            var mat = WindySpriteHelper.getDefaultMaterial();

            mat.SetFloat(idSpeed, speed);
            mat.SetFloat(idConstantStrength, constantStrength);
            mat.SetFloat(idSideWave, sideWave);
            mat.SetFloat(idAmplitude, amplitude);
            mat.SetVector(idWindDirection, windDirection);
        }
    }
}
