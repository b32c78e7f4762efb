/*
 * On enable, keeps the object active with probability randomProbability and otherwise deactivates
 * it; onlyOnce limits the roll to the first enable.
 */
using AdvancedInspector;
using com.beltelor.TLPLib.Components.Interfaces;

namespace Assets.MiniScripts {
    using UnityEngine;

    [AdvancedInspector(true)]
    public class RandomToggle : MonoBehaviour, IMB_OnEnable {
        
        [Help(HelpType.PreInfo, @"Probability to keep object enabled, 0 - always disabled, 1 always enabled")]
        [Range(0, 1)] public float randomProbability = 0.5f;
        [SerializeField] private bool onlyOnce;

        private bool randomizedOnce;
        
        public void OnEnable() {
            if (onlyOnce && randomizedOnce)
                return;

            randomizedOnce = true;
            // Example: with 0.5, a roll of 0.7 deactivates the object and a roll of 0.3 keeps it
            // active.
            if (Random.value > randomProbability)
                gameObject.SetActive(false);
        }
    }
}
