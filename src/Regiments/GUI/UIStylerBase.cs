/*
 * Base for stylers: ApplyStyle runs on every enable and on each inspector validation, so styles
 * show in edit mode too.
 */
using UnityEngine;

namespace meldefen.Regiments.GUI
{
    public abstract class UIStylerBase : MonoBehaviour
    {
        // Methods
        public abstract void ApplyStyle();

        protected virtual void OnEnable()
        {
            ApplyStyle();
        }

        protected virtual void OnValidate()
        {
            ApplyStyle();
        }
    }
}
