/*
 * Asset, created from the UI/WarfareIntroSequence menu, that holds the headings, screens and
 * linked campaign descriptors for one intro step of a campaign.
 */
using UnityEngine;
using System.Collections.Generic;

using meldefen.Regiments.GameModes;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
    [CreateAssetMenu(menuName = "UI/WarfareIntroSequence")]
    public class IntroSequenceParameters:ScriptableObject
    {
        public string headerLocID;
        public string dateLocID;
        public WarfareCampaignDescriptor prerequisite;
        public List<GameObject> screens;
        public WarfareCampaignDescriptor opsToProceed;

    }
}
