/*
 * Holds the settings for a tutorial session script chain. These are two income settings, a TacAid
 * article, attacker and defender AI setups, one TacAid platoon, a task force and three platoon
 * groups.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments.Commanders;

namespace meldefen.Regiments.MissionScript
{

    [CreateAssetMenu(menuName = "Gameplay/Scripts/Session Tutorial ScriptChain")]
    public class TutorialSessionScriptChainParameters : ScriptChainParametersBase
    {
        public IncomeParameters zeroIncome;
        public IncomeParameters actualIncome;
        public TacAidArticle naiTacAid;
        [Space(5)]
        public CombinedCmdrSetup attackerAISetup;
        public CombinedCmdrSetup defAISetup;
        public PlatoonParameters enyTAPlt;
        public TaskForceParameters adaTF;
        public List<PlatoonParameters> enyGroup1;
        public List<PlatoonParameters> enyGroup2;
        public List<PlatoonParameters> enyGroup3;

        /// <summary>
        /// Each call builds a new chain and passes it this same asset.
        /// </summary>
        public override ScriptChainBase MakeScriptChain()
        {
            return new TutorialSessionScriptChain(this);
        }
    }
}
