/*
 * Turns a world UI element to match the camera's rotation, when enabled and every frame,
 * optionally copying only the yaw.
 */
using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class OrientUIToCam : WorldUIModuleBase
    {
        public bool rotateOnlyArountVerticaleAxis;

        void OnEnable()
        {
            Orient();
        }

        void Update()
        {
            Orient();
        }

        void Orient()
        {
            var eulers = cameraTransform.eulerAngles;
            if (rotateOnlyArountVerticaleAxis)
            {
                // Keeping this object's own x and z angles leaves only the camera's y angle, so
                // the element follows the camera's heading but not its pitch.
                eulers.x = thisTransform.eulerAngles.x;
                eulers.z = thisTransform.eulerAngles.z;
            }

            rectTransform.eulerAngles = eulers;
        }
    }
}
