/*
 * Base for buttons. Subclasses supply ClickHandler, which is bound to the serialized Button in
 * Awake and unbound in OnDestroy, so overrides of either method must call base.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI
{
    public abstract class ButtonBase : MonoBehaviour
    {
        [SerializeField]
        protected Button button;
        
        protected abstract void ClickHandler();
        
        protected virtual void Awake()
        {
            button.onClick.AddListener(ClickHandler);
        }

        protected virtual void OnDestroy()
        {
            button.onClick.RemoveListener(ClickHandler);
        }
    }
}
