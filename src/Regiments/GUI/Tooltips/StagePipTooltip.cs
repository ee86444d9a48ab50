/*
 * Tooltip for a campaign stage pip. Show positions and fades in the panel through the base class,
 * then fills the stage title and the extra-info lines through the localisation replacers.
 */
using meldefen.Localization;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.Menu.GUI.CampaignMenu;

namespace meldefen.Regiments.GUI.Tooltips
{
    public class StagePipTooltip : TooltipBase
    {
        private static SceneSingletonAccessor<StagePipTooltip> ia = new SceneSingletonAccessor<StagePipTooltip>();
        public static StagePipTooltip active { get => ia.instance; }

        public L10NTextReplacer stageConcept;
        public L10NTextReplacer stageExtraInfo;
        
        public void Show(StagePip stagePip)
        {
            base.Show();
            var stageDesc = stagePip.stageDesc;
            var stageSlots = stageDesc.GetOpPointArray();
            // stageID is zero-based, so stage 0 is titled 1, followed by the concept key.
            stageConcept.SetID((stagePip.stageID + 1).ToString(), ". ", stageDesc.stageConceptID);

            
            // Keys are joined into one string in a fixed order: allied garrisons, auto-entrench,
            // then each extra hint, each followed by a spaced line break.
            string additionalOpLine = "";
            if (stageDesc.placeBlueTokenForce)
            {
                additionalOpLine += "LS_StageDetails_AlliedGarrisons \n ";
            }            
            if (stageDesc.autoEntrench)
            {
                additionalOpLine += "LS_StageDetail_AutoEntrench \n ";
            }
            for (int ii = 0; ii < stageDesc.extraInfoHints.Length; ii++)
            {
                additionalOpLine += stageDesc.extraInfoHints[ii] + " \n ";
            }
            
            stageExtraInfo.SetID(additionalOpLine);
        }
    }   
}
