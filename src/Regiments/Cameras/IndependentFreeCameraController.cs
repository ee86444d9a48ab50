/*
 * Moves whatever object it sits on with fixed W, A, S, D keys along its own forward and right
 * axes, and turns it by mouse motion times mouseSensitivity while the right button is held. It
 * ignores settings, camera modes and the input lock, and moves in unscaled time.
 */
using UnityEngine;

namespace meldefen.Regiments.Cameras
{
    public class IndependentFreeCameraController : MonoBehaviour
    {
        public float speed = 100f;
        public float mouseSensitivity = 10f;

        private void Update()
        {
            if (Input.GetKey(KeyCode.W))
                transform.position += transform.forward * speed * Time.unscaledDeltaTime;
            if (Input.GetKey(KeyCode.S))
                transform.position -= transform.forward * speed * Time.unscaledDeltaTime;
            if (Input.GetKey(KeyCode.A))
                transform.position -= transform.right * speed * Time.unscaledDeltaTime;
            if (Input.GetKey(KeyCode.D))
                transform.position += transform.right * speed * Time.unscaledDeltaTime;

            if (Input.GetMouseButton(1))
            {
                transform.localEulerAngles += new Vector3(-Input.GetAxis("Mouse Y") * mouseSensitivity, 0, 0);
                transform.localEulerAngles += new Vector3(0, Input.GetAxis("Mouse X") * mouseSensitivity, 0);
            }
        }
    }
}
