using System.Collections.Generic;
using meldefen.Regiments;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.UserActions;
using UnityEngine;

namespace meldefen.Player
{
    /// <summary>
    /// The player's commander setup: the user actions put under the player commander
    /// (playerControls) and the HUD structures instantiated beside them, each panel with the inner
    /// objects it looks up. One method per list, so more controls and panels join there.
    /// </summary>
    public partial class MainMenuScene
    {
        public PlayerSetupParameters playerSetup;

        PlayerSetupParameters PlayerSetup()
        {
            var setup = Asset<PlayerSetupParameters>("PlayerSetup");
            setup.playerControls = EngineLoop.CreatePrefab("PlayerControls");
            PlayerControls(setup.playerControls);
            setup.playerSpawnersControls = EngineLoop.CreatePrefab("PlayerSpawnersControls");
            var hud = Asset<HUDStructure>("HUD");
            hud.hudCanvas = EngineLoop.CreatePrefab("HUDCanvas", typeof(RectTransform), typeof(Canvas));
            foreach (var element in HudElements())
                hud.elements.Add(new HUDStructure.HUDElement { element = element });
            setup.hudStructures.Add(hud);
            MakePlayerControls(setup);
            MakeCommandHUD(setup);
            return setup;
        }

        /// <summary>The user actions under the player commander, one child each.</summary>
        void PlayerControls(GameObject controls)
        {
            Child(controls, "ToggleGUI", typeof(ToggleGUIUserAction));
            Child(controls, "ToMenu", typeof(ToMenuUserAction));
            Child(controls, "Pause", typeof(PauseUserAction));
            Child(controls, "ToggleCursor", typeof(ToggleCursorUserAction));
            Child(controls, "Selection", typeof(SelectionUserAction));
            SceneFields.Fill(controls);
        }

        /// <summary>The HUD's panels, each a prefab with the objects it looks up.</summary>
        List<GameObject> HudElements()
        {
            var announcer = RootPrefab<AnnouncerPanel>("AnnouncerPanel");
            var announcerPanel = announcer.GetComponent<AnnouncerPanel>();
            announcerPanel.contentTransform = Child(announcer, "Content");
            announcerPanel.messagPrefab = RootPrefab<AnnouncerMessage>("AnnouncerMessage");

            var victoryBar = RootPrefab<VictoryBarPanel>("VictoryBarPanel");
            foreach (var bar in victoryBar.GetComponentsInChildren<VictoryBar>(true))
                bar.barTr = (RectTransform)bar.transform;
            foreach (var bullets in victoryBar.GetComponentsInChildren<VictoryBarBulletPoints>(true))
            {
                bullets.folder = bullets.transform;
                bullets.bulletPointPrefab = RootPrefab<BulletPointController>("BulletPoint");
            }

            var tasks = RootPrefab<MissionTasksPanel>("MissionTasksPanel");
            var tasksPanel = tasks.GetComponent<MissionTasksPanel>();
            tasksPanel.layoutTransform = Child(tasks, "Layout");
            tasksPanel.vpGoalsGO = Child(tasks, "VPGoals").gameObject;
            tasksPanel.taskPrefab = RootPrefab<MissionTask>("MissionTask");
            var deployment = RootPrefab<DeploymentModeLabel>("DeploymentModeLabel");
            var sessionMenu = RootPrefab<SessionMenu>("SessionMenu");
            return new List<GameObject> { announcer, victoryBar, tasks, deployment, sessionMenu };
        }
    }
}
