using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.AI.Swarm;

namespace meldefen.Regiments.AI
{
    /// <summary>
    /// AI action that's applicable to any AI unit.
    /// </summary>
    public interface IAIMission
    {
        bool isCompleted { get; }
        void OnAbort();
        void OnCompletion();
        /// <summary> Invokes platoon's MB.AI.CurrentMission = this; Parasitic type. </summary>
        void ApplyTo(SwarmAI swarm);
        /// <summary> Invokes platoon's MB.AI.CurrentMission = this; Parasitic type. </summary>
        void ApplyTo(RoachAI roach);

        string debugName { get; }
    }
}
