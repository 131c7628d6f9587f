using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Utils
{
    /// <summary>
    /// Note, that this component requires a Rigidbody2d component to be attached.
    /// This Rigidbody component must have been set to Kinematic body type.
    /// </summary>
    [RequireComponent(typeof(Rigidbody2D))]
    public class BodyMoveAnimation : MonoBehaviour
    {
        [SerializeField]
        private Vector2 movement = Vector2.right;
        private Rigidbody2D body;

        [UsedImplicitly]
        void Start()
        {
            // Sets position directly each tick, teleporting rather than sweeping.
            body = GetComponent<Rigidbody2D>();
        }

        [UsedImplicitly]
        void FixedUpdate()
        {
            body.position += movement * Time.fixedDeltaTime;
        }

    }
}
