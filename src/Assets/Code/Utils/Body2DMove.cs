using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Utils
{
    /// <summary>
    /// Note, that this component requires a Rigidbody2d component to be attached.
    /// This Rigidbody component must have been set to Kinematic body type.
    /// </summary>
    [RequireComponent(typeof(Rigidbody2D))]
    public class Body2DMove : MonoBehaviour
    {
        /// <summary>
        /// Speed in units per second; scaled by the fixed step each physics tick.
        /// </summary>
        [SerializeField]
        private Vector2 movement = Vector2.right;
        [SerializeField]
        private float rotationSpeed = 0f;

        private Rigidbody2D body;

        [UsedImplicitly]
        void Start()
        {
            body = GetComponent<Rigidbody2D>();
        }

        [UsedImplicitly]
        void FixedUpdate()
        {
            if (movement.x != 0 || movement.y != 0)
            {
                // MovePosition lets a kinematic body carry whatever rests on it.
                body.MovePosition(body.position + movement * Time.fixedDeltaTime);
            }
            if (rotationSpeed != 0)
            {
                body.MoveRotation(body.rotation + rotationSpeed * Time.fixedDeltaTime);
            }
        }

    }
}
