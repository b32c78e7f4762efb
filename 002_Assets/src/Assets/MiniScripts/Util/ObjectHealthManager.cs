/*
 * Tracks an object's hit points, which start at maxHp in Start and change through AddHealth. Any
 * change, healing included, is ignored until delayBetweenHits has passed since the last accepted
 * one. After each accepted change it fires threshold, hit or death events and scales the optional
 * health bar along X.
 */
using System;
using Assets.modules.code_events.Events;
using AdvancedInspector;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.unity_serialization;
using com.beltelor.TLPLib.Utilities;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.MiniScripts.Util {

    public class ObjectHealthManager : MonoBehaviour, IMB_Start {
        [SerializeField] private int maxHp;
        [SerializeField] private float delayBetweenHits;
        [SerializeField, NotNull, AdvancedInspector.CreateDerived] private CodeEvent[] onHit = CodeEvent.empty;
        [SerializeField, NotNull, AdvancedInspector.CreateDerived] private CodeEvent[] onDeath = CodeEvent.empty;
        [SerializeField] private UnityOptionTransform healthBar;

        [Serializable]
        class AtHealth {
            public int atHealth;
            public bool onlyOnce;
            [HideInInspector] public bool invoked;
            [SerializeField, NotNull, AdvancedInspector.CreateDerived] public CodeEvent[] evt = CodeEvent.empty;
        }

        [SerializeField] private AtHealth[] atHealthEvents;

        private int curHp;
        private float savedTime;

        public void Start() {
            curHp = maxHp;
        }


        public void AddHealth(int hpToAdd) {
            if (hitTimer())
                return;

            savedTime = Time.time;
            
            curHp += hpToAdd;

            foreach (var health in atHealthEvents) {
                // A threshold entry fires whenever health is at or below atHealth, so without
                // onlyOnce it fires again on every later accepted change.
                if (health.onlyOnce && health.invoked) continue;
                
                if (curHp <= health.atHealth) {
                    health.invoked = true;
                    health.evt?.invoke();
                }
            }

            // Only damage that leaves the object alive counts as a hit. Death events fire on every
            // accepted change while health is zero or below.
            if (hpToAdd < 0 && curHp > 0)
                onHit?.invoke();

            if (curHp <= 0)
                onDeath?.invoke();

            foreach (var hb in healthBar.value) {
                // Health is mapped from 0..maxHp onto 0..1. Example: 5 of 10 gives half width.
                hb.localScale = hb.localScale.withX(MathUtils.remap(curHp, 0, maxHp, 0, 1));
            }
        }

        private bool hitTimer() {
            return savedTime + delayBetweenHits > Time.time;
        }
    }
}
