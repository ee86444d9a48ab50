/*
 * Base for a platoon label; it finds a LabelSelectableArea among its children once in Awake and
 * exposes it read-only.
 */
namespace meldefen.Regiments.GUI.WorldGUI
{
    public class PltLabel : WorldUIModulePlatoonLinked
    {
        public LabelSelectableArea selectableArea { get; protected set; }


        protected override void Awake()
        {
            base.Awake();

            selectableArea = GetComponentInChildren<LabelSelectableArea>();
        }
    }
}
