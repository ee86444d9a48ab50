/*
 * On start and on each enable, finds a child BoidAnimator and runs Stop, Play(animHash), Stop on
 * it. An animHash of 0 means unset and does nothing.
 */
namespace meldefen.Regiments
{
    using Dismounts;
    using UnityEngine;

    public class GPUSkinningPlayClip : MonoBehaviour
    {
        public int animHash;

        private bool isInit { get { return animHash != 0; } }

        void Start()
        {
            OnEnable();
        }

        void OnEnable()
        {
            if (!isInit)
                return;

            BoidAnimator animator = GetComponentInChildren<BoidAnimator>();
            animator.Stop();
            animator.Play(animHash);
            animator.Stop();
        }
    }
}
