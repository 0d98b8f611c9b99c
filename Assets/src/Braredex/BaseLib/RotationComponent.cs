using UnityEngine;

namespace Braredex.BaseLib
{
    /// <summary>
    /// Turns its object about the z axis to the left (counter-clockwise) or to the right.
    /// </summary>
    public class RotationComponent : MonoBehaviour
    {
        public enum RotationDirections
        {
            Left,
            Right
        }

        public RotationDirections Direction = RotationDirections.Right;

        [SerializeField]
        private float speed = 90f;

        private void Update()
        {
            transform.Rotate(Vector3.forward, (Direction == RotationDirections.Left ? speed : -speed) * Time.deltaTime);
        }
    }
}
