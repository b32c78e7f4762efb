/*
 * Drives a hinge joint's motor each physics step so the joint angle moves toward a target angle.
 */
using UnityEngine;

namespace Assets.Code.Utils {
  [RequireComponent(typeof(HingeJoint2D))]
  public class JointMotorTarget : MonoBehaviour {
    public HingeJoint2D joint;
    public float targetAngle;
    public float maxSpeed = 50;
    public float lerpThreshold = 20;
 
    public void Start() {
      if(joint == null) {
        joint = GetComponent<HingeJoint2D>();
      }
      joint.useMotor = true;
    }
    
    public void FixedUpdate() {
      var diff = joint.jointAngle - targetAngle;
      // Speed eases off inside lerpThreshold degrees: with diff 10, threshold 20 and maxSpeed 50,
      // torque 0.5 becomes -0.5 because diff is positive, giving speed -25.
      var torque = Mathf.Clamp01(Mathf.Abs(diff) / lerpThreshold);
      if (diff > 0) torque = -torque;
      var motor = joint.motor;
      motor.motorSpeed = torque  * maxSpeed;
      // motor is a struct copy, so it must be assigned back for the change to apply.
      joint.motor = motor;
    }
  }
}
