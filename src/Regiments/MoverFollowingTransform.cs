/*
 * Copies an IMover's position and rotation onto this GameObject's transform every frame, and does
 * nothing while no mover is assigned.
 */
using UnityEngine;

namespace meldefen.Regiments
{
    public class MoverFollowingTransform:MonoBehaviour
    {
        public IMover mover;
        public Transform thisTransform;
        private void Start()
        {
            thisTransform = transform;
        }
        private void Update()
        {
            if(mover == null) { return; }
            thisTransform.position = mover.GetPosition();
            thisTransform.rotation = mover.GetRotation();
        }
    }
}
