/*
 * Spins a UI element around its z axis at rotSpeed degrees per second, using unscaled or scaled
 * frame time as chosen.
 */
using UnityEngine;

namespace meldefen.Regiments.GUI
{
    public class UIRotator : MonoBehaviour
    {
        public float rotSpeed = 30f;
        public bool unscaledDeltaTime = true;

        public RectTransform rectTr;

        void Reset()
        {
            if (rectTr == null)
            {
                rectTr = GetComponent<RectTransform>();
            }
        }


        void Update()
        {
            Quaternion addRot = Quaternion.Euler(0, 0, rotSpeed * (unscaledDeltaTime ? Time.unscaledDeltaTime : Time.deltaTime));
            // Multiplying on the right applies the added rotation in local space, about the
            // element's own z axis.
            rectTr.transform.rotation = rectTr.transform.rotation * addRot;
        }

    }
}
