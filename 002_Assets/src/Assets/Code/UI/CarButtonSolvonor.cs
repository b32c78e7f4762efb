/*
 * Adds selection and lock display to CarSpritesDisplay by toggling serialized child objects, and
 * exposes an arrow transform read-only.
 */
using UnityEngine;
using UnityEngine.UI;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Data;
using JetBrains.Annotations;

namespace Assets.Code.UI {
    public class CarButtonSolvonor : CarSpritesDisplay {
        [SerializeField, NotNull] GameObject selectedGO;
        [SerializeField, NotNull] GameObject lockedGO;
        [SerializeField, NotNull] GameObject unlockedGO;
        [SerializeField, NotNull] Transform _arrow;

        public void setSelected(bool selected) {
            selectedGO.SetActive(selected);
        }

        /// <summary>
        /// The locked and unlocked objects are set to opposite states, so exactly one of them is
        /// active after each call.
        /// </summary>
        public void setLocked(bool locked) {
            lockedGO.SetActive(locked);
            unlockedGO.SetActive(!locked);
        }

        public Transform arrow { get { return _arrow; } }
    }
}
