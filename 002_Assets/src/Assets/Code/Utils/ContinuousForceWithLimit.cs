/*
 * Applies the base continuous force each physics step only while the body's speed is below
 * speedLimit; squared values are compared, e.g. a limit of 20 against 400.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.Utils
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class ContinuousForceWithLimit : ContinuousForce, IMB_FixedUpdate
    {
        [SerializeField] private float speedLimit = 20f;
        public void FixedUpdate()
        {
            if (body.velocity.sqrMagnitude < speedLimit * speedLimit)
            {
                base.FixedUpdate();
            }
        }
    }
}
