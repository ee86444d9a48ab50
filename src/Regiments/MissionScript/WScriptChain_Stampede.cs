/*
 * Sets up a stampede objective. For each configured index, the constructor looks up the
 * OpSpecialPA in the scene with that paIndex. Activate adds a WarfareStampedeManager to the nexus
 * object and initializes it with the chosen side's skitter server, the parameters, those areas and
 * all node zones.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.GameModes;
using UnityEngine;

namespace meldefen.Regiments.MissionScript {
public class WScriptChain_Stampede : ScriptChainBase {
    private readonly WarfareInitNexus nexus;
    private readonly WScriptChain_Stampede_Parameters parameters;

    private readonly List<OpSpecialPA> mpas;
    private WarfareStampedeManager stampedeManager;

    public WScriptChain_Stampede(WarfareInitNexus nexus, WScriptChain_Stampede_Parameters parameters) {
        this.nexus = nexus;
        this.parameters = parameters;

        var allMpas = Object.FindObjectsOfType<OpSpecialPA>().ToList();
        mpas = new List<OpSpecialPA>();

        foreach(var index in parameters.validSpaIndices) {
            // Find returns null when no area has the index, and that null is still added to the
            // list.
            mpas.Add(allMpas.Find(mpa => mpa.paIndex == index));
        }
    }

    public int GetRemainingVPs() {
        // Valid only after Activate, which creates the manager.
        return stampedeManager.GetRemainingVPs();
    }

    public override void Activate() {
        stampedeManager = nexus.gameObject.AddComponent<WarfareStampedeManager>();

        var skitterServer = parameters.side == eSides.Blue ? nexus.wfCmdrs.blueServ : nexus.wfCmdrs.redServ;
        stampedeManager.Init(skitterServer, parameters, mpas, nexus.zoneManager.allNodeZones);
    }
}
}
