/*
 * Asset that configures the stampede script: which special areas to use by paIndex (0 and 1 by
 * default), the side whose skitter server is used, camo, decal and spawn list, ranges for group
 * DP, ammo and unit-count reductions, VP per unit, units required and spawn times in minutes. All
 * of it is passed to WarfareStampedeManager through WScriptChain_Stampede.
 */
#region

using System.Collections.Generic;
using meldefen.Regiments.GameModes;
using UnityEngine;

#endregion

namespace meldefen.Regiments.MissionScript {
[CreateAssetMenu(menuName = "Gameplay/Scripts/Op_StampedeScript")]
public class WScriptChain_Stampede_Parameters : ScriptChainParametersBase {
    public List<int> validSpaIndices = new List<int> { 0, 1 };

    public eSides side;
    public CamoParameters camoParams;
    public DecalParameters decalParams;
    public SpawnList spawnList;

    [Space(10f)] public FloatRange groupDPRange = new FloatRange(100f, 150f);
    public FloatRange ammoLevels = new FloatRange(0f, 0.25f);
    public IntRange unitCountReductions = new IntRange(1, 2);

    public int vpPerUnit = 1;
    public int unitsRequired = 30;
    public List<float> spawnTimes_Minutes;

    public GameObject pltLabelTargetPrefab;

    public override ScriptChainBase MakeScriptChain() {
        return new WScriptChain_Stampede(WarfareInitNexus.active, this);
    }
}
}
