/*
 * Drives an experience display made of a level number text, a level transform and a gradient block
 * bar. Init builds the bar's own Init, forwards progress to it and disposes it in Dispose. The
 * other methods write straight to the backing components.
 */
using com.beltelor.TLPLib.Components.BlockBar;
using com.beltelor.TLPLib.Components.gradient;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using com.beltelor.TLPLib.dispose;

namespace Assets.Code.Experience {
    public class ExperienceBinding : MonoBehaviour {
        [SerializeField, NotNull] Text _number;
        [SerializeField, NotNull] Transform _levelTransform;
        [SerializeField, NotNull] GradientSimpleBlockBar experienceBlockBar;

        public class Init : System.IDisposable {
            public Transform levelTransform => backing._levelTransform;
            public Text number => backing._number;

            readonly ExperienceBinding backing;
            /// <summary>
            /// Created in the constructor and released only in Dispose, so Init must be disposed to
            /// free it.
            /// </summary>
            readonly GradientSimpleBlockBar.Init init;

            public Init(ExperienceBinding backing) {
                this.backing = backing;
                init = new GradientSimpleBlockBar.Init(backing.experienceBlockBar);
            }

            /// <summary>
            /// The value is passed to the bar unchanged, so its valid range is whatever the bar
            /// accepts.
            /// </summary>
            public void refreshExp(float progress) {
                init.setProgress(progress);
            }

            public void setLevelText(string levelText) {
                backing._number.text = levelText;
            }

            public void setActive(bool active) {
                backing.gameObject.SetActive(active);
            }
            
            public void Dispose() {
                init.Dispose();
            }
        }
    }
}
