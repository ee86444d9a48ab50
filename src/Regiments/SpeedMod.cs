using UnityEngine;

namespace meldefen.Regiments
{
    public class SpeedMod
    {
        public float value;
        public bool active = true;

        public SpeedMod(float value = 1)
        {
            this.value = value;
        }

        /// <summary>
        /// Counts as relevant when more than 0.15 from 1: 0.8 is relevant, 0.9 is not.
        /// </summary>
        public bool isRelevant { get { return Mathf.Abs(value - 1) > .15f; } }
    }
}
