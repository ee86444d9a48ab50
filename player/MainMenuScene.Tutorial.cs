using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using meldefen.Mapping.GPPoints;
using meldefen.Regiments;
using meldefen.Regiments.AI;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GUI;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.GUI.PlayerGUI.Command;
using meldefen.Regiments.GUI.PlayerGUI.Minimap;
using meldefen.Regiments.GUI.PlayerGUI.Regiment;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.Menu.GUI;
using meldefen.Regiments.Menu.GUI.TutorialMenu;
using meldefen.Regiments.MissionScript;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.TacticsMissions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Player
{
    /// <summary>
    /// The tutorial menu of the first scene and the assets it reads: the Tutorials screen with one
    /// option per script chain the code offers (basic, advanced, session), each with its own mode
    /// parameters (the dummy AI setups, income and chain parameters) and its mode setup, as the
    /// scene serializes it.
    /// </summary>
    public partial class MainMenuScene
    {
        public List<TutorialOption> tutorialOptions;
        public MapDescriptor tutorialMap;
        public Button tutorialsButton;
        /// <summary>The platoon the enemy's script events spawn.</summary>
        static PlatoonParameters tutorialEnemy;
        /// <summary>The platoons the player's script events spawn: the mechanized kind where an event names it, else the tanks.</summary>
        static PlatoonParameters tutorialMech, tutorialTanks;
        /// <summary>The obstacle the markup's obstacle events place: the skirmish modes' own.</summary>
        static ObstacleParameters tutorialObstacle;

        void MakeTutorialMenu()
        {
            var menu = (menuGroups[eCanvasMarkers.Tutorials] = MakeFadeGroup(eCanvasMarkers.Tutorials)).gameObject;
            tutorialsButton = Add<Button>("TutorialsButton", menuGroups[eCanvasMarkers.MainMenu].gameObject);
            tutorialsButton.gameObject.AddComponent<ScreenTransitionButton>().canvasMarker = eCanvasMarkers.Tutorials;
            BackButton(eCanvasMarkers.Tutorials);

            // The player's force offers three platoon kinds; the enemy's is the dummies'.
            var platoons = new[] { Platoon("TutorialMotorized", eDisplayType.Motorized), Platoon("TutorialMech", eDisplayType.Mechanized),
                Platoon("TutorialTanks", eDisplayType.Armored) };
            var force = Force("TutorialForce", eCoalitions.NATO, platoons);
            // The player's kinds are vehicles: they turn to a rotate order and deploy with their move effects.
            foreach (var platoon in platoons) VehicleRig(platoon);
            // The mechanized kind carries its squad, which its special mode dismounts.
            (tutorialMech, tutorialTanks) = (platoons[1], platoons[2]);
            tutorialMech.squadRig = TutorialSquad();
            // Its engineers build the sites of the NATO skirmish force's build list.
            force.buildList = root.GetComponentInChildren<Regiments.Menu.GUI.SkirmishMenu.SkirmishTFList>(true).natoForces[0].buildList;
            var enemyForce = Force("TutorialEnemyForce", eCoalitions.WARPAC, Platoon("TutorialEnemy", eDisplayType.Armored));
            tutorialEnemy = enemyForce.mainBody.pltArticles[0].platoonParameters;
            // The player's kinds are armed: the chains' exercises end when the enemy's platoons are destroyed.
            VehicleRig(tutorialEnemy);
            foreach (var platoon in platoons) Armament(platoon);
            tutorialObstacle = modes[0].obstacleParams;
            var dummy = Asset<DummySetupParameters>("TutorialDummy");
            var income = Asset<IncomeParameters>("TutorialIncome");

            Add<UIFocusMarkerManager>("UIFocusMarkerManager");
            AddFocusMarkers(playerSetup);
            // The camera rig's height curves, which scale the moves the tutorial's camera steps
            // wait for: flat, the plainest working value.
            var cameraRig = mapLoadingController.gameManager.GetComponentInChildren<Regiments.Cameras.RegimentsCameraController>(true);
            cameraRig.inclineCurve = AnimationCurve.Linear(0, 1, 1, 1);
            cameraRig.heightSlowdownCurve = AnimationCurve.Linear(0, 1, 1, 1);
            var hud = TutorialHUD();

            // The tutorials' map: the placeholder map with the objects the chains find in its markup.
            tutorialMap = Asset<MapDescriptor>("TutorialMap");
            tutorialMap.internalName = "TutorialMap";
            tutorialMap.atmoses = map.atmoses;
            RegisterMap(tutorialMap.internalName);
            var markup = EngineLoop.SceneBuilders[tutorialMap.internalName];
            EngineLoop.SceneBuilders[tutorialMap.internalName] = s =>
            {
                markup(s);
                var root = SceneRoot("Tutorials", s);
                MakeTutorialMarkup(root);
                root.SetActive(true);
            };

            var chains = new ScriptChainParametersBase[]
            {
                BasicChain(platoons, force.mainBody),
                Asset<TutorialAdvancedScriptChainParameters>("TutorialAdvancedScript"),
                SessionChain(force, enemyForce, income),
            };
            // The advanced chain's last exercise grants the player's main body once more.
            ((TutorialAdvancedScriptChainParameters)chains[1]).caTF = force.mainBody;
            tutorialOptions = chains.Select(chain =>
            {
                var name = chain.name.Replace("Script", "");
                var gmParams = Asset<TutorialGameModeParameters>(name);
                gmParams.hudElements = new List<GameObject> { hud };
                gmParams.AARElements = new List<GameObject>();
                gmParams.ReportElements = new List<GameObject>();
                gmParams.redDummyAISetup = new CombinedCmdrSetup(dummy, eSides.Red, enemyForce, income);
                gmParams.blueDummyAISetup = new CombinedCmdrSetup(dummy, eSides.Blue, force, income);
                gmParams.income = income;
                gmParams.scriptParams = chain;

                // The scene's serializer makes the setup without running its constructor and sets
                // the fields the scene holds.
                var gmSetup = (TutorialGameModeSetup)RuntimeHelpers.GetUninitializedObject(typeof(TutorialGameModeSetup));
                gmSetup.cmdrSetups = new List<CombinedCmdrSetup> { new CombinedCmdrSetup(playerSetup, eSides.Blue, force, income) };
                gmSetup.allowDeployment = chain is TutorialSessionScriptChainParameters;
                gmSetup.timeLimitInMinutes = 20;
                gmSetup.vpLimit = 1000;
                gmSetup.advRulesData = new AdvancedRulesData();

                var option = Add<TutorialOption>(name, menu);
                option.button = option.gameObject.AddComponent<Button>();
                option.mapDesc = tutorialMap;
                option.gmParams = gmParams;
                option.gmSetup = gmSetup;
                return option;
            }).ToList();
            MakeSessionTutorial(force, hud, (TutorialSessionScriptChainParameters)chains[2]);
        }

        /// <summary>
        /// The mechanized kind's squad: a blank soldier (<see cref="Soldier"/>) with its trench.
        /// </summary>
        static Regiments.Dismounts.Rigging.UnitSquadRig TutorialSquad()
        {
            var squad = Asset<Regiments.Dismounts.Rigging.UnitSquadRig>("TutorialMechSquad");
            squad.boidVisualRig = Soldier("TutorialMechBoid");
            squad.boidVisualRig.trenchPrefab = EngineLoop.CreatePrefab("TutorialBoidTrench");
            return squad;
        }

        static TutorialBasicScriptChainParameters BasicChain(PlatoonParameters[] platoons, TaskForceParameters reinforcements)
        {
            var chain = Asset<TutorialBasicScriptChainParameters>("TutorialBasicScript");
            chain.playerPlt1 = platoons[0];
            chain.playerPlt2 = platoons[1];
            chain.reinfTF = reinforcements;
            return chain;
        }

        /// <summary>
        /// The session tutorial's assets: the attacking AI on the enemy's side, the defending AI
        /// beside the player (each side holds one service AI slot).
        /// </summary>
        static TutorialSessionScriptChainParameters SessionChain(ForceSetupParameters force, ForceSetupParameters enemyForce, IncomeParameters income)
        {
            var chain = Asset<TutorialSessionScriptChainParameters>("TutorialSessionScript");
            chain.zeroIncome = Asset<IncomeParameters>("TutorialZeroIncome");
            chain.actualIncome = income;
            var attacker = Asset<AISetupParameters>("TutorialAttackerAI");
            attacker.missionPlanner = Asset<OffensiveMissionPlanner>("TutorialAttackerPlanner");
            chain.attackerAISetup = new CombinedCmdrSetup(attacker, eSides.Red, enemyForce, chain.zeroIncome);
            var defender = Asset<AISetupParameters>("TutorialDefenderAI");
            defender.missionPlanner = Asset<DefensiveMissionPlanner>("TutorialDefenderPlanner");
            chain.defAISetup = new CombinedCmdrSetup(defender, eSides.Blue, force, chain.zeroIncome);
            chain.naiTacAid = (TacAidArticle)RuntimeHelpers.GetUninitializedObject(typeof(TacAidArticle));
            chain.naiTacAid.tacAidParameters = Asset<Regiments.TacAids.SensorTacAidParameters>("TutorialNAI");
            chain.enyTAPlt = tutorialEnemy;
            chain.adaTF = enemyForce.mainBody;
            chain.enyGroup1 = chain.enyGroup2 = chain.enyGroup3 = new List<PlatoonParameters> { tutorialEnemy };
            return chain;
        }

        /// <summary>
        /// The tutorial's own HUD elements: the message panel with its text, hint and proceed
        /// button, the focus mask with its dimming and focus frame layers, and the supply points
        /// panel with its focus marker.
        /// </summary>
        static GameObject TutorialHUD()
        {
            var hud = EngineLoop.CreatePrefab("TutorialHUD", typeof(RectTransform));
            var panel = Child(hud, "TutorialMessagePanel").gameObject.AddComponent<TutorialMessagePanel>();
            var text = Child(panel.gameObject, "Text", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            Set(panel, "text", text);
            Set(panel, "textTr", text.rectTransform);
            Set(panel, "proceedButton", Child(panel.gameObject, "ProceedButton", typeof(Button)).GetComponent<Button>());
            var mask = Child(hud, "UIFocusMask").gameObject.AddComponent<UIFocusMask>();
            Set(mask, "maskTr", Child(mask.gameObject, "Mask"));
            // The advanced chain's supply step points at the supply points panel.
            Child(hud, nameof(SupplyPointsPanel), typeof(SupplyPointsPanel), typeof(UIFocusMarker)).GetComponent<UIFocusMarker>().markerType = eFocusMarkers.SupplyPoints;
            SceneFields.Fill(hud);
            return hud;
        }

        /// <summary>
        /// What the chains find in the map's markup scene, placed as a map maker would: each
        /// tutorial's point array, its points around the map's centre, and its script events,
        /// each with the from and to points of its spawn (enemy spawns east of the player's).
        /// The tutorials' map's scene builder calls it with a root in its markup scene.
        /// </summary>
        public static void MakeTutorialMarkup(GameObject parent)
        {
            TutorialPoints(parent, typeof(TutorialBasicMPA), new Vector3(0, 0, 0), new Vector3(150, 0, 0),
                new Vector3(150, 0, 150), new Vector3(150, 0, -120), new Vector3(300, 0, 0));
            TutorialPoints(parent, typeof(TutorialAdvancedMPA), new Vector3(0, 0, 0), new Vector3(150, 0, 0),
                new Vector3(150, 0, 150), new Vector3(150, 0, -150), new Vector3(0, 0, -150), new Vector3(400, 0, 0),
                new Vector3(500, 0, 150), new Vector3(500, 0, -150));
            TutorialPoints(parent, typeof(TutorialSessionMPA), new Vector3(-100, 0, 50), new Vector3(-100, 0, -50),
                new Vector3(-150, 0, 0), new Vector3(200, 0, 0), new Vector3(-300, 0, 0), new Vector3(900, 0, 200),
                new Vector3(900, 0, 0), new Vector3(900, 0, -200), new Vector3(-200, 0, 0), new Vector3(200, 0, 100),
                new Vector3(0, 0, 0));
            foreach (var type in new[] { typeof(TutorialBasicScriptEvents), typeof(TutorialAdvancedScriptEvents), typeof(TutorialSessionScriptEvents) })
            {
                var events = new GameObject(type.Name, type);
                events.transform.SetParent(parent.transform, false);
                int i = 0;
                foreach (var field in type.GetFields())
                {
                    bool list = field.FieldType.IsGenericType;
                    var eventType = list ? field.FieldType.GetGenericArguments()[0] : field.FieldType;
                    var items = Enumerable.Range(0, list ? 2 : 1).Select(n => ScriptEvent(events, field.Name + n, eventType, i++)).ToList();
                    if (!list) { field.SetValue(events.GetComponent(type), items[0]); continue; }
                    var value = (System.Collections.IList)System.Activator.CreateInstance(field.FieldType);
                    items.ForEach(e => value.Add(e));
                    field.SetValue(events.GetComponent(type), value);
                }
            }
        }

        /// <summary>
        /// A point array with its points, given in the order its fields are declared.
        /// </summary>
        static void TutorialPoints(GameObject parent, System.Type type, params Vector3[] positions)
        {
            var go = new GameObject(type.Name, type);
            go.transform.SetParent(parent.transform, false);
            var fields = type.GetFields().Where(f => f.FieldType == typeof(GPMapPoint)).ToList();
            for (int i = 0; i < fields.Count; i++)
                fields[i].SetValue(go.GetComponent(type), GPMapPoint.MakeMapPoint(positions[i], 20, Color.white, go.transform));
        }

        /// <summary>
        /// A script event started by its chain: an enemy's ("eny") from the red dummy commander, far
        /// east, else the player's; a spawn goes from its point to one 150 m west of it; an obstacle
        /// (the skirmish modes' own) is the enemy's, at its point.
        /// </summary>
        static Component ScriptEvent(GameObject parent, string name, System.Type type, int index)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            var scriptEvent = (SingleCmdrScriptEventBase)go.AddComponent(type);
            scriptEvent.manualActivation = true;
            bool enemy = name.StartsWith("eny");
            // An obstacle is the enemy's, in the player's way.
            bool red = enemy || scriptEvent is SpawnObstacleScriptEvent;
            scriptEvent.side = red ? eSides.Red : eSides.Blue;
            scriptEvent.commanderSlot = red ? eCommanderSlots.Dummy : eCommanderSlots.Slot1;
            if (scriptEvent is SpawnObstacleScriptEvent obstacle) obstacle.parameters = tutorialObstacle;
            if (scriptEvent is SpawnPlatoonScriptEvent) Set(scriptEvent, "platoonParameters", enemy ? tutorialEnemy : name.Contains("Mech") ? tutorialMech : tutorialTanks);
            var from = new Vector3(enemy ? 700 : 0, 0, 60 * (index % 6) - 150);
            foreach (var points in go.GetComponents<FromToPointArray>())
            {
                points.from = GPMapPoint.MakeMapPoint(from, 20, Color.white, go.transform);
                points.to = GPMapPoint.MakeMapPoint(from + new Vector3(-150, 0, 0), 20, Color.white, go.transform);
            }
            foreach (var points in go.GetComponents<SinglePointArray>())
                points.point = GPMapPoint.MakeMapPoint(from, 20, Color.white, go.transform);
            return scriptEvent;
        }

        /// <summary>The HUD objects the chains focus: a panel's type, or a command panel button's field.</summary>
        static readonly (string part, eFocusMarkers marker)[] FocusMarkers =
        {
            (nameof(CommandPanel), eFocusMarkers.CmdPanel), (nameof(PlatoonListPanel), eFocusMarkers.RegimentsPanel),
            (nameof(DeploymentPointsPanel), eFocusMarkers.IncomePanel), (nameof(TacAidPanel), eFocusMarkers.TacAidPanel),
            (nameof(MinimapCamTraverse), eFocusMarkers.MinimapPanel), (nameof(MissionTasksPanel), eFocusMarkers.MissionTasksPanel),
            (nameof(VictoryBarPanel), eFocusMarkers.VPsPanel), (nameof(TimerPanel), eFocusMarkers.TimerPanel),
            (nameof(SupplyPointsPanel), eFocusMarkers.SupplyPoints), (nameof(OpenTaskForcePanelButton), eFocusMarkers.BuyTFButton),
            ("stopCmdButton", eFocusMarkers.StopButton), ("fastMoveCmdButton", eFocusMarkers.FastMoveButton),
            ("reverseCmdButton", eFocusMarkers.ReverseButton), ("rotateCmdButton", eFocusMarkers.RotateButton),
            ("attackCmdButton", eFocusMarkers.AtkButton), ("artyCmdButton", eFocusMarkers.ArtyAtkButton),
            ("modeCmdButton", eFocusMarkers.ChangeModeButton), ("fireModCmdButton", eFocusMarkers.ChangeFireModeButton),
            ("retreatModCmdButton", eFocusMarkers.RetreatButton), ("unloadCmdButton", eFocusMarkers.UnloadButton),
            ("obstaclesCmdButton", eFocusMarkers.ObstaclesButton), ("Obstacles", eFocusMarkers.EngSitesPanel),
        };

        /// <summary>
        /// Puts a UIFocusMarker on each HUD object the chains focus, in the player's HUD prefabs.
        /// </summary>
        static void AddFocusMarkers(PlayerSetupParameters setup)
        {
            var parts = setup.hudStructures.SelectMany(h => h.elements.Select(e => e.element).Prepend(h.hudCanvas))
                .SelectMany(p => p.GetComponentsInChildren<Transform>(true)).ToList();
            foreach (var (part, marker) in FocusMarkers)
            {
                var found = parts.FirstOrDefault(t => t.name == part || t.GetComponents<Component>().Any(c => c.GetType().Name == part));
                if (found != null && found.GetComponent<UIFocusMarker>() == null)
                    found.gameObject.AddComponent<UIFocusMarker>().markerType = marker;
            }
        }
    }
}
