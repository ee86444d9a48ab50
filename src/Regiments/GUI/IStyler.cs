/*
 * Declares a single style application call for GUI elements to implement.
 */
using UnityEngine;

namespace meldefen.Regiments.GUI
{
    public interface IStyler
    {
        void ApplyStyle();
    }
}
