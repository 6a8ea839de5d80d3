/*
 * Moves a target back and forth along one world axis with a DOTween yoyo tween that repeats
 * without end, starting in Start and ended only by Stop.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering;

namespace Game
{
    public class AxisMovement : MonoBehaviour
    {
        [Header("Movement Settings")]
        public Transform target;

        public MovementAxis axis;
        public bool invertDirection;
        public float amplitude = 1f;
        public float duration = 1f;

        private Vector3 startPosition;
        private Tween tween;

        private void Start()
        {
            if (target == null) 
            {
                target = transform;
            }
            // The target is first raised by amplitude whatever the axis, so the tween runs between
            // this raised spot and a point one more amplitude away; for example with UpDown,
            // amplitude 1 and a start at y 0, it swings between y 1 and y 2.
            target.position += Vector3.up * amplitude;
            startPosition = target.position;

            Vector3 dir = Vector3.zero;
            switch (axis)
            {
                case MovementAxis.UpDown:
                    dir = Vector3.up;
                    break;
                case MovementAxis.LeftRight:
                    dir = Vector3.right;
                    break;
                case MovementAxis.ForwardBackward:
                    dir = Vector3.forward;
                    break;
            }
            if (invertDirection)
            {
                dir = -dir;
            }

            Vector3 destination = startPosition + dir * amplitude;
            tween = target.DOMove(destination, duration).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        }

        public void Stop()
        {
            tween?.Kill();
        }

        public enum MovementAxis
        {
            UpDown,
            LeftRight,
            ForwardBackward
        }

    }
}
