/*
 * Base for components that do not fade on their own but read fadeT from the nearest FadeGroup on
 * this object or a parent, looked up once in Awake.
 */
using UnityEngine;

namespace meldefen.Fadeables
{
    public abstract class DependentFadeableBase : MonoBehaviour
    {
        protected FadeGroup fg;

        public float fadeT => fg.fadeT;

        protected virtual void Awake()
        {
            fg = GetComponentInParent<FadeGroup>();
        }
    }
}
