/*
 * Base for action visuals that draw one helper line. Start requests the line from the active
 * HelperLineManager with the configured width, material and color. Subclasses use the line
 * afterwards.
 */
using UnityEngine;
using meldefen.Regiments.UserActions;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public abstract class SingleLineUserActionVisuals : MonoBehaviour
    {
        [Header("Line")]
        protected HelperLine line;

        public float width = 4f;

        public Material mat;
        public Color color;

        protected virtual void Start()
        {
            HelperLineSetup setup = new HelperLineSetup(width, mat, color, 5);
            // The line belongs to the manager, and this class keeps only the reference it returns.
            line = HelperLineManager.active.RequestHelperLine(setup);
        }
    }
}
