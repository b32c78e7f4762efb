/*
 * Switches a car between a normal and a disabled state according to contact with enemy layers,
 * checked each physics step. After collisionFrames consecutive steps of body contact, floaters is
 * deactivated and the triggers object is activated. Once disabledFrames steps have passed and
 * triggers no longer touches those layers, the swap is reversed.
 */
using UnityEngine;

namespace Assets.Code.Cars
{
    public class CollisionWithEnemyDisabler : MonoBehaviour
    {
        public Rigidbody2D body;
        public GameObject floaters;
        public Rigidbody2D triggers;

        public int collisionFrames;
        public int disabledFrames;

        private bool disabled = false;
        private int disabledFor = 0;
        private int collidingFor = 0;
        /// <summary>
        /// One mask covers both enemy layers, so each IsTouchingLayers check matches either.
        /// </summary>
        private readonly int layerMask = unity_setting_handles.Layers.Enemy_Wheel.mask | unity_setting_handles.Layers.Enemy.mask;

        internal void FixedUpdate()
        {
            if (disabled)
            {
                disabledFor++;
                // Both conditions must hold, so continued overlap keeps the car disabled past
                // disabledFrames.
                if(disabledFor >= disabledFrames && !triggers.IsTouchingLayers(layerMask))
                {
                    changeState(false);
                }
            }
            else
            {
                if(body.IsTouchingLayers(layerMask))
                {
                    collidingFor++;
                    if(collidingFor >= collisionFrames)
                    {
                        changeState(true);
                    }
                }
                else
                {
                    // Any step without contact restarts the count, so contact must be
                    // uninterrupted.
                    collidingFor = 0;
                }
            }
        }

        private void changeState(bool disable)
        {
            disabled = disable;
            // Both counters restart from zero on every switch, so neither count carries over into
            // the new state.
            disabledFor = 0;
            collidingFor = 0;
            floaters.SetActive(!disable);
            triggers.gameObject.SetActive(disable);
        }
    }
}
