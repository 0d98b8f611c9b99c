using UnityEngine;

namespace Velnezo.StandAloneGames.Other
{
    /// <summary>
    /// Slides its object in to the place it has in the scene: Reset puts it back by the offset,
    /// CanMove lets it move to that place at the given speed.
    /// </summary>
    public class Mover : MonoBehaviour
    {
        [SerializeField]
        private Vector3 offset = new Vector3(0f, -800f, 0f);

        [SerializeField]
        private float speed = 2000f;

        private Vector3 target;
        private bool hasTarget;

        public bool CanMove { get; set; }

        private Vector3 Target
        {
            get
            {
                if (!hasTarget)
                {
                    target = transform.localPosition;
                    hasTarget = true;
                }
                return target;
            }
        }

        public void Reset()
        {
            CanMove = false;
            transform.localPosition = Target + offset;
        }

        private void Update()
        {
            if (!CanMove)
                return;
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, Target, speed * Time.deltaTime);
            if (transform.localPosition == Target)
                CanMove = false;
        }
    }
}
