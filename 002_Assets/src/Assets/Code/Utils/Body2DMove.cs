/*
 * Moves a Rigidbody2D at a constant velocity and spins it at a constant rate each physics step;
 * e.g. movement (1, 0) with a 0.02 s step shifts it 0.02 units per step.
 */
using UnityEngine;

namespace Assets.Code.Utils
{
    [RequireComponent(typeof(Rigidbody2D))]
    public class Body2DMove : MonoBehaviour
    {
        [SerializeField] Vector2 movement = Vector2.right;
        [SerializeField] float rotationSpeed;
        Rigidbody2D body;

        void Start() => body = GetComponent<Rigidbody2D>();

        void FixedUpdate()
        {
            if (movement.x != 0 || movement.y != 0)
                body.MovePosition(body.position + movement * Time.fixedDeltaTime);
            if (rotationSpeed != 0)
                body.MoveRotation(body.rotation + rotationSpeed * Time.fixedDeltaTime);
        }
    }
}
