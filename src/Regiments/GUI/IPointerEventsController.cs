/*
 * Exposes pointer enter, exit and click as events carrying PointerEventData, plus an interactable
 * flag for callers to check.
 */
using System;
using UnityEngine.EventSystems;

namespace meldefen.Regiments.GUI
{
    public interface IPointerEventsController
    {
        event Action<PointerEventData> PointerEntered;
        event Action<PointerEventData> PointerExited;
        event Action<PointerEventData> PointerClicked;

        bool isInteractable { get; }
    }
}
