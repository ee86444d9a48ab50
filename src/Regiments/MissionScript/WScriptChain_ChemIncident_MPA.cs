/*
 * Edit-mode point array that lists the TacAid spawn script events started by the chem incident
 * chain.
 */
using meldefen.Mapping.GPPoints;
using UnityEngine;
using meldefen.Regiments.Zones;

namespace meldefen.Regiments.MissionScript
{
    [ExecuteInEditMode]
    public class WScriptChain_ChemIncident_MPA : AbstractPointArray<GPMapPoint>
    {
        public SpawnTacAidScriptEvent[] taStrikePoints;
    }
}
