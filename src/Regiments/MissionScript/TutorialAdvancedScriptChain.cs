/*
 * Builds an advanced tutorial as linked chains of steps: welcome, unit types, flanking, engineers,
 * recon and artillery, supply, and a combined-arms finale that ends in a win or fail outcome. The
 * constructor builds the chains in reverse, so each builder receives the already-built start step
 * of the chain after it, and Activate starts the first one. Each step is given a list of actions
 * and a list of conditions plus its next step. A branch step instead gets actions and several
 * condition lists, each leading to a different step. Platoon references live in local variables
 * captured by the step lambdas, so a later step reads what an earlier step's action spawned.
 */
using meldefen.Math3d;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Zones;
using meldefen.Regiments.TacticsMissions;
using System.Collections.Generic;
using System.Linq;

namespace meldefen.Regiments.MissionScript
{
    public class TutorialAdvancedScriptChain : TutorialScriptChainBase
    {
        /// <summary>
        /// Supplies caTF, which the combined-arms chain adds to the player's shop.
        /// </summary>
        private TutorialAdvancedScriptChainParameters parameters;
        /// <summary>
        /// Waypoint positions read both at construction (the flank hint labels) and inside step
        /// actions, so a TutorialAdvancedMPA must exist in the scene before this object is
        /// constructed.
        /// </summary>
        private TutorialAdvancedMPA mpa;
        /// <summary>
        /// Holds the spawn script events every chain spawns its platoons and obstacles from; like
        /// mpa, it is looked up once and never refreshed.
        /// </summary>
        private TutorialAdvancedScriptEvents scriptEvents;

        /// <summary>
        /// Start steps of each chain, kept so the constructor can pass each one to the builder of
        /// the chain before it and Activate can start the welcome chain.
        /// </summary>
        ChainStep welcomeChainStart;
        ChainStep typesChainStart;
        ChainStep flankChainStart;
        ChainStep engChainStart;
        ChainStep supplyChainStart;
        ChainStep reconArtyChainStart;
        ChainStep CAChainStart;

        /// <summary>
        /// Entry steps of the final chain, filled through out parameters by MakeFinalChain; the
        /// combined-arms chain ends in one or the other.
        /// </summary>
        ChainStep finalChainStart_Win;
        ChainStep finalChainStart_Fail;

        /// <summary>
        /// Seconds, summed over frames, during which the combined-arms target zone held only Red
        /// platoons; reaching 15 sends the finale to its failure step. It is never reset, so
        /// separate stretches of enemy occupancy add up.
        /// </summary>
        private float enyHoldTime;
        /// <summary>
        /// Gate for the recurring enemy-hold check; stays false until the counter-attack branch
        /// step runs its actions, so no hold time accrues earlier.
        /// </summary>
        private bool caStepActive;

        public TutorialAdvancedScriptChain(TutorialAdvancedScriptChainParameters parameters)
        {
            this.parameters = parameters;

            mpa = UnityEngine.Object.FindObjectOfType<TutorialAdvancedMPA>();
            scriptEvents = UnityEngine.Object.FindObjectOfType<TutorialAdvancedScriptEvents>();

            SpawnCommonZones();

            MakeFinalChain(out finalChainStart_Win, out finalChainStart_Fail,
                null, "LS_TutAdvanced_CA_Success", "LS_TutAdvanced_CA_Fail");

            // Reverse build order is required because every builder needs its successor's start
            // step. The resulting play order is welcome, types, flank, engineers, recon/artillery,
            // supply, combined arms, then final win or fail; supply runs after recon/artillery
            // even though the fields list it first.
            CAChainStart = MakeCAChain(finalChainStart_Win, finalChainStart_Fail);
            supplyChainStart = MakeSupplyChain(CAChainStart);
            reconArtyChainStart = MakeReconArtyChain(supplyChainStart);
            engChainStart = MakeEngChain(reconArtyChainStart);
            flankChainStart = MakeFlankChain(engChainStart);
            typesChainStart = MakeTypesChain(flankChainStart);
            welcomeChainStart = MakeWelcomeChain(typesChainStart, "LS_TutAdvanced_Welcome");
        }

        public override void Activate()
        {
            // Starts only the first step; the rest follow through the next-step links wired in the
            // constructor.
            welcomeChainStart.Activate();
        }

        /// <summary>
        /// Shows an armoured and a mechanised platoon one message at a time, highlights the
        /// change-mode button, then has the player drive the mechanised platoon into the target
        /// zone in Special mode. Both platoons are removed before moving on.
        /// </summary>
        private ChainStep MakeTypesChain(ChainStep nextStep)
        {
            var startStep = AddChainStep("Types1");
            var firstStep = AddChainStep("Types2");
            var secondStep = AddChainStep("Types3");
            var thirdStep = AddChainStep("Types4");
            var fourthStep = AddChainStep("Types5");
            var fifthStep = AddChainStep("Types6");

            // Stay null until the actions of firstStep and secondStep assign them; thirdStep
            // onward reads them, so those steps must keep running in this order.
            PlatoonCore mechPlt = null;
            PlatoonCore armPlt = null;

            //Setup
            startStep.Init(new List<System.Action>()
            {
                () => PlayNextStepSound(),
                () => BlockControls(),
                () => DisplayTutorialMessage("LS_TutAdvanced_Types_1")
            }, new List<ICondition>() { new UIFocusButtonCondition() }, firstStep);

            firstStep.Init(new List<System.Action>()
            {
                () => PlayNextStepSound(),
                () => DisplayTutorialMessage("LS_TutAdvanced_Types_2"),
                () => armPlt = SpawnPlatoonByScript(scriptEvents.plrTypesSpawn_Armor),
                () => FocusCamOn(scriptEvents.plrTypesSpawn_Armor.parray.from.worldPos)
            }, new List<ICondition>() { new UIFocusButtonCondition() }, secondStep);

            secondStep.Init(new List<System.Action>()
            {
                () => PlayNextStepSound(),
                () => DisplayTutorialMessage("LS_TutAdvanced_Types_3"),
                () => mechPlt = SpawnPlatoonByScript(scriptEvents.plrTypesSpawn_Mech),
                () => FocusCamOn(scriptEvents.plrTypesSpawn_Mech.parray.from.worldPos)
            }, new List<ICondition>() { new UIFocusButtonCondition() }, thirdStep);

            thirdStep.Init(new List<System.Action>()
            {
                () => PlayNextStepSound(),
                () => DisplayTutorialMessage("LS_TutAdvanced_Types_4"),
                () => SelectPlatoon(mechPlt),
                () => GUI.UIFocusMask.active.Focus(eFocusMarkers.ChangeModeButton, true)
            }, new List<ICondition>() { new UIFocusButtonCondition() }, fourthStep);

            // Releases controls and removes the armoured platoon, which is only shown for
            // explanation. The target zone is moved to the mech waypoint here, before the
            // condition that checks it starts being evaluated.
            fourthStep.Init(new List<System.Action>()
            {
                () => PlayNextStepSound(),
                () => ReleaseControls(),
                () => RemovePlatoon(armPlt),
                () => DisplayTutorialMessage("", "LS_TutAdvanced_Types_Hint"),
                () => GUI.UIFocusMask.active.Focus(eFocusMarkers.ChangeModeButton, false),
                () => MoveZone(targetZone, mpa.waypointMech.worldPos),
                () => RenameLabelZone(targetZone, "LS_TutZone_MoveHere", UnityEngine.Color.green),
                () => FocusCamOn(mpa.waypointMech.worldPos)
            }, new List<ICondition>()
            {
                new MBCondition(() => targetZone.queries.IsInside(mechPlt.GetPosition())
                    && mechPlt.mode.currentMode == ePltMode.Special),
                GetGuaranteedWait(3)
            }, fifthStep);

            // Cleans up the exercise: hides the focus mask and zone and removes the mech platoon
            // before handing over to nextStep.
            fifthStep.Init(new List<System.Action>()
            {
                () => PlayNextStepSound(),
                () => DisplayTutorialMessage("LS_TutAdvanced_Types_5"),
                () => GUI.UIFocusMask.active.Hide(),
                () => HideZone(targetZone),
                () => RemovePlatoon(mechPlt)
            }, new List<ICondition>() { new UIFocusButtonCondition() }, nextStep);

            return startStep;
        }

        /// <summary>
        /// Spawns an enemy group, explains flanking while controls are blocked, then gives the
        /// player platoons and branches on which side is wiped out first. Both outcomes clean up
        /// the same way and continue to nextStep, so the tutorial goes on whether the player wins
        /// or loses.
        /// </summary>
        private ChainStep MakeFlankChain(ChainStep nextStep)
        {
            var startStep = AddChainStep("Flank1");
            var firstStep = AddChainStep("Flank2");
            var branchStep = AddBranchStep("Flank3");
            var successStep = AddChainStep("Flank_Win");
            var failStep = AddChainStep("Flank_Fail");

            // Filled by step actions, not here; both branch conditions test these lists.
            List<PlatoonCore> plrPlts = new List<PlatoonCore>();
            List<PlatoonCore> enyPlts = new List<PlatoonCore>();

            // The two hint labels are created during construction and hidden at once, so they stay
            // invisible until firstStep shows them.
            var hintLabel_1 = MakeLabelZone("LS_TutZone_MoveHere", UnityEngine.Color.green, mpa.flankHint1.worldPos, 50, true);
            var hintLabel_2 = MakeLabelZone("LS_TutZone_MoveHere", UnityEngine.Color.green, mpa.flankHint2.worldPos, 50, true);
            HideZone(hintLabel_1);
            HideZone(hintLabel_2);

            // The enemy is spawned and made DirectLOS-visible to Blue before the player has any
            // units, so the camera can show it while the message plays. First() needs at least one
            // entry in enyFlankSpawns.
            startStep.Init(new List<System.Action>()
            {
                () => PlayNextStepSound(),
                () => BlockControls(),
                () => DisplayTutorialMessage("LS_TutAdvanced_Flank_1"),
                () => enyPlts.AddRange(SpawnPlatoonsByScript(scriptEvents.enyFlankSpawns)),
                () => enyPlts.ForEach(p=>p.SetVisibility(eSides.Blue, eVisibility.DirectLOS)),
                () => FocusCamOn(scriptEvents.enyFlankSpawns.First().parray.from.worldPos)
            }, new List<ICondition>() { new UIFocusButtonCondition() }, firstStep);

            firstStep.Init(new List<System.Action>()
            {
                () => PlayNextStepSound(),
                () => DisplayTutorialMessage("LS_TutAdvanced_Flank_2"),
                () => MoveZone(targetZone, scriptEvents.enyFlankSpawns.First().parray.from.worldPos),
                () => RenameLabelZone(targetZone, "LS_TutZone_AtkHere", UnityEngine.Color.green),
                () => ShowZone(hintLabel_1),
                () => ShowZone(hintLabel_2)
            }, new List<ICondition>() { new UIFocusButtonCondition() }, branchStep);

            // Player platoons spawn only here, once controls are released, and the camera centres
            // on their combined centre of mass.
            branchStep.AddActions(new List<System.Action>()
            {
                () => PlayNextStepSound(),
                () => ReleaseControls(),
                () => plrPlts.AddRange(SpawnPlatoonsByScript(scriptEvents.plrFlankSpawns)),
                () => FocusCamOn(Queries.GetCenterOfMass(plrPlts)),
                () => DisplayTutorialMessage("", "LS_TutAdvanced_Flank_Hint")
            });

            // Success when every enemy reference reports null through NullChecks. All returns true
            // on an empty list, so if the spawn produced no enemies this branch passes
            // immediately.
            branchStep.AddBranch(new List<ICondition>() { new MBCondition(() => enyPlts.All(p => NullChecks.IsNull(p))) }, successStep);
            // Failure uses the same test on the player's platoons.
            branchStep.AddBranch(new List<ICondition>() { new MBCondition(() => plrPlts.All(p => NullChecks.IsNull(p))) }, failStep);

            successStep.Init(new List<System.Action>()
            {
                () => PlayWinSound(),
                () => DisplayTutorialMessage("LS_TutAdvanced_Flank_Success"),
                () => enyPlts.ForEach(p=>RemovePlatoon(p)),
                () => plrPlts.ForEach(p=>RemovePlatoon(p)),
                () => HideZone(targetZone),
                () => HideZone(hintLabel_1),
                () => HideZone(hintLabel_2)
            }, new List<ICondition>() { new UIFocusButtonCondition() }, nextStep);

            // Mirrors the success step apart from the sound and message, so the next chain starts
            // from the same cleaned-up state either way.
            failStep.Init(new List<System.Action>()
            {
                () => PlayFailSound(),
                () => DisplayTutorialMessage("LS_TutAdvanced_Flank_Fail"),
                () => enyPlts.ForEach(p=>RemovePlatoon(p)),
                () => plrPlts.ForEach(p=>RemovePlatoon(p)),
                () => HideZone(targetZone),
                () => HideZone(hintLabel_1),
                () => HideZone(hintLabel_2)
            }, new List<ICondition>() { new UIFocusButtonCondition() }, nextStep);

            return startStep;
        }

        /// <summary>
        /// Spawns engineer platoons and a set of obstacles, explains them over three messages, then
        /// waits until the player has breached every obstacle. The last step removes the engineers
        /// and moves on after a timed wait, with no button press.
        /// </summary>
        private ChainStep MakeEngChain(ChainStep nextStep)
        {
            var startStep = AddChainStep("Eng1");
            var firstStep = AddChainStep("Eng2");
            var secondStep = AddChainStep("Eng3");
            var thirdStep = AddChainStep("Eng4");
            var fourthStep = AddChainStep("Eng5");

            List<PlatoonCore> engPlts = new List<PlatoonCore>();
            // Holds the instances produced by the obstacle spawn events, collected right after
            // those events start.
            List<MobilityObstacleArray> obstacles = new List<MobilityObstacleArray>();

            // StartScriptEvent must run before lastSpawnedInstance is read in the next action, or
            // the list would not hold the obstacles just spawned. The camera uses
            // obstacleSpawns[1], so at least two obstacle spawns are required, and firstStep's
            // engPlts[0] needs at least one engineer platoon.
            startStep.Init(new List<System.Action>()
            {
                () => PlayNextStepSound(),
                () => BlockControls(),
                () => DisplayTutorialMessage("LS_TutAdvanced_Eng_1"),
                () => engPlts.AddRange(SpawnPlatoonsByScript(scriptEvents.plrEngSpawns)),
                () => scriptEvents.obstacleSpawns.ForEach(s=>s.StartScriptEvent()),
                () => obstacles.AddRange(scriptEvents.obstacleSpawns.Select(s=>s.lastSpawnedInstance)),
                () => FocusCamOn(scriptEvents.obstacleSpawns[1].parray.point.worldPos)
            }, new List<ICondition>() { new UIFocusButtonCondition() }, firstStep);

            firstStep.Init(new List<System.Action>()
            {
                () => PlayNextStepSound(),
                () => DisplayTutorialMessage("LS_TutAdvanced_Eng_2"),
                () => FocusCamOn(engPlts[0].position)
            }, new List<ICondition>() { new UIFocusButtonCondition() }, secondStep);

            secondStep.Init(new List<System.Action>()
            {
                () => PlayNextStepSound(),
                () => DisplayTutorialMessage("LS_TutAdvanced_Eng_3")
            }, new List<ICondition>() { new UIFocusButtonCondition() }, thirdStep);

            // Controls are released only now, and the step passes when every recorded obstacle
            // reports isBreached, with a GetGuaranteedWait(3) also listed.
            thirdStep.Init(new List<System.Action>()
            {
                () => PlayNextStepSound(),
                () => DisplayTutorialMessage("", "LS_TutAdvanced_Eng_Hint"),
                () => ReleaseControls()
            }, new List<ICondition>()
            {
                new MBCondition(()=>obstacles.All(o=>o.isBreached)),
                GetGuaranteedWait(3)
            }, fourthStep);

            // Uses only WaitCondition(2), so this step advances on its own. Engineers are removed
            // with Remove() directly, unlike the RemovePlatoon calls in the other chains.
            fourthStep.Init(new List<System.Action>()
            {
                () => HideTutorialMessage(),
                () => engPlts.ForEach(p=>p.Remove())
            }, new List<ICondition>()
            {
                new WaitCondition(2)
            }, nextStep);

            return startStep;
        }

        /// <summary>
        /// Two lessons in one chain. First the recon platoon must reach a waypoint in HoldFire
        /// mode. Then an artillery platoon must suppress an enemy, with a branch choosing success
        /// or failure and both continuing to nextStep.
        /// </summary>
        private ChainStep MakeReconArtyChain(ChainStep nextStep)
        {
            var startStep = AddChainStep("Recon1");
            var firstStep = AddChainStep("Recon2");
            var secondStep = AddChainStep("Recon3");
            var thirdStep = AddChainStep("Arty1");
            var fourthStep = AddChainStep("Arty2");
            var branchStep = AddBranchStep("Arty3");
            var successStep = AddChainStep("ReconArty_Win");
            var failStep = AddChainStep("ReconArty_Fail");

            // Declared separately from artyPlt and enyPlt, but all three are captured by the
            // branch conditions and the cleanup steps of this chain.
            PlatoonCore reconPlt = null;

            startStep.Init(new List<System.Action>()
            {
                () => PlayNextStepSound(),
                () => BlockControls(),
                () => DisplayTutorialMessage("LS_TutAdvanced_Recon_1"),
                () => reconPlt = SpawnPlatoonByScript(scriptEvents.plrReconSpawn),
                () => FocusCamOn(reconPlt.position)
            }, new List<ICondition>() { new UIFocusButtonCondition() }, firstStep);

            firstStep.Init(new List<System.Action>()
            {
                () => PlayNextStepSound(),
                () => MoveZone(targetZone, mpa.waypointRecon.worldPos),
                () => RenameLabelZone(targetZone, "LS_TutZone_MoveHere", UnityEngine.Color.green),
                () => FocusCamOn(mpa.waypointRecon.worldPos),
                () => SelectPlatoon(reconPlt),
                () => GUI.UIFocusMask.active.Focus(eFocusMarkers.ChangeFireModeButton, false),
                () => DisplayTutorialMessage("LS_TutAdvanced_Recon_2", ""),
            }, new List<ICondition>() { new UIFocusButtonCondition() }, secondStep);

            // Both conditions read reconPlt: it must be inside the target zone and set to
            // HoldFire.
            secondStep.Init(new List<System.Action>()
            {
                () => PlayNextStepSound(),
                () => ReleaseControls(),
                () => DisplayTutorialMessage("", "LS_TutAdvanced_Recon_Hint")
            }, new List<ICondition>()
            {
                new MBCondition(()=>targetZone.queries.IsInside(reconPlt.GetPosition())),
                new MBCondition(()=>reconPlt.fireMode.currentMode == eFireMode.HoldFire)
            }, thirdStep);

            PlatoonCore artyPlt = null;

            // Controls are blocked again while the artillery is introduced, after the recon lesson
            // released them.
            thirdStep.Init(new List<System.Action>()
            {
                () => PlayNextStepSound(),
                () => GUI.UIFocusMask.active.Hide(),
                () => BlockControls(),
                () => HideZone(targetZone),
                () => DisplayTutorialMessage("LS_TutAdvanced_Arty_1"),
                () => artyPlt = SpawnPlatoonByScript(scriptEvents.plrArtySpawn),
                () => FocusCamOn(artyPlt.position)
            }, new List<ICondition>() { new UIFocusButtonCondition() }, fourthStep);

            PlatoonCore enyPlt = null;

            // The enemy is spawned as the last action of this step while controls are still
            // blocked; the player only gets to fire once the branch step releases controls.
            fourthStep.Init(new List<System.Action>()
            {
                () => PlayNextStepSound(),
                () => DisplayTutorialMessage("LS_TutAdvanced_Arty_2", ""),
                () => GUI.UIFocusMask.active.Focus(eFocusMarkers.ArtyAtkButton, false),
                () => SelectPlatoon(artyPlt),
                () => MoveZone(targetZone, mpa.waypointArty.worldPos),
                () => RenameLabelZone(targetZone, "LS_TutZone_SuppressHere", UnityEngine.Color.green),
                () => FocusCamOn(mpa.waypointArty.worldPos),
                () => enyPlt = SpawnPlatoonByScript(scriptEvents.enyReconArtySpawn1)     
            }, new List<ICondition>() { new UIFocusButtonCondition() }, branchStep);

            branchStep.AddActions(new List<System.Action>()
            {
                () => PlayNextStepSound(),
                () => ReleaseControls(),
                () => DisplayTutorialMessage("", "LS_TutAdvanced_Arty_Hint")
            });

            // Killing the enemy also counts, because a null enemy satisfies the test as well as
            // the Supressed or Panic states.
            branchStep.AddBranch(new List<ICondition>()
            {
                new MBCondition(()=> NullChecks.IsNull(enyPlt) || enyPlt.suppression.currentState == eSupressionState.Supressed || enyPlt.suppression.currentState == eSupressionState.Panic),
            }, successStep);

            // Fails if either the recon or the artillery platoon is gone, since the lesson needs
            // both.
            branchStep.AddBranch(new List<ICondition>()
            {
                new MBCondition(()=> NullChecks.IsNull(reconPlt) || NullChecks.IsNull(artyPlt)),
            }, failStep);

            successStep.Init(new List<System.Action>()
            {
                () => PlayWinSound(),
                () => DisplayTutorialMessage("LS_TutAdvanced_Arty_Win"),
                () => RemovePlatoon(reconPlt),
                () => RemovePlatoon(artyPlt),
                () => RemovePlatoon(enyPlt),
                () => HideZone(targetZone),
                () => GUI.UIFocusMask.active.Hide()
            }, new List<ICondition>() { new UIFocusButtonCondition() }, nextStep);

            // Same cleanup as the success step, so the supply chain always starts without these
            // platoons.
            failStep.Init(new List<System.Action>()
            {
                () => PlayFailSound(),
                () => DisplayTutorialMessage("LS_TutAdvanced_Arty_Fail"),
                () => RemovePlatoon(reconPlt),
                () => RemovePlatoon(artyPlt),
                () => RemovePlatoon(enyPlt),
                () => HideZone(targetZone),
                () => GUI.UIFocusMask.active.Hide()
            }, new List<ICondition>() { new UIFocusButtonCondition() }, nextStep);

            return startStep;
        }

        /// <summary>
        /// Spawns an MLRS platoon, highlights the supply points, spawns a supply platoon, and waits
        /// until the MLRS ammo value reaches a threshold. It has no failure path and always ends
        /// with the win sound.
        /// </summary>
        private ChainStep MakeSupplyChain(ChainStep nextStep)
        {
            var startStep = AddChainStep("Supply1");
            var firstStep = AddChainStep("Supply2");
            var secondStep = AddChainStep("Supply3");
            var thirdStep = AddChainStep("Supply4");
            var fourthStep = AddChainStep("Supply5");

            PlatoonCore supPlt = null;
            PlatoonCore mlrsPlt = null;

            startStep.Init(new List<System.Action>()
            {
                () => PlayNextStepSound(),
                () => BlockControls(),
                () => DisplayTutorialMessage("LS_TutAdvanced_Supply_1"),
                () => mlrsPlt = SpawnPlatoonByScript(scriptEvents.plrSupplyStep_MLRSSpawn),
                () => FocusCamOn(scriptEvents.plrSupplyStep_MLRSSpawn.parray.from.worldPos)}, new List<ICondition>() { new UIFocusButtonCondition() }, firstStep);

            firstStep.Init(new List<System.Action>()
            {
                () => PlayNextStepSound(),
                () => DisplayTutorialMessage("LS_TutAdvanced_Supply_2"),
                () => GUI.UIFocusMask.active.Focus(eFocusMarkers.SupplyPoints, true)
            }, new List<ICondition>() { new UIFocusButtonCondition() }, secondStep);

            secondStep.Init(new List<System.Action>()
            {
                () => PlayNextStepSound(),
                () => DisplayTutorialMessage("LS_TutAdvanced_Supply_3"),
                () => supPlt = SpawnPlatoonByScript(scriptEvents.plrSupplyStep_SupSpawn),
                () => FocusCamOn(scriptEvents.plrSupplyStep_SupSpawn.parray.from.worldPos),
                () => GUI.UIFocusMask.active.Hide()
            }, new List<ICondition>() { new UIFocusButtonCondition() }, thirdStep);

            // Passes once mlrsPlt.ammo.ammo01 is at least 0.6, with a GetGuaranteedWait(3) also
            // listed; nothing else lets this step advance.
            thirdStep.Init(new List<System.Action>()
            {
                () => PlayNextStepSound(),
                () => DisplayTutorialMessage("", "LS_TutAdvanced_Supply_3_Hint"),
                () => ReleaseControls()
            }, new List<ICondition>()
            {
                new MBCondition(()=>mlrsPlt.ammo.ammo01 >= 0.6f),
                GetGuaranteedWait(3)
            }, fourthStep);

            fourthStep.Init(new List<System.Action>()
            {
                () => PlayWinSound(),
                () => DisplayTutorialMessage("LS_TutAdvanced_Supply_4"),
                () => RemovePlatoon(mlrsPlt),
                () => RemovePlatoon(supPlt)
            }, new List<ICondition>() { new UIFocusButtonCondition() }, nextStep);

            return startStep;
        }

        /// <summary>
        /// Final exercise. The player gets 1500 deployment points and the task force from
        /// parameters, must enter the target zone and clear the enemy, then hold off a
        /// counter-attack. winStep and failStep are the final chain's entry steps; failureStep is
        /// this chain's own step that hands off to failStep.
        /// </summary>
        private ChainStep MakeCAChain(ChainStep winStep, ChainStep failStep)
        {
            var startStep = AddChainStep("CA1");
            var firstStep = AddChainStep("CA2");
            var secondStep = AddChainStep("CA3");
            var thirdStep = AddChainStep("CA4");
            var branchStep = AddBranchStep("CA5");
            var successStep = AddChainStep("CA_Win");
            var failureStep = AddChainStep("CA_Fail");

            // Shows the start zone at the player spawn point and grants the resources the player
            // will spend in thirdStep.
            startStep.Init(new List<System.Action>()
            {
                () => PlayNextStepSound(),
                () => BlockControls(),
                () => DisplayTutorialMessage("LS_TutAdvanced_CA_1"),
                () => MoveZone(startZone, mpa.plrSpawnPoint.worldPos),
                () => ShowZone(startZone),
                () => player.deploymentPoints.AddDPs(1500),
                () => player.tfShop.AddTF(parameters.caTF),
                () => FocusCamOn(mpa.plrSpawnPoint.worldPos)
            }, new List<ICondition>() { new UIFocusButtonCondition() }, firstStep);

            firstStep.Init(new List<System.Action>()
            {
                () => PlayNextStepSound(),
                () => DisplayTutorialMessage("LS_TutAdvanced_CA_2")
            }, new List<ICondition>() { new UIFocusButtonCondition() }, secondStep);

            secondStep.Init(new List<System.Action>()
            {
                () => PlayNextStepSound(),
                () => DisplayTutorialMessage("LS_TutAdvanced_CA_3")
            }, new List<ICondition>() { new UIFocusButtonCondition() }, thirdStep);

            List<PlatoonCore> enyPlts = new List<PlatoonCore>();

            // Passes only when some live Blue platoon is inside the target zone and every enemy
            // spawned here is gone. The obstacle events start but their instances are not tracked.
            thirdStep.Init(new List<System.Action>()
            {
                () => PlayNextStepSound(),
                () => GUI.UIFocusMask.active.Hide(),
                () => ReleaseControls(),
                () => DisplayTutorialMessage("", "LS_TutAdvanced_CA_Hint"),
                () => MoveZone(targetZone, mpa.waypointCA.worldPos, 200),
                () => RenameLabelZone(targetZone, "LS_TutZone_AtkHere", UnityEngine.Color.green),
                () => FocusCamOn(mpa.waypointCA.worldPos),
                () => enyPlts.AddRange(SpawnPlatoonsByScript(scriptEvents.enyCASpawns)),
                () => scriptEvents.enyCAobstacleSpawns.ForEach(s=>s.StartScriptEvent()),
            }, new List<ICondition>()
            {
                new MBCondition(()=>GameQueries.bluePlatoons.Any(p=>NullChecks.IsNotNull(p) && targetZone.queries.IsInside(p.GetPosition()))),
                new MBCondition(()=>enyPlts.All(p=>NullChecks.IsNull(p))),
            }, branchStep);

            // Created and activated during construction, so it is evaluated long before the
            // finale. caStepActive keeps it from counting early. The Count > 0 guard matters
            // because All returns true on an empty zone, which would otherwise count an empty zone
            // as held by the enemy.
            RecurringMBCondition enyInsideCondition = new RecurringMBCondition(() => caStepActive
                && targetZone.pltLister.platoons.Count > 0
                && targetZone.pltLister.platoons.All(p => p.side == eSides.Red));

            // Adds the frame's deltaTime each time the condition holds. For example, at 60 frames
            // per second each frame adds about 0.0167, so roughly 900 Red-only frames, not
            // necessarily consecutive, reach the 15-second limit.
            enyInsideCondition.Subscribe(() => enyHoldTime += UnityEngine.Time.deltaTime);

            AddAndActiveRecurringMBCondition(enyInsideCondition);

            // Counter-attack platoons are appended to the same enyPlts list, so success requires
            // destroying them too. caStepActive is set last, after they exist.
            branchStep.AddActions(new List<System.Action>()
            {
                () => PlayNextStepSound(),
                () => DisplayTutorialMessage("", "LS_TutAdvanced_CA_Hint_2"),
                () => enyPlts.AddRange(SpawnPlatoonsByScript(scriptEvents.enyCACounterAttackSpawns)),
                () => caStepActive = true
            });

            branchStep.AddBranch(new List<ICondition>() { new MBCondition(() => enyPlts.All(p => NullChecks.IsNull(p))) }, successStep);
            // Failure once the accumulated enemy-only hold time reaches 15 seconds.
            branchStep.AddBranch(new List<ICondition>() { new MBCondition(() => enyHoldTime >= 15) }, failureStep);

            // Empty condition lists, so these steps clean up and hand off straight to the final
            // chain.
            successStep.Init(new List<System.Action>()
            {
                () => enyPlts.ForEach(p=>RemovePlatoon(p)),
                () => HideZone(targetZone)
            }, new List<ICondition>(), winStep);

            failureStep.Init(new List<System.Action>()
            {
                () => enyPlts.ForEach(p=>RemovePlatoon(p)),
                () => HideZone(targetZone)
            }, new List<ICondition>(), failStep);

            return startStep;
        }
    }
}
