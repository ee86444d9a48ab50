/*
 * Edit-mode point array that lists spawn nodes and exit nodes for the block chain.
 */
using meldefen.Mapping.GPPoints;
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments.Zones;

namespace meldefen.Regiments.MissionScript
{
    [ExecuteInEditMode]
    public class WScriptChain_Block_MPA : AbstractPointArray<GPMapPoint>
    {
        public List<NodeMapPoint> spawnNodes;
        public List<NodeMapPoint> exitNodes;
    }
}
