/*
 * Abstract base for platoon mode state. currentMode is the applied mode and targetMode the
 * requested one, and when the two differ a transition is pending. Subclasses step through eState
 * each frame.
 */
namespace meldefen.Regiments.Platoons
{
    public abstract class PlatoonModes : PlatoonBaseClass
    {
        public ePltMode currentMode { get; protected set; }
        public ePltMode targetMode { get; protected set; }
        public abstract float transitionProgress { get; }
        public bool isInTransition => currentMode != targetMode;

        protected eState state;
        protected enum eState
        {
            Idle,
            Transition,
            RetreatFinalize
        }

        public abstract void SwitchTo(ePltMode newMode);
        public abstract void InstantSwitchTo(ePltMode newMode);
    }
}
