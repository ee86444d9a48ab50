using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Localization;
using meldefen.Player;
using meldefen.Regiments;
using meldefen.Regiments.GUI;
using meldefen.Regiments.GUI.PlayerGUI.Command;
using meldefen.Regiments.GUI.PlayerGUI.Regiment;
using meldefen.Regiments.MissionScript;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.Cameras;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.Settings;
using meldefen.Regiments.Menu.GUI;
using meldefen.Regiments.TacAids;
using meldefen.Regiments.GameModes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace meldefen.Tests
{
    public class TutorialTests : LaunchHarness
    {
        /// <summary>
        /// The main menu's button opens the Tutorials screen; the chain's option loads the map with
        /// its mode parameters and setup.
        /// </summary>
        void Load(int chain)
        {
            scene = MainMenuScene.Build(s => s.steamManager.DISABLE_STEAMSTUFF = true);
            // The pointer rests mid-screen, off the edges that scroll the camera.
            Input.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f));
            AwaitMainMenu(scene);

            scene.tutorialsButton.onClick.Invoke();
            EngineLoop.RunFrames(60);
            Assert.True(scene.menuGroups[eCanvasMarkers.Tutorials].gameObject.activeInHierarchy);
            var option = scene.tutorialOptions[chain];
            option.button.onClick.Invoke();
            AwaitPostSetup();
            NoErrors();
            Assert.Same(scene.tutorialMap, MapLoadingController.active.activeScene);
            Assert.Same(option.gmParams, GameController.active.gmParams);
            Assert.Same(option.gmSetup, GameController.active.gmSetup);
        }

        /// <summary>Frames run until the tutorial panel shows the message, as a user reads it.</summary>
        void Shows(string locID, int maxFrames = 500)
        {
            var text = LocalizationManager.GetString(locID);
            EngineLoop.RunUntil(() => errors.Count > 0 || TutorialMessagePanel.active.GetComponentInChildren<TextMeshProUGUI>()?.text == text, maxFrames);
            NoErrors();
            Assert.Equal(text, TutorialMessagePanel.active.GetComponentInChildren<TextMeshProUGUI>()?.text);
        }

        /// <summary>Frames run until the panel's hint shows the text.</summary>
        void HintShows(string locID, int maxFrames = 500)
        {
            var text = LocalizationManager.GetString(locID);
            TMP_Text Hint() => TutorialMessagePanel.active.GetComponentsInChildren<TextMeshProUGUI>().FirstOrDefault(t => t.name == "conditionHint");
            EngineLoop.RunUntil(() => errors.Count > 0 || Hint()?.text == text, maxFrames);
            NoErrors();
            Assert.Equal(text, Hint()?.text);
        }

        /// <summary>The panel's proceed button, clicked.</summary>
        void Proceed()
        {
            var button = TutorialMessagePanel.active.GetComponentInChildren<Button>();
            Assert.NotNull(button);
            button.onClick.Invoke();
        }

        /// <summary>
        /// The last message's proceed: the chain ends the session early, the map unloads and the
        /// main menu is back.
        /// </summary>
        void ProceedToMainMenu(int maxFrames = 1000)
        {
            eSessionEndType? ended = null;
            GameController.active.SessionFinished += t => ended = t;
            Proceed();
            Assert.True(EngineLoop.RunUntil(() => errors.Count > 0 || MapLoadingController.active.isUnloadingComplete, maxFrames));
            EngineLoop.RunFrames(60);
            NoErrors();
            Assert.Equal(eSessionEndType.EarlyExit, ended);
            Assert.True(scene.menuGroups[eCanvasMarkers.MainMenu].gameObject.activeInHierarchy);
            Assert.Equal(1f, scene.menuGroups[eCanvasMarkers.MainMenu].GetComponent<CanvasGroup>().alpha);
        }

        /// <summary>A key held for some frames, then released.</summary>
        static void Hold(KeyCode key, int frames)
        {
            Input.SetKey(key, true);
            EngineLoop.RunFrames(frames);
            Input.SetKey(key, false);
            EngineLoop.RunFrame();
        }

        /// <summary>A click of the mouse button at a point of the map, through the main camera.</summary>
        static void Click(Vector3 worldPos, int button = 0)
        {
            Input.SetMousePosition(CameraMarkerManager.GetCamera(eCameraMarkers.Main).WorldToScreenPoint(worldPos));
            EngineLoop.RunFrames(2);
            Input.SetMouseButton(button, true);
            EngineLoop.RunFrames(2);
            Input.SetMouseButton(button, false);
            // Past the wait for a double click.
            EngineLoop.RunFrames(20);
            Input.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f));
        }

        /// <summary>Platoons selected with a box dragged from below left of them to above right.</summary>
        static void Select(params PlatoonCore[] platoons)
        {
            var cam = CameraMarkerManager.GetCamera(eCameraMarkers.Main);
            var points = platoons.Select(p => cam.WorldToScreenPoint(p.position)).ToList();
            var margin = new Vector3(60, 60, 0);
            Input.SetMousePosition(new Vector3(points.Min(p => p.x), points.Min(p => p.y)) - margin);
            EngineLoop.RunFrames(2);
            Input.SetMouseButton(0, true);
            EngineLoop.RunFrames(2);
            Input.SetMousePosition(new Vector3(points.Max(p => p.x), points.Max(p => p.y)) + margin);
            EngineLoop.RunFrames(2);
            Input.SetMouseButton(0, false);
            EngineLoop.RunFrames(2);
            Input.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f));
        }

        /// <summary>The speed panel's faster button, clicked twice: the game runs at twice its speed.</summary>
        static void Faster()
        {
            var speed = UnityEngine.Object.FindObjectOfType<TimeScalePanel>();
            speed.more.onClick.Invoke();
            speed.more.onClick.Invoke();
            Assert.Equal(2f, TimeScaleController.active.customTimeScale);
        }

        /// <summary>
        /// The player's platoons, selected and sent with a right click to a point short of the
        /// enemy's first platoon, where their guns reach it.
        /// </summary>
        static void Attack()
        {
            var enemy = UnityEngine.Object.FindObjectsOfType<PlatoonCore>().First(p => p.side != GameQueries.activePlayer.side);
            Select(GameQueries.activePlayer.subordinatePlatoons.ToArray());
            Click(enemy.position + new Vector3(-60, 0, 0), 1);
        }

        /// <summary>
        /// The advanced tutorial: welcome, then the platoon types shown one after the other; the
        /// mechanized platoon moved in its special mode into the marked zone; the flank exercise,
        /// its platoons sent at the enemy group, ending when one side's platoons are destroyed; at
        /// twice the speed, the engineers each driven into one of the enemy's obstacles until both
        /// are breached; the recon platoon moved into the marked zone holding its fire (the command
        /// panel's button); the artillery step's enemy platoon attacked and destroyed; the supply
        /// step (the MLRS platoon's ammunition is full); the combined-arms assault: two platoons of
        /// the granted task force deployed from the platoon list destroy the enemy group in the
        /// marked area, then its counterattack; the last message, after which the chain ends the
        /// session and the main menu is back.
        /// </summary>
        [Fact]
        public void TheAdvancedTutorialRunsThroughItsSteps()
        {
            Load(1);
            Shows("LS_TutAdvanced_Welcome");
            Proceed();
            Shows("LS_TutAdvanced_Types_1");
            Proceed();
            Shows("LS_TutAdvanced_Types_2");
            Proceed();
            Shows("LS_TutAdvanced_Types_3");
            Proceed();
            Shows("LS_TutAdvanced_Types_4");
            Proceed();
            HintShows("LS_TutAdvanced_Types_Hint");
            // The mechanized platoon, selected by the chain, goes to its special mode through the
            // command panel's button and is moved into the marked zone.
            CommandPanel.active.modeCmdButton.button.onClick.Invoke();
            var mpa = UnityEngine.Object.FindObjectOfType<meldefen.Regiments.TacticsMissions.TutorialAdvancedMPA>();
            Click(mpa.waypointMech.worldPos, 1);
            Shows("LS_TutAdvanced_Types_5", 5000);
            Proceed();
            Shows("LS_TutAdvanced_Flank_1");
            Proceed();
            Shows("LS_TutAdvanced_Flank_2");
            Proceed();
            HintShows("LS_TutAdvanced_Flank_Hint");
            // The flank platoons, arrived, are sent at the enemy group and destroy it: the success
            // path leads on to the engineers.
            EngineLoop.RunFrames(1500);
            Attack();
            Shows("LS_TutAdvanced_Flank_Success", 6000);
            var before = GameQueries.activePlayer.subordinatePlatoons.ToList();
            Proceed();
            // The engineers' exercise: the enemy's obstacles placed, each breached by one of the
            // engineer platoons driven into it, at twice the speed.
            Shows("LS_TutAdvanced_Eng_1");
            var obstacles = UnityEngine.Object.FindObjectsOfType<MobilityObstacleArray>();
            Assert.Equal(2, obstacles.Length);
            Proceed();
            Shows("LS_TutAdvanced_Eng_2");
            Proceed();
            Shows("LS_TutAdvanced_Eng_3");
            Proceed();
            HintShows("LS_TutAdvanced_Eng_Hint");
            Faster();
            // An order whose click picked nothing is given again, as a user would.
            var pairs = GameQueries.activePlayer.subordinatePlatoons.Except(before).ToList().Zip(obstacles).ToList();
            Assert.Equal(2, pairs.Count);
            for (int i = 0; i < 4 && !obstacles.All(o => o.isBreached); i++)
            {
                foreach (var (engineers, obstacle) in pairs.Where(p => p.First && !p.Second.isBreached))
                {
                    Click(engineers.position);
                    Click(obstacle.GetPosition(), 1);
                }
                EngineLoop.RunUntil(() => errors.Count > 0 || obstacles.All(o => o.isBreached), 1500);
            }
            Assert.True(obstacles.All(o => o.isBreached));
            NoErrors();
            Shows("LS_TutAdvanced_Recon_1", 1000);
            Proceed();
            // The recon platoon, selected by the chain, holds its fire through the command panel's
            // button and is moved into the marked zone.
            Shows("LS_TutAdvanced_Recon_2");
            Proceed();
            HintShows("LS_TutAdvanced_Recon_Hint");
            CommandPanel.active.fireModCmdButton.button.onClick.Invoke();
            Click(mpa.waypointRecon.worldPos, 1);
            Shows("LS_TutAdvanced_Arty_1", 3000);
            Proceed();
            Shows("LS_TutAdvanced_Arty_2");
            Proceed();
            HintShows("LS_TutAdvanced_Arty_Hint");
            // The enemy platoon, attacked by the player's platoons, is destroyed.
            Attack();
            Shows("LS_TutAdvanced_Arty_Win", 6000);
            Proceed();
            Shows("LS_TutAdvanced_Supply_1");
            Proceed();
            // The supply exercise: the MLRS platoon's ammunition is full, so its hint passes.
            Shows("LS_TutAdvanced_Supply_2");
            Proceed();
            Shows("LS_TutAdvanced_Supply_3");
            Proceed();
            HintShows("LS_TutAdvanced_Supply_3_Hint");
            Shows("LS_TutAdvanced_Supply_4");
            Proceed();
            // The combined-arms assault: the granted task force's platoons, picked in the platoon
            // list and placed in the start zone.
            Shows("LS_TutAdvanced_CA_1");
            Proceed();
            Shows("LS_TutAdvanced_CA_2");
            Proceed();
            Shows("LS_TutAdvanced_CA_3");
            Proceed();
            HintShows("LS_TutAdvanced_CA_Hint");
            foreach (var stack in GameQueries.activePlayer.taskForces.Last().pltStacks.Take(2).ToList())
            {
                UnityEngine.Object.FindObjectsOfType<PlatoonItem>().First(i => i.pai == stack).button.onClick.Invoke();
                Click(mpa.plrSpawnPoint.worldPos);
                Assert.True(stack.isPltActive);
            }
            // The enemy group's platoons, then its counterattack's as it arrives, are attacked (the
            // first enemy on the field, every 500 frames while one is left) until the last message.
            EngineLoop.RunFrames(300);
            var success = LocalizationManager.GetString("LS_TutAdvanced_CA_Success");
            bool Done() => errors.Count > 0 || TutorialMessagePanel.active.GetComponentInChildren<TextMeshProUGUI>()?.text == success;
            for (int i = 0; i < 16 && !Done(); i++)
            {
                if (UnityEngine.Object.FindObjectsOfType<PlatoonCore>().Any(p => p.side != GameQueries.activePlayer.side)) Attack();
                EngineLoop.RunUntil(Done, 500);
            }
            // The last message, then the chain ends the session and the main menu is back.
            Shows("LS_TutAdvanced_CA_Success", 1);
            ProceedToMainMenu();
        }

        /// <summary>
        /// The session tutorial: welcome, then deployment: the chain waits on the hint to deploy
        /// while nothing is deployed; the third platoon picked in the platoon list and placed in
        /// the marked zone; two garrisons and a mortar built through their buttons at the marked
        /// points; deployment confirmed; the deployment points; the task force shop opened by its
        /// button and a task force bought; the sensor tac aid called on the enemy, which spots it;
        /// at twice the speed the two waves (the garrisons' guns take them on) to the air defence
        /// steps and the last wave, whose attacker the player's platoons, sent at it with a right
        /// click, destroy (the garrisons hold the zone without firing); the success message's
        /// proceed ends the session and the main menu is back.
        /// </summary>
        [Fact]
        public void TheSessionTutorialRunsThroughItsSteps()
        {
            Load(2);
            Shows("LS_TutSession_Welcome");
            Proceed();
            Shows("LS_TutSession_Deploy_1");
            Proceed();
            Shows("LS_TutSession_Deploy_2");
            Proceed();
            HintShows("LS_TutSession_Deploy_2_Hint");
            // Nothing is deployed: the chain waits on this step.
            EngineLoop.RunFrames(300);
            HintShows("LS_TutSession_Deploy_2_Hint", 1);
            // The third platoon of the list, picked and placed in the marked zone.
            var stack = GameQueries.activePlayer.taskForces[0].pltStacks[2];
            UnityEngine.Object.FindObjectsOfType<PlatoonItem>().Single(i => i.pai == stack).button.onClick.Invoke();
            Click(UnityEngine.Object.FindObjectOfType<TutorialSessionMPA>().waypoint1.worldPos);
            Assert.True(stack.isPltActive);
            Shows("LS_TutSession_Deploy_3", 3000);
            Proceed();
            Shows("LS_TutSession_Deploy_4");
            Proceed();
            HintShows("LS_TutSession_Deploy_4_Hint");
            // Two garrisons and a mortar, each built through its button: a click sets the site, a
            // second its facing.
            var mpa = UnityEngine.Object.FindObjectOfType<TutorialSessionMPA>();
            var panel = CommandPanel.active;
            foreach (var (button, point) in new[] { (panel.builtPltSite_Garrison_CmdButton, mpa.deployPoint1),
                         (panel.builtPltSite_Garrison_CmdButton, mpa.deployPoint2), (panel.builtPltSite_Mortar_CmdButton, mpa.deployPoint3) })
            {
                button.button.onClick.Invoke();
                EngineLoop.RunFrames(2);
                Click(point.worldPos);
                Click(mpa.deployFace.worldPos);
            }
            Shows("LS_TutSession_Deploy_5");
            Proceed();
            HintShows("LS_TutSession_Deploy_5_Hint");
            DeploymentModeLabel.active.GetComponentInChildren<Button>().onClick.Invoke();
            YesNoWindowController.active.yesButton.onClick.Invoke();
            Shows("LS_TutSession_DP_1");
            Proceed();
            Shows("LS_TutSession_DP_2");
            Proceed();
            Shows("LS_TutSession_DP_3");
            Proceed();
            Shows("LS_TutSession_TF_1", 1000);
            Proceed();
            Shows("LS_TutSession_TF_2");
            Proceed();
            HintShows("LS_TutSession_TF_2_Hint");
            UnityEngine.Object.FindObjectOfType<OpenTaskForcePanelButton>().button.onClick.Invoke();
            Shows("LS_TutSession_TF_3");
            Proceed();
            HintShows("LS_TutSession_TF_3_Hint");
            var shop = TaskForceShopPanel.active;
            shop.listTransform.GetComponentInChildren<TaskForceShopItemButton>().button.onClick.Invoke();
            EngineLoop.RunFrame();
            shop.buyButton.onClick.Invoke();
            Shows("LS_TutSession_TA_1");
            Proceed();
            Shows("LS_TutSession_TA_2");
            Proceed();
            HintShows("LS_TutSession_TA_Hint");
            // The sensor tac aid, called on the enemy at the marked point, spots it.
            var sensor = UnityEngine.Object.FindObjectsOfType<TacAidItem>().Single(i => i.hasTAI && i.taAI.tacAidParameters is SensorTacAidParameters);
            Assert.True(EngineLoop.RunUntil(() => sensor.button.interactable, 500));
            sensor.button.onClick.Invoke();
            Click(mpa.waypointTA.worldPos);
            Shows("LS_TutSession_Session_1", 1000);
            Proceed();
            Shows("LS_TutSession_Session_2");
            Proceed();
            Shows("LS_TutSession_Session_3");
            Proceed();
            Shows("LS_TutSession_Session_4");
            Proceed();
            HintShows("LS_TutSession_Session_Hint");
            // At twice the speed, the waves run on: the garrisons' guns take on the attackers.
            Faster();
            Shows("LS_TutSession_ADA_1", 6000);
            Proceed();
            Shows("LS_TutSession_ADA_2");
            Proceed();
            Shows("LS_TutSession_ADA_3");
            Proceed();
            // The last wave and the enemy's air strike: the chain waits for the wave to be
            // destroyed (or the points). The garrisons hold the zone without firing; the player's
            // own platoons, selected, are sent with a right click at the attacker, once it is
            // spotted on its way to the zone, and destroy it.
            HintShows("LS_TutSession_Session_Hint");
            var player = GameQueries.activePlayer;
            PlatoonCore Attacker() => GameQueries.allPlatoons.Where(p => p.side != player.side && p.IsSpotted())
                .OrderBy(p => Vector3.Distance(p.position, mpa.waypointDefend.worldPos)).FirstOrDefault();
            Assert.True(EngineLoop.RunUntil(() => errors.Count > 0 || Attacker() != null, 3000));
            NoErrors();
            var attacker = Attacker();
            Select(player.subordinatePlatoons.ToArray());
            PointAt(attacker.position);
            Assert.Same(attacker, CursorData.active.enemyPlatoon);
            Input.SetMouseButton(1, true);
            EngineLoop.RunFrame();
            Input.SetMouseButton(1, false);
            Shows("LS_TutSession_Session_Success", 6000);
            // The success message's proceed ends the session: the main menu is back.
            ProceedToMainMenu(2000);
        }

        /// <summary>
        /// The basic tutorial: welcome, the camera steps (move, rotate, zoom) through the camera's
        /// own keys and wheel, a step's wait left unmet keeping the chain on it; at twice the speed
        /// (the speed panel), the first platoon selected and moved into the marked zone, rotated and
        /// reversed through the command panel's buttons; the second platoon, both selected,
        /// unselected and moved together; the ambush and the retreat: the platoon the chain selected
        /// retreats by the button, the other added to the selection with Shift and retreated too;
        /// the reinforcements deployed from the platoon list into the start zone; the ambush
        /// destroyed by the tank platoon, clicked and sent at it; the success message, and the
        /// last step ends the session back to the main menu.
        /// </summary>
        [Fact]
        public void TheBasicTutorialRunsThroughItsSteps()
        {
            Load(0);
            Shows("LS_TutBasic_Welcome");
            Proceed();
            Shows("LS_TutBasic_CamMoveBasic");
            // The camera stays put: the chain waits on this step.
            EngineLoop.RunFrames(400);
            Shows("LS_TutBasic_CamMoveBasic", 1);
            var controls = SettingsManager.active.controlsSettings;
            Hold(controls.Hotkey_CamForward, 10);
            Shows("LS_TutBasic_CamRotate");
            Hold(controls.Hotkey_CamRotLeft, 200);
            Shows("LS_TutBasic_CamZoom");
            Input.SetAxis("Mouse ScrollWheel", 1);
            EngineLoop.RunFrames(200);
            Input.SetAxis("Mouse ScrollWheel", 0);
            Shows("LS_TutBasic_Plt1Spawn");
            Proceed();
            Shows("LS_TutBasic_SelectSingle");
            Faster();
            var plt1 = GameQueries.activePlayer.subordinatePlatoons.Single();
            Select(plt1);
            Shows("LS_TutBasic_StatusPanel");
            Proceed();
            Shows("LS_TutBasic_MoveSingle");
            var mpa = UnityEngine.Object.FindObjectOfType<TutorialBasicMPA>();
            Click(mpa.waypoint1.worldPos, 1);
            Shows("LS_TutBasic_CommandPanel", 5000);
            Proceed();
            Shows("LS_TutBasic_MoveFast");
            Proceed();
            Shows("LS_TutBasic_Rotate");
            // The command panel's buttons give the left click its order: rotate towards the next
            // waypoint, then reverse into the marked zone.
            var commands = CommandPanel.active;
            commands.rotateCmdButton.button.onClick.Invoke();
            Click(mpa.waypoint2.worldPos);
            Shows("LS_TutBasic_Reverse", 3000);
            commands.reverseCmdButton.button.onClick.Invoke();
            Click(mpa.waypoint3.worldPos);
            Shows("LS_TutBasic_Plt2Spawn", 5000);
            Proceed();
            // Both platoons selected, the second with Shift held; then a click on empty ground.
            Shows("LS_TutBasic_SelectGroup");
            var plt2 = GameQueries.activePlayer.subordinatePlatoons.Single(p => p != plt1);
            EngineLoop.RunFrames(100); // the camera settles on the new platoon
            Select(plt1, plt2);
            Shows("LS_TutBasic_Unselect");
            Click(mpa.waypoint2.worldPos + new Vector3(0, 0, 100));
            Shows("LS_TutBasic_MoveFacing");
            Select(plt1, plt2);
            Click(mpa.waypoint4.worldPos, 1);
            Shows("LS_TutBasic_Ambush", 5000);
            Proceed();
            Shows("LS_TutBasic_Retreat");
            // The platoon the chain selected retreats by the button.
            var selected = GameQueries.activePlayer.selection.list.Single();
            CommandPanel.active.retreatModCmdButton.button.onClick.Invoke();
            EngineLoop.RunFrames(5);
            Assert.True(selected.isRetreating);
            // The other platoon, added to the selection with Shift held, retreats too; both
            // drive back into the start zone.
            var other = plt1 == selected ? plt2 : plt1;
            EngineLoop.RunFrames(100); // the camera settles
            Input.SetKey(KeyCode.LeftShift, true);
            Click(other.position);
            Input.SetKey(KeyCode.LeftShift, false);
            Assert.True(other.isSelected);
            CommandPanel.active.retreatModCmdButton.button.onClick.Invoke();
            Shows("LS_TutBasic_Retreat_1", 5000);
            Proceed();
            Shows("LS_TutBasic_Deploy_1");
            Proceed();
            Shows("LS_TutBasic_Deploy_2");
            // The reinforcements' tank platoon, picked in the platoon list and placed in the start zone.
            var stack = GameQueries.activePlayer.taskForces.SelectMany(tf => tf.pltStacks)
                .First(s => !s.isPltActive && s.pltParameters.displayType == eDisplayType.Armored);
            UnityEngine.Object.FindObjectsOfType<PlatoonItem>().First(i => i.pai == stack).button.onClick.Invoke();
            Click(mpa.plrSpawnPoint.worldPos);
            Assert.True(stack.isPltActive);
            Shows("LS_TutBasic_Reinforcements_1", 3000);
            Proceed();
            Shows("LS_TutBasic_Reinforcements_2");
            Proceed();
            HintShows("LS_TutBasic_Reinforcements_Hint");
            // The retreated platoons leave the field; the tank platoon, clicked, is sent between
            // the two ambush platoons, where its guns reach both, and destroys them.
            Assert.True(EngineLoop.RunUntil(() => GameQueries.activePlayer.subordinatePlatoons.Count == 1, 3000));
            var tank = GameQueries.activePlayer.subordinatePlatoons.Single();
            Click(tank.position);
            Assert.True(tank.isSelected);
            var ambush = UnityEngine.Object.FindObjectsOfType<PlatoonCore>().Where(p => p.side != tank.side).ToList();
            Assert.Equal(2, ambush.Count);
            Click(new Vector3(ambush.Average(p => p.position.x) - 50, 0, ambush.Average(p => p.position.z)), 1);
            Shows("LS_TutBasic_End_Success", 3000);
            Assert.All(ambush, p => Assert.True(p == null));
            // Proceed: the message fades and the session ends back to the main menu.
            ProceedToMainMenu();
        }

        /// <summary>
        /// A script's last branch may have no next step: it is added, and taking it ends its step.
        /// </summary>
        [Fact]
        public void ABranchWithNoNextStepEndsItsStep()
        {
            GameRestart.Run();
            new GameObject("Updates").AddComponent<MBUpdateManager>();
            var step = new BranchStep("Last");
            step.AddBranch(new List<ICondition> { new MBCondition(() => true) });
            step.Activate();
            EngineLoop.RunFrames(3);
            Assert.True(step.isComplete);
        }
    }
}
