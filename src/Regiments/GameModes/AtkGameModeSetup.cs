using meldefen.Regiments.Commanders;
using System.Collections.Generic;
using System.Linq;

namespace meldefen.Regiments.GameModes
{
    /// <summary>
    /// The attacker is always Blue and the defender always Red, so setups must put the human side
    /// on Blue.
    /// </summary>
    [System.Serializable]
    public class AtkGameModeSetup : SkirmishGameModeSetup
    {
        public PresetForceSetup staticDefForce;
        public PresetForceSetup caForce;
        public eModeDifficulty difficulty;

        public eSides attacker { get { return eSides.Blue; } }
        public eSides defender { get { return eSides.Red; } }
        public int attackerCount
        {
            get;
            protected set;
        }

        public AtkGameModeSetup(PresetForceSetup staticDefForce, PresetForceSetup caForce, List<CombinedCmdrSetup> cmdrSetups, 
            int timeLimit, eModeDifficulty difficulty) : base(cmdrSetups)
        {
            this.timeLimitInMinutes = timeLimit;
            this.difficulty = difficulty;
            this.staticDefForce = staticDefForce;
            this.caForce = caForce;

            // Counted once here; AtkParameters.GetAttackersMult uses it minus one as an array
            // index, so it must stay between one and the length of attackersMults.
            this.attackerCount = cmdrSetups.Where(cs => cs.side == attacker).Count();
        }
    }
}
