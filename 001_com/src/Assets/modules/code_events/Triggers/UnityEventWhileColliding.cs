/*
 * Each FixedUpdate, checks whether the attached Rigidbody2D touches any layer in layerMask. It
 * turns that check into start, while and end colliding events, each a code-event list followed by
 * a UnityEvent. durationInFrames bridges short gaps: contact still counts as ongoing until that
 * many fixed frames pass without touching. prevColliding holds the previous frame's state, so
 * start and end fire only on changes.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace Assets.modules.code_events.Triggers {
    [RequireComponent(typeof(Rigidbody2D))]
    public class UnityEventWhileColliding : MonoBehaviour, IMB_Awake, IMB_FixedUpdate {
        [SerializeField] LayerMask layerMask;
        [SerializeField] [NotNull] [AdvancedInspector.CreateDerived] 
        Events.CodeEvent[] startCollidingCodeEvents = Events.CodeEvent.empty;
        [SerializeField] [NotNull] [AdvancedInspector.CreateDerived] 
        Events.CodeEvent[] whileCollidingCodeEvents = Events.CodeEvent.empty;
        [SerializeField] [NotNull] [AdvancedInspector.CreateDerived] 
        Events.CodeEvent[] endCollidingCodeEvents = Events.CodeEvent.empty;

        [AdvancedInspector.Help(AdvancedInspector.HelpType.Info, 
            "Number of FixedUpdate frames not colliding until collision stops.")]
        [SerializeField] int durationInFrames;

        [SerializeField, FormerlySerializedAs("startColliding")] 
        UnityEvent startCollidingUnityEvent;
        [SerializeField, FormerlySerializedAs("whileColliding")] 
        UnityEvent whileCollidingUnityEvent;
        [SerializeField, FormerlySerializedAs("endColliding")] 
        UnityEvent endCollidingUnityEvent;

        Rigidbody2D rigidbody2D;
        bool prevColliding;
        int framesNotColliding;

        public void Awake() {
            rigidbody2D = GetComponent<Rigidbody2D>();
            // Starting above durationInFrames makes the first frame count as not colliding unless
            // there is real contact, so no end event fires first.
            framesNotColliding = durationInFrames + 1;
        }

        public void FixedUpdate() {
            var collidingFrame = rigidbody2D.IsTouchingLayers(layerMask);

            if (collidingFrame) {
                framesNotColliding = 0;
            } 
            else {
                framesNotColliding++;
            }

            // With durationInFrames 2, after contact stops the next two frames (counts 1 and 2)
            // still count as colliding. The end events fire on the third frame.
            var isColliding = collidingFrame || framesNotColliding <= durationInFrames;
            if (isColliding) {
                if (!prevColliding) {
                    Events.CodeEventExts.invoke(startCollidingCodeEvents);
                    startCollidingUnityEvent?.Invoke();
                }
                // The while events also run on the frame that fired the start events.
                Events.CodeEventExts.invoke(whileCollidingCodeEvents);
                whileCollidingUnityEvent?.Invoke();
            } 
            else if (prevColliding) {
                Events.CodeEventExts.invoke(endCollidingCodeEvents);
                endCollidingUnityEvent?.Invoke();
            }

            prevColliding = isColliding;
        }
    }
}
