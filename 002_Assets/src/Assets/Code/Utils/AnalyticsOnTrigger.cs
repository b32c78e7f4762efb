/*
 * Sends one analytics event with the set action and label when a collider on the Body or Wheel
 * layer enters this trigger, at most once per cooldown seconds.
 */
using Assets.Code.Init;
using com.beltelor.ObroVia.Analytics;
using UnityEngine;

namespace Assets.Code.Utils
{
    public class AnalyticsOnTrigger : MonoBehaviour
    {
        public float cooldown = 1f;
        public static LORVARELAnalytics analytics;
        public string action;
        public string label;

        private float lastTrigger = float.MinValue;

        void OnTriggerEnter2D(Collider2D collision)
        {
            if (!enabled) return;
            // lastTrigger starts at float.MinValue, so the first contact passes; it updates only
            // when an event is sent.
            if (Time.time - lastTrigger < cooldown) return;
            if (collision.gameObject.layer == (int) unity_setting_handles.Layers.Body || collision.gameObject.layer == (int) unity_setting_handles.Layers.Wheel)
            {
                lastTrigger = Time.time;
                analytics.report(new AE_OnTrigger(action, label));
            }
        }
    }
}
