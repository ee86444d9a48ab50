/*
 * Re-raises this object's collision enter and exit messages as C# events, so other scripts can
 * subscribe to its collisions without a component of their own. With no subscribers, the messages
 * are ignored.
 */
using System;
using UnityEngine;
namespace meldefen
{
    [RequireComponent(typeof(Rigidbody))]
    public class RigidbodyEvents : MonoBehaviour
    {
        public event Action<Collision> CollisionEnter;
        public event Action<Collision> CollisionExit;

        private Rigidbody rigidbody;

        private void Awake()
        {
            rigidbody = GetComponent<Rigidbody>();
        }

        private void OnCollisionEnter(Collision collision)
        {
            CollisionEnter?.Invoke(collision);
        }
        
        private void OnCollisionExit(Collision collision)
        {
            CollisionExit?.Invoke(collision);
        }
    }
}
