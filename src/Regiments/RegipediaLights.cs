/*
 * Start records the starting rotation, and each Update sets it to that rotation times the
 * Regipedia camera's _Y() rotation.
 */
using UnityEngine;

namespace meldefen.Regiments
{
    public class RegipediaLights : MonoBehaviour
    {
        public Camera regipediaCamera;
        private Quaternion baseRot;

        void Start()
        {
            baseRot = transform.rotation;
        }

        // Update is called once per frame
        void Update()
        {
            transform.rotation = baseRot * regipediaCamera.transform.rotation._Y();
        }
    }
}
