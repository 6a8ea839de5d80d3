/*
 * Spins its own transform every frame around one chosen local axis at a fixed number of degrees
 * per second.
 */
using UnityEngine;
using UnityEngine.Animations;

namespace Game
{
    public class AxisRotation : MonoBehaviour
    {
        [Header("Rotation Settings")]
        [Tooltip("The axis around which to rotate. For example, Vector3.up = (0,1,0).")]
        public Axis rotationAxis = Axis.Y;

        [Tooltip("Degrees per second to rotate around the specified axis.")]
        public float rotationSpeed = 30f;

        private Vector3 GetAxis(Axis axis)
        {
            switch (axis)
            {
                case Axis.X:
                    return Vector3.right;
                case Axis.Y:
                    return Vector3.up;
                case Axis.Z:
                    return Vector3.forward;
                default:
                    // Any other value, such as a combination of flags, gives a zero axis.
                    return Vector3.zero;
            }
        }

        void Update()
        {
            // Scaling by deltaTime makes the speed independent of frame rate: 30 degrees per
            // second at 60 frames per second turns 0.5 degrees per frame.
            transform.Rotate(GetAxis(rotationAxis), rotationSpeed * Time.deltaTime, Space.Self);
        }

    }
}
