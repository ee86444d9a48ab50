/*
 * Builds the campaign side of the menu scene in code: a fade group for each campaign screen with
 * its Back and Escape routes, the save managers and shared windows, every menu component those
 * screens hold, and a two-stage campaign asset graph whose assets all get repeatable GUIDs.
 * MakeSaveManagers must run before RegisterGuids, because it creates the GUID dictionaries that
 * RegisterGuids writes to. MakeCampaignMenu drives the rest: it makes the screens, builds the
 * campaign through Campaign, registers its GUIDs, and then fills each screen's components. Prefabs
 * go through CampaignPrefab, which fills their fields and then gives their empty part fields child
 * objects through CampaignObjects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using meldefen.Fadeables;
using meldefen.Localization;
using meldefen.Mapping.GPPoints;
using meldefen.Regiments;
using meldefen.Regiments.AI;
using meldefen.Regiments.Atmospehrics;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.GUI.PlayerGUI.PostBattleStats;
using meldefen.Regiments.GUI.PlayerGUI.Regiment;
using meldefen.Regiments.Menu;
using meldefen.Regiments.Menu.GUI;
using meldefen.Regiments.Menu.GUI.CampaignMenu;
using meldefen.Regiments.Menu.GUI.SkirmishMenu;
using meldefen.Regiments.PostBattleReports;
using meldefen.Regiments.SaveStates;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.Zones;
using meldefen.Regiments.GUI.Tooltips;
using meldefen.Regiments.GUI.WorldGUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Player
{
    /// <summary>
    /// The campaign (Warfare) screens of the first scene, the save managers and the windows they
    /// share, and the one campaign they offer: two stages on the skirmish map.
    /// </summary>
    public partial class MainMenuScene
    {
        /// <summary>
        /// The order matters: MakeScreens sends Back from index 1 and 2 to index 0, and from index
        /// 3 and 4 to index 2, so the slots must stay first and the phases third.
        /// </summary>
        public static readonly eCanvasMarkers[] CampaignScreens =
        {
            eCanvasMarkers.CampaignSlots, eCanvasMarkers.CampaignSelection, eCanvasMarkers.CampaignPhases,
            eCanvasMarkers.PhaseManagement, eCanvasMarkers.CampaignResults,
        };

        public Button campaignButton;
        /// <summary>
        /// Set by MakeCampaignMenu from Campaign(), and passed to RegisterGuids straight after, so
        /// every asset it reaches has a GUID.
        /// </summary>
        public WarfareCampaignDescriptor campaign;
        public GUIDManager guidManager;

        /// <summary>
        /// The save managers after SteamManager, the GUID dictionaries and the windows that the
        /// campaign and ProcOp paths share.
        /// </summary>
        void MakeSaveManagers()
        {
            // The two pairs mirror each other: SObjDictionary maps a GUID to its asset and
            // SObjGuidDictionary maps an asset to its GUID. RegisterGuids keeps the two in step,
            // and both start empty here.
            guidManager = Add<GUIDManager>("GUIDManager");
            guidManager.SObjDictionary = new Dictionary<string, ScriptableObject>();
            guidManager.SObjGuidDictionary = new Dictionary<ScriptableObject, string>();
            guidManager.PrefabDictionary = new Dictionary<string, GameObject>();
            guidManager.PrefabGuidDictionary = new Dictionary<GameObject, string>();
            Add<WarfareSaveManager>("WarfareSaveManager");
            Add<ProcOpSaveManager>("ProcOpSaveManager");
            Add<CampaignLoader>("CampaignLoader");
            Add<YesWindowController>("YesWindowController");
            Add<SavingWindowController>("SavingWindowController");
            Add<PostPhaseMenu>("PostPhaseMenu");
        }

        /// <summary>
        /// A fade group for each screen, and the main menu's button that opens the first. Each
        /// screen's Back button and Escape lead to the screen before: from the slots to the main
        /// menu, from a new slot's screen and the phases to the slots, from a phase's screen and
        /// the results to the phases. On the campaign's phase screen Escape stays the op log's,
        /// which closes an open message there.
        /// </summary>
        Button MakeScreens(string buttonName, eCanvasMarkers[] screens)
        {
            // Groups are stored in menuGroups by marker. The main menu's group must already be
            // there, because the button below is placed in it.
            foreach (var marker in screens) menuGroups[marker] = MakeFadeGroup(marker);
            for (int i = 0; i < screens.Length; i++)
                BackButton(screens[i], i == 0 ? eCanvasMarkers.MainMenu : screens[i < 3 ? 0 : 2], screens[i] != eCanvasMarkers.PhaseManagement);
            var button = Add<Button>(buttonName, menuGroups[eCanvasMarkers.MainMenu].gameObject);
            // The button opens the first screen in the array, which for the campaign is the slots.
            button.gameObject.AddComponent<ScreenTransitionButton>().canvasMarker = screens[0];
            return button;
        }

        /// <summary>
        /// Gives every asset reachable from the given ones a GUID, as the project's asset
        /// database would, the same on every launch.
        /// </summary>
        public void RegisterGuids(params object[] assets)
        {
            // seen stops both duplicates and cycles, since assets and their fields can refer back
            // to objects already walked.
            var seen = new HashSet<object>();
            // Null roots are dropped here, and null fields and elements are never pushed below, so
            // Pop never yields null.
            var stack = new Stack<object>(assets.Where(a => a != null));
            while (stack.Count > 0)
            {
                var item = stack.Pop();
                if (!seen.Add(item)) continue;
                // An asset already in the dictionary keeps its GUID, so a later call with
                // overlapping roots leaves earlier GUIDs unchanged.
                if (item is ScriptableObject so && !guidManager.SObjGuidDictionary.ContainsKey(so))
                {
                    // Stable across launches, as an asset's GUID is: its type, name and order.
                    var key = so.GetType().Name + "/" + so.name + "/" + guidManager.SObjGuidDictionary.Keys.Count(k => k.name == so.name);
                    // MD5 yields exactly 16 bytes, the length the Guid constructor takes. Format N
                    // writes the 32 hex digits without hyphens.
                    var guid = new Guid(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(key))).ToString("N");
                    guidManager.SObjGuidDictionary[so] = guid;
                    guidManager.SObjDictionary[guid] = so;
                }
                // Collections are walked by element only: reference-type elements are pushed and
                // value-type ones are skipped. The continue keeps the collection object's own
                // fields from being read.
                if (item is IEnumerable list && !(item is string))
                {
                    foreach (var element in list) if (element != null && !element.GetType().IsValueType) stack.Push(element);
                    continue;
                }
                // GameObjects and components end the walk here. They are neither registered nor
                // walked into.
                if (item is UnityEngine.Object && !(item is ScriptableObject)) continue;
                // The loop climbs through the base types and stops at the first type from the
                // engine's assembly, so only the game's own declared fields are read, private ones
                // included. String and value-type fields are skipped, so references held inside
                // structs are never reached.
                for (var type = item.GetType(); type != null && type.Assembly != typeof(GameObject).Assembly; type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!field.FieldType.IsValueType && field.FieldType != typeof(string) && field.GetValue(item) is object value)
                            stack.Push(value);
            }
        }

        /// <summary>
        /// Needs guidManager from MakeSaveManagers, because RegisterGuids below writes to its
        /// dictionaries.
        /// </summary>
        void MakeCampaignMenu()
        {
            // The screens come first, because every menuGroups lookup below needs their fade
            // groups.
            campaignButton = MakeScreens("CampaignButton", CampaignScreens);

            // The operations' session managers and zone labels, on the GameManager prefab.
            SceneFields.Fill(mapLoadingController.gameManager.AddComponent<KillReporter>());
            var zoneFactory = mapLoadingController.gameManager.GetComponent<MapZoneFactory>();
            // Each label prefab goes through Label, so its part fields already have child objects
            // when the zone factory takes it.
            zoneFactory.nodeZoneLabelPrefab = Label<NodeZoneLabel>("NodeZoneLabel");
            zoneFactory.exitZoneLabelPrefab = Label<ExitZoneLabel>("ExitZoneLabel");
            zoneFactory.economicsZoneLabelPrefab = Label<EconomicsZoneLabel>("EconomicsZoneLabel");
            zoneFactory.vpNodeZoneLabelPrefab = Label<NodeZoneVPLabel>("NodeZoneVPLabel");
            zoneFactory.opNodeZoneLabelPrefab = Label<NodeZoneOPLabel>("NodeZoneOPLabel");

            // Each HUD element already in the player setup gets child objects for its still-empty
            // GameObject and Transform fields.
            foreach (var hud in playerSetup.hudStructures)
                hud.elements.ForEach(e => CampaignObjects(e.element));

            campaign = Campaign();
            // Runs right after the campaign is built, so every asset reachable from it (stages,
            // spawn lists, parameters) has a GUID in guidManager.
            RegisterGuids(campaign);

            // Slots
            var slots = Add<CampaignSaveSlotsMenu>("CampaignSaveSlotsMenu", menuGroups[eCanvasMarkers.CampaignSlots].gameObject);
            slots.slotPrefab = CampaignPrefab("SaveSlot", typeof(CampaignSaveSlot));

            // Campaign choice
            var selectionScreen = menuGroups[eCanvasMarkers.CampaignSelection].gameObject;
            // The list holds a single Operation record that points at the campaign built above.
            Add<CampaignSelectionList>("CampaignSelectionList", selectionScreen).campaignDesc =
                new List<CampaignSelectionList.CampaignStepRecord>
                {
                    new CampaignSelectionList.CampaignStepRecord { type = CampaignSelectionList.CampaignStepRecord.eType.Operation, operationDesc = campaign },
                };
            var selection = Add<CampaignSelection>("CampaignSelection", selectionScreen);
            selection.campaignItemPrefab = CampaignPrefab("CampaignItem", typeof(CampaignItem));
            selection.introItemPrefab = CampaignPrefab("IntroItem", typeof(CampaignIntroItem));
            selection.headerItemPrefab = Prefab<L10NTextReplacer>("HeaderItem", typeof(TextMeshProUGUI));
            selection.emptyItemPrefab = EngineLoop.CreatePrefab("EmptyItem", typeof(RectTransform));
            var difficulty = Add<CampaignSelectionDifficultyLevels>("DifficultyLevels", selectionScreen);
            SceneFields.Fill(difficulty);
            // The buttons come from the Fill above, so that step must come first. Each button is
            // then given a new Image, which becomes the button's image.
            foreach (var button in new[] { difficulty.easyButton, difficulty.mediumButton, difficulty.hardButton, difficulty.masterButton })
                button.image = button.gameObject.AddComponent<Image>();
            var rules = Add<CampaignSelectionAdvancedRules>("AdvancedRules", selectionScreen);
            // Sliders and toggles are placed directly under the rules component's own object.
            rules.parentForElements = rules.transform;
            rules.SliderPrefab = RootPrefab<FloatController>("SliderElement");
            rules.TogglePrefab = RootPrefab<ToggleController>("ToggleElement");

            // Phases of a slot
            var phases = Add<CampaignMenuPhasesList>("CampaignMenuPhasesList", menuGroups[eCanvasMarkers.CampaignPhases].gameObject);
            phases.phasePrefab = CampaignPrefab("PhaseSaveItem", typeof(PhaseSaveItem));

            // A phase's management screen
            var management = menuGroups[eCanvasMarkers.PhaseManagement].gameObject;
            Add<RegimentManager>("RegimentManager", management);
            Add<OpLogManager>("OpLogManager", management);
            Add<OpLogMessageDisplay>("OpLogMessageDisplay", management);
            Add<OpLogElements>("OpLogElements", management);
            Add<OpLogMessageList>("OpLogMessageList", management).envelopePrefab = CampaignPrefab("OpLogEnvelope", typeof(OpLogEnvelope));
            Add<PhaseIntroPanel>("PhaseIntroPanel", management);
            Add<PhaseIntroStagesPanel>("PhaseIntroStagesPanel", management);
            var panel = Add<RegimentManagerPanel>("RegimentManagerPanel", management);
            panel.regManTFPrefab = CampaignPrefab("RegManTFItem", typeof(RegManagerTaskForceItem));
            var platoonItem = CampaignPrefab("RegManPlatoonItem", typeof(RegManagerPlatoonItem));
            var tacAidItem = CampaignPrefab("RegManTacAidItem", typeof(RegInfoTacAidItem));
            // The panel is filled before the loop below reads panel.mainTFItem.
            SceneFields.Fill(panel);
            // The task force item prefab and the panel's main item share one platoon item prefab
            // and one tac aid item prefab.
            foreach (var tfItem in new RegManagerTFItemBase[] { panel.regManTFPrefab.GetComponent<RegManagerTaskForceItem>(), panel.mainTFItem })
            {
                tfItem.platoonItemPrefab = platoonItem;
                tfItem.tacAidItemPrefab = tacAidItem;
            }
            // Each pack's label sits in its own row, which the panel shows or hides.
            var packs = Add<RegManagerPointPacks>("RegManagerPointPacks", management);
            SceneFields.Fill(packs);
            // A pack whose object is named X moves under the child XRow. Passing false keeps its
            // local position, so it lays out inside its row.
            foreach (var pack in new[] { packs.dpPack, packs.spPack, packs.tpPack, packs.obstPack })
                pack.transform.SetParent(Child(packs.gameObject, pack.name + "Row"), false);
            var shop = Add<RegManagerTFShopPanel>("RegManagerTFShopPanel", management);
            shop.itemPrefab = CampaignPrefab("ShopItem", typeof(TaskForceShopItemButton), typeof(TaskForceItem), typeof(UpgradePathTooltipCaller));
            Add<RegManagerOperationPoints>("RegManagerOperationPoints", management);
            var cards = Add<RegManagerEventCards>("RegManagerEventCards", management);
            cards.cardVisuals = new List<EventCardController>();
            // There is one card object per hand slot, named EventCard0 upward, and index i matches
            // its place in cardVisuals.
            for (int i = 0; i < RegManagerEventCards.handSize; i++)
            {
                var card = Add<EventCardController>("EventCard" + i, cards.gameObject);
                card.index = i;
                cards.cardVisuals.Add(card);
            }

            // The operation's results
            var results = Add<WarfareResults>("WarfareResults", menuGroups[eCanvasMarkers.CampaignResults].gameObject);
            // Filled first, because tfList, rulesList and stackStats are read on the next lines.
            SceneFields.Fill(results);
            results.tfList.tfItemPrefab = CampaignPrefab("ResultsTFItem", typeof(OpResultsTaskForcesItem));
            results.rulesList.itemPrefab = CampaignPrefab("ResultsRuleItem", typeof(OpResultsAdvRulesItem));
            results.stackStats.itemPrefab = CampaignPrefab("ResultsStackItem", typeof(OpResultsStackItem));
            // The victim prefab is set on the stack item prefab itself, after CampaignPrefab has
            // made it.
            results.stackStats.itemPrefab.GetComponent<OpResultsStackItem>().victimPrefab = CampaignPrefab("Victim", typeof(KillHiScoreVictimItem));
            foreach (var marker in CampaignScreens)
            {
                // Three fill passes reach components made on objects that an earlier pass created,
                // as in Parts. The part objects are added after the passes so that they cover
                // everything the passes made.
                for (int pass = 0; pass < 3; pass++) SceneFields.Fill(menuGroups[marker].gameObject);
                CampaignObjects(menuGroups[marker].gameObject);
            }
        }

        /// <summary>
        /// The scene objects that the campaign screens refer to by GameObject field (labels,
        /// marks, items): each gets its own child, as the scene holds them.
        /// </summary>
        static void CampaignObjects(GameObject root)
        {
            // Inactive objects are included, so hidden parts of screens and prefabs get their
            // objects too.
            foreach (var component in root.GetComponentsInChildren<MonoBehaviour>(true))
                for (var type = component.GetType(); type != null && type.Assembly != typeof(GameObject).Assembly; type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Only serialized fields (public or marked SerializeField) that are still
                        // null are filled, so a field that is already set is never replaced.
                        if (!(field.IsPublic || field.IsDefined(typeof(SerializeField))) || field.GetValue(component) != null) continue;
                        // A GameObject field gets a child named after the field, such as
                        // selectionMark, unless its name contains prefab in any case. Such a
                        // field, such as itemPrefab, stays null, since GameObject is not a
                        // Transform. A field whose type is Transform or derives from it gets the
                        // child's transform.
                        if (field.FieldType == typeof(GameObject) && !field.Name.ToLower().Contains("prefab"))
                            field.SetValue(component, Child(component.gameObject, field.Name).gameObject);
                        else if (typeof(Transform).IsAssignableFrom(field.FieldType))
                            field.SetValue(component, Child(component.gameObject, field.Name));
                    }
            // Every localized tooltip replacer, hidden ones included, gets a TooltipCaller unless
            // it already has one, so no object ends up with two.
            foreach (var hint in root.GetComponentsInChildren<L10NTooltipReplacer>(true))
                if (hint.GetComponent<TooltipCaller>() == null) hint.gameObject.AddComponent<TooltipCaller>();
        }

        /// <summary>
        /// A root prefab holding T, with its empty part fields given child objects.
        /// </summary>
        static GameObject Label<T>(string name) where T : Component
        {
            var prefab = RootPrefab<T>(name);
            CampaignObjects(prefab);
            return prefab;
        }

        /// <summary>
        /// Returns the filled asset, so a call fits into one expression.
        /// </summary>
        static T Filled<T>(string name) where T : ScriptableObject => SceneFields.Fill(Asset<T>(name));

        static GameObject CampaignPrefab(string name, params Type[] types)
        {
            // RectTransform is put first in the component list, ahead of the given types.
            var prefab = EngineLoop.CreatePrefab(name, types.Prepend(typeof(RectTransform)).ToArray());
            // Filled twice, so components that the first pass adds get their own fields filled in
            // the second. The part objects come after both passes.
            SceneFields.Fill(prefab);
            SceneFields.Fill(prefab);
            CampaignObjects(prefab);
            // Each platoon list without an item prefab gets a new PlatoonItem prefab of its own,
            // made by this method again, so the lists never share one. The recursion goes deeper
            // only if that item holds a PlatoonItemsList itself.
            foreach (var list in prefab.GetComponentsInChildren<PlatoonItemsList>(true))
                list.platoonItemPrefab = list.platoonItemPrefab ?? CampaignPrefab("PlatoonItem", typeof(RegInfoPlatoonItem));
            return prefab;
        }

        /// <summary>
        /// The campaign: two stages of one phase each on the skirmish map, a few event cards, the
        /// player's NATO force.
        /// </summary>
        WarfareCampaignDescriptor Campaign()
        {
            // Found under root, inactive objects included. The campaign uses the first natoForces
            // entry and the first warpacForces entry, so each list needs at least one.
            var tfList = root.GetComponentInChildren<SkirmishTFList>(true);
            var natoForce = tfList.natoForces[0];
            var warpacForce = tfList.warpacForces[0];
            // One income asset serves every commander setup in the campaign, the player's
            // included.
            var income = Filled<IncomeParameters>("CampaignIncome");

            var camp = Filled<WarfareCampaignDescriptor>("Campaign");
            camp.wfParameters = Filled<WarfareParameters>("Warfare");
            camp.wfParameters.blueServAI = AISetup("WarfareBlueServ", Asset<DefensiveMissionPlanner>("DefensivePlanner"));
            camp.wfParameters.redServAI = AISetup("WarfareRedServ", Asset<DefensiveMissionPlanner>("DefensivePlanner"));
            camp.wfParameters.dummyAI = Filled<DummySetupParameters>("WarfareDummy");
            camp.wfParameters.dummyCamo = Filled<CamoParameters>("WarfareDummyCamo");
            camp.wfParameters.dummyDecals = Filled<DecalParameters>("WarfareDummyDecals");
            camp.wfParameters.hudElements.Add(Label<EventCardTooltipCaller>("EventCardsPanel"));
            camp.economics = Filled<WarfareEconomicsParameters>("Economics");
            camp.stageIntroMapPrefab = CampaignPrefab("StageIntroMap", typeof(PhaseIntroStageMap));
            var introMap = camp.stageIntroMapPrefab.GetComponent<PhaseIntroStageMap>();
            // Each pass builds stage i's assets under names that contain i, so Stage0 and Stage1
            // assets never share a name.
            for (int i = 0; i < 2; i++)
            {
                var stage = Filled<WarfareStageDescriptor>("Stage" + i);
                stage.locID = "LS_Stage" + i;
                // Both stages use the same map, each with its own one-minute time limit that
                // overrides the default.
                stage.mapDescriptor = map;
                stage.overrideTimeLimits = true;
                stage.timeLimitMinutes = 1;
                // Blue's mobile force runs a defensive planner and red's runs an offensive one.
                // Each draws on its own side's force and on the shared income.
                stage.blueMobileForceSetup = new CombinedCmdrSetup(AISetup("Stage" + i + "BlueMob", Asset<DefensiveMissionPlanner>("DefensivePlanner")), eSides.Blue, natoForce, income);
                stage.enyMobileForceSetup = new CombinedCmdrSetup(AISetup("Stage" + i + "RedMob", Asset<OffensiveMissionPlanner>("OffensivePlanner")), eSides.Red, warpacForce, income);
                stage.blueTokenSpawnList = Spawns("Stage" + i + "BlueToken", natoForce);
                stage.redTokenSpawnList = Spawns("Stage" + i + "RedToken", warpacForce);
                stage.redMobForceSpawnList = Spawns("Stage" + i + "RedMob", warpacForce);
                stage.redTAList = Asset<TAList>("Stage" + i + "RedTacAids");
                // The garrison asset is made first so that its spawn list can be set on the next
                // line.
                stage.redGarrisonBG = Filled<WarfareGarrisonParameters>("Stage" + i + "RedGarrison");
                stage.redGarrisonBG.spawnList = Spawns("Stage" + i + "RedGarrison", warpacForce);
                stage.scripts = Filled<WarfareStageScripts>("Stage" + i + "Scripts");
                // Each stage gets one phase record whose lists are empty but not null, matching
                // the single phase each stage gets below.
                stage.scripts.phaseScripts.Add(new WarfareStageScripts.PhaseRecord
                {
                    atkRecords = new(), opLogRecords = new(), prefabRecords = new(), scriptChainRecords = new(), eventCardRecords = new(),
                });
                stage.pointArrayPrefab = OpPointArray("Stage" + i + "PointArray");
                camp.stages.Add(stage);
                // The pip for stage i is added in the same pass as the stage, so stagePoints and
                // stages keep the same order and count.
                var pip = Child(introMap.gameObject, "StagePip" + i, typeof(StagePip)).GetComponent<StagePip>();
                introMap.stagePoints.Add(pip);
            }
            // Filled after the loop so that the pips added to the map are covered too. As in
            // CampaignPrefab, there are two passes and then the part objects.
            SceneFields.Fill(camp.stageIntroMapPrefab);
            SceneFields.Fill(camp.stageIntroMapPrefab);
            CampaignObjects(camp.stageIntroMapPrefab);

            // One phase on each stage: the first stage's limit moves on to the second, whose limit
            // ends the operation.
            camp.timeLimits.Add(new OpTimeLimit { activationStage = 0, deactivationStage = 1, phases = 1, elapsedAction = OpTimeLimit.eActionType.NextStage });
            // The second limit sets no deactivation stage, so it keeps the field's default.
            camp.timeLimits.Add(new OpTimeLimit { activationStage = 1, phases = 1, elapsedAction = OpTimeLimit.eActionType.EndOperation });
            camp.phaseList = Filled<WarfarePhaseList>("Phases");
            for (int i = 0; i < 2; i++)
                camp.phaseList.phaseDescs.Add(new WarfarePhaseDescriptor { day = 1 + i / 2, atmos = map.atmoses.ToList() });
            // The first and third cards have the same type under different names, so each gets its
            // own asset and its own GUID key.
            camp.eventCards.Add(Filled<NoEventsCardParameters>("NoEventsCard"));
            camp.eventCards.Add(Filled<MoreTimeEventCardParameters>("MoreTimeCard"));
            camp.eventCards.Add(Filled<NoEventsCardParameters>("QuietCard"));
            // The player commands the blue side with the same NATO force and income as blue's
            // mobile force.
            camp.playerCmdrSetup = new CombinedCmdrSetup(playerSetup, eSides.Blue, natoForce, income);
            return camp;
        }

        /// <summary>A spawn list of a force's main body platoons.</summary>
        static SpawnList Spawns(string name, ForceSetupParameters force)
        {
            // The list points at the force's main body and gets one article per platoon article,
            // in the same order. A main body with no articles gives an empty list.
            var spawnList = Asset<SpawnList>(name);
            spawnList.refTF = force.mainBody;
            spawnList.records = force.mainBody.pltArticles.Select(a => new SpawnArticle { platoon = a.platoonParameters }).ToList();
            return spawnList;
        }

        /// <summary>
        /// A stage's point array prefab: one OpPA with three nodes on a line, the player's spawn,
        /// a victory location and the enemy's spawn.
        /// </summary>
        static GameObject OpPointArray(string name)
        {
            var prefab = EngineLoop.CreatePrefab(name);
            var paArray = Child(prefab, "WarfarePAArray", typeof(WarfarePAArray)).GetComponent<WarfarePAArray>();
            var pa = Child(paArray.gameObject, "OpPA", typeof(OpPA)).GetComponent<OpPA>();
            pa.nodeArray = Child(pa.gameObject, "Nodes", typeof(NodePointArray)).GetComponent<NodePointArray>();
            // The node list starts empty, so the i-th AddPoint below gives nodes[i].
            pa.nodeArray.nodes = new List<NodeMapPoint>();
            pa.obstacleLines = new List<ObstacleLines>();
            for (int i = 0; i < 3; i++)
            {
                pa.nodeArray.AddPoint();
                // The nodes sit on the z axis at (i - 1) * 400, which gives z = -400, 0 and 400
                // for i = 0, 1 and 2.
                pa.nodeArray.nodes[i].transform.position = new Vector3(0, 0, (i - 1) * 400);
            }
            // Only the middle node gets victory point data, read from inline JSON whose keys name
            // PhaseVPZoneData fields.
            pa.nodeArray.nodes[1].gameObject.AddComponent<PhaseVPComponent>().vpData =
                JsonUtility.FromJson<PhaseVPZoneData>("{'gainType':1,'VPPool':15,'VPGainPerPhase':5,'decayPhase':2,'VPDecayPerPhase':10}");
            // Blue spawns at the z = -400 end and red at the z = 400 end, with the victory node
            // between them.
            pa.blueSpawns = new List<NodeMapPoint> { pa.nodeArray.nodes[0] };
            pa.redSpawns = new List<NodeMapPoint> { pa.nodeArray.nodes[2] };
            // PAs is assigned by name through Set rather than through a member access.
            Set(paArray, "PAs", new List<OpPA> { pa });
            SceneFields.Fill(prefab);
            return prefab;
        }
    }
}
