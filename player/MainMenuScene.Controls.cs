/*
 * Builds the player's controls and command HUD in code. MakePlayerControls adds the missing user
 * actions, one build action per site type and the spawner tools to the setup's control prefabs.
 * MakeCommandHUD adds a HUD structure whose elements are prefabs for the command panel, platoon
 * list, task force shop, deployment points, tac aids and minimap. MakeEngineering gives each
 * skirmish force a build list and adds the site manager. Every HUD prefab passes through Parts,
 * which alternates SceneFields.Fill with creating a child for each empty part field, three times
 * over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using meldefen.Fadeables;
using meldefen.Regiments;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GUI;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.GUI.PlayerGUI.Command;
using meldefen.Regiments.GUI.PlayerGUI.Minimap;
using meldefen.Regiments.GUI.PlayerGUI.Regiment;
using meldefen.Regiments.GUI.Tooltips;
using meldefen.Regiments.UserActions;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Player
{
    /// <summary>
    /// The player's controls and the HUD they act through: the user actions that
    /// PlayerSetupParameters puts under the player commander (one object each), the command HUD's
    /// panels, and what the engineering controls read.
    /// </summary>
    public partial class MainMenuScene
    {
        /// <summary>The user actions the code offers the player, in the player's controls.</summary>
        public static readonly Type[] PlayerUserActions =
        {
            typeof(SelectionUserAction), typeof(MoveUserAction), typeof(FastMoveUserAction), typeof(ReverseMoveUserAction),
            typeof(AttackMoveUserAction), typeof(AttackUserAction), typeof(ArtilleryAttackUserAction), typeof(RotateUserAction),
            typeof(RetreatUserAction), typeof(UnloadUserAction), typeof(ChangeModeUserAction), typeof(ChangeFireModeUserAction),
            typeof(CancelAllActionsUserAction), typeof(ControlGroupUserAction), typeof(BuyPlatoonUserAction), typeof(DeployUserAction),
            typeof(BuyTacAidUserAction), typeof(BuildObstacleUserAction), typeof(OpenTaskForcePanelUserAction), typeof(PauseUserAction),
            typeof(SurrenderUserAction), typeof(ToMenuUserAction), typeof(ToggleGUIUserAction), typeof(ToggleCursorUserAction),
        };

        /// <summary>
        /// Fills the player's controls with every user action they don't hold yet, the order markers
        /// the actions place, one BuildPltSiteUserAction per site type the command panel builds, and
        /// the spawner tools.
        /// </summary>
        static void MakePlayerControls(PlayerSetupParameters setup)
        {
            // An existing controls prefab is reused and extended. A new empty one is made only
            // when the setup has none.
            var controls = setup.playerControls ? setup.playerControls : EngineLoop.CreatePrefab("PlayerControls");
            // One confirm marker prefab and one decline marker prefab are shared by every action
            // added below.
            var confirm = EngineLoop.CreatePrefab("OrderConfirmMarker");
            var decline = EngineLoop.CreatePrefab("OrderDeclineMarker");
            // The types of every component under the prefab, inactive ones included.
            var held = controls.GetComponentsInChildren<Component>(true).Select(c => c.GetType()).ToList();
            // Only the PlayerUserActions types that appear nowhere under the prefab are added,
            // each as a child object of its own named after its type. Except also drops duplicate
            // types, so each missing action is added once.
            foreach (var type in PlayerUserActions.Except(held))
            {
                var action = Child(controls, type.Name, type).GetComponent(type);
                // Both marker fields are assigned by name through Set.
                Set(action, "confirmObjPrefab", confirm);
                Set(action, "declineObjPrefab", decline);
            }
            // Makes one child per site type, named Build plus the value (for example
            // BuildGarrison). VisHelper_DeleteIcon gets none. Unlike the actions above, these are
            // not checked against what the prefab already holds.
            foreach (var type in Enum.GetValues(typeof(BuildPltSiteUserAction.eBuiltPltType)).Cast<BuildPltSiteUserAction.eBuiltPltType>()
                         .Where(t => t != BuildPltSiteUserAction.eBuiltPltType.VisHelper_DeleteIcon))
                Child(controls, "Build" + type, typeof(BuildPltSiteUserAction)).GetComponent<BuildPltSiteUserAction>().type = type;
            // Filled after all the children are added, so the new actions are covered.
            SceneFields.Fill(controls);
            setup.playerControls = controls;

            var spawners = setup.playerSpawnersControls ? setup.playerSpawnersControls : EngineLoop.CreatePrefab("PlayerSpawnersControls");
            // Each spawner tool's display name is its type name, such as SpawnUnitUserAction. The
            // cast needs all four types to derive from SpawnUserAction.
            foreach (var type in new[] { typeof(SpawnUnitUserAction), typeof(SpawnTacAidUserAction), typeof(SpawnPrefabUserAction), typeof(SpawnDeadUnitUserAction) })
                ((SpawnUserAction)Child(spawners, type.Name, type).GetComponent(type)).displayName = type.Name;
            SceneFields.Fill(spawners);
            setup.playerSpawnersControls = spawners;
        }

        /// <summary>The command panel's buttons: field, controller and hotkey.</summary>
        static readonly (string field, Type controller, CommandButtonController.eCmdButton hotkey)[] CommandButtons =
        {
            ("stopCmdButton", typeof(CommandButtonController), CommandButtonController.eCmdButton.Stop),
            ("fastMoveCmdButton", typeof(FastMoveButtonController), CommandButtonController.eCmdButton.FastMove),
            ("reverseCmdButton", typeof(ReverseButtonController), CommandButtonController.eCmdButton.Reverse),
            ("rotateCmdButton", typeof(RotateButtonController), CommandButtonController.eCmdButton.Rotate),
            ("attackCmdButton", typeof(AttackButtonController), CommandButtonController.eCmdButton.Attack),
            ("artyCmdButton", typeof(ArtyStrikeButtonController), CommandButtonController.eCmdButton.ArtyAttack),
            ("modeCmdButton", typeof(ChangeModeButtonController), CommandButtonController.eCmdButton.SwitchMode),
            ("fireModCmdButton", typeof(ChangeFireModeButtonController), CommandButtonController.eCmdButton.FireMode),
            ("retreatModCmdButton", typeof(RetreatButtonController), CommandButtonController.eCmdButton.Retreat),
            ("unloadCmdButton", typeof(UnloadButtonController), CommandButtonController.eCmdButton.Unload),
            ("deploy_modeCmdButton", typeof(ChangeModeButtonController), CommandButtonController.eCmdButton.SwitchMode),
            ("deploy_rotateCmdButton", typeof(RotateButtonController), CommandButtonController.eCmdButton.Rotate),
            ("deploy_fireModCmdButton", typeof(ChangeFireModeButtonController), CommandButtonController.eCmdButton.FireMode),
            ("deploy_retreatModCmdButton", typeof(RetreatButtonController), CommandButtonController.eCmdButton.Retreat),
            ("deploy_unloadCmdButton", typeof(UnloadButtonController), CommandButtonController.eCmdButton.Unload),
            ("obstaclesCmdButton", typeof(ObstaclesButtonController), CommandButtonController.eCmdButton.None),
            ("builtPltSite_RecPost_CmdButton", typeof(BuildPltSiteButtonController), CommandButtonController.eCmdButton.None),
            ("builtPltSite_Garrison_CmdButton", typeof(BuildPltSiteButtonController), CommandButtonController.eCmdButton.None),
            ("builtPltSite_AT_CmdButton", typeof(BuildPltSiteButtonController), CommandButtonController.eCmdButton.None),
            ("builtPltSite_AA_CmdButton", typeof(BuildPltSiteButtonController), CommandButtonController.eCmdButton.None),
            ("builtPltSite_Mortar_CmdButton", typeof(BuildPltSiteButtonController), CommandButtonController.eCmdButton.None),
            ("revertBuildButton", typeof(RevertEngineeringButtonController), CommandButtonController.eCmdButton.None),
        };

        /// <summary>
        /// Adds the command HUD to the player's HUD structures: the command panel with its buttons,
        /// the platoon list, the task force shop, the deployment points, the tac aid items, the
        /// minimap and the game log.
        /// </summary>
        static void MakeCommandHUD(PlayerSetupParameters setup)
        {
            // The structure is appended to the player's HUD structures, and the list is created if
            // absent. A second call appends a second CommandHUD structure.
            var hud = Asset<HUDStructure>("CommandHUD");
            hud.structureName = "CommandHUD";
            // The player's HUD fade group, which the session shows once loaded, is the session HUD's.
            hud.hudCanvas = EngineLoop.CreatePrefab("CommandHUD", typeof(RectTransform), typeof(Canvas));
            // The element order here becomes the order of hud.elements, with each prefab wrapped
            // in its own HUDElement.
            hud.elements = new[] { CommandPanelPrefab(), PlatoonListPrefab(), TaskForceShopPrefab(),
                    HUDPrefab<DeploymentPointsPanel>("DeploymentPointsPanel"),
                    TacAidPanelPrefab(), HUDPrefab<MinimapCamTraverse>("Minimap") }
                .Select(e => new HUDStructure.HUDElement { element = e }).ToList();
            // The debug list is empty rather than null.
            hud.debugElements = new List<HUDStructure.HUDElement>();
            (setup.hudStructures ??= new List<HUDStructure>()).Add(hud);
        }

        static GameObject CommandPanelPrefab()
        {
            var prefab = EngineLoop.CreatePrefab("CommandPanel", typeof(RectTransform), typeof(CommandPanel), typeof(CommandPanelSwitcher));
            var panel = prefab.GetComponent<CommandPanel>();
            var switcher = prefab.GetComponent<CommandPanelSwitcher>();
            // The three panels are children of the prefab, and every button below goes into one of
            // them.
            switcher.commandsPanel = Child(prefab, "Commands").gameObject;
            switcher.deployCommandsPanel = Child(prefab, "DeployCommands").gameObject;
            switcher.obstaclesPanel = Child(prefab, "Obstacles").gameObject;
            // The builtPltSite rows of CommandButtons dequeue these in their order: RecPost takes
            // ListeningPost, Garrison takes Garrison, AT takes AntiTank, AA takes AntiAir and
            // Mortar takes Mortar. A sixth site button would find the queue empty and throw.
            var siteTypes = new Queue<BuildPltSiteUserAction.eBuiltPltType>(new[] { BuildPltSiteUserAction.eBuiltPltType.ListeningPost,
                BuildPltSiteUserAction.eBuiltPltType.Garrison, BuildPltSiteUserAction.eBuiltPltType.AntiTank,
                BuildPltSiteUserAction.eBuiltPltType.AntiAir, BuildPltSiteUserAction.eBuiltPltType.Mortar });
            foreach (var (field, controller, hotkey) in CommandButtons)
            {
                // Names starting deploy_ go to the deploy panel. Site buttons, and names starting
                // obstacles or revert, go to the obstacles panel, and the rest go to the commands
                // panel. For example, deploy_rotateCmdButton goes to deploy, revertBuildButton
                // goes to obstacles and stopCmdButton goes to commands.
                var parent = field.StartsWith("deploy_") ? switcher.deployCommandsPanel
                    : controller == typeof(BuildPltSiteButtonController) || field.StartsWith("obstacles") || field.StartsWith("revert")
                        ? switcher.obstaclesPanel : switcher.commandsPanel;
                // The child gets the controller and a Button, and the controller's button field is
                // pointed at that Button. The deploy_ rows reuse the hotkeys of their command
                // counterparts.
                var button = (CommandButtonController)Child(parent, field, controller, typeof(Button)).GetComponent(controller);
                button.button = button.GetComponent<Button>();
                button.hotkeyType = hotkey;
                if (button is BuildPltSiteButtonController site)
                {
                    site.type = siteTypes.Dequeue();
                    site.gameObject.AddComponent<PlatoonTooltipCaller>();
                }
                // Each row's field name must name a public instance field of CommandPanel, since
                // GetField without binding flags finds no other kind. A name with no such field
                // gives null, and this line throws.
                typeof(CommandPanel).GetField(field).SetValue(panel, button);
            }
            // Parts then gives the panel and its buttons their remaining part objects.
            return Parts(prefab);
        }

        static GameObject PlatoonListPrefab()
        {
            var prefab = HUDPrefab<PlatoonListPanel>("PlatoonListPanel");
            var item = EngineLoop.CreatePrefab("PlatoonItem", typeof(RectTransform), typeof(Button), typeof(PlatoonItem),
                typeof(PlatoonItemSelectionHandler));
            // The item's button and the selection handler's item point at the item's own
            // components.
            item.GetComponent<PlatoonItem>().button = item.GetComponent<Button>();
            item.GetComponent<PlatoonItemSelectionHandler>().item = item.GetComponent<PlatoonItem>();
            prefab.GetComponent<PlatoonListPanel>().platoonItemPrefab = Parts(item);
            return prefab;
        }

        /// <summary>The task force shop in its own fade group, with its item prefab and the item's platoon and tac aid item prefabs.</summary>
        static GameObject TaskForceShopPrefab()
        {
            // The shop is its own fade group, marked as TaskForceShop.
            var prefab = EngineLoop.CreatePrefab("TaskForceShop", typeof(RectTransform), typeof(CanvasGroup), typeof(FadeGroup), typeof(FadeGroupMarker));
            prefab.GetComponent<FadeGroupMarker>().markerType = eCanvasMarkers.TaskForceShop;
            var shop = Child(prefab, "TaskForceShopPanel", typeof(TaskForceShopPanel)).GetComponent<TaskForceShopPanel>();
            // Parts runs on the item before the next lines read its platoonsList and tacAidsList.
            shop.itemPrefab = Parts(EngineLoop.CreatePrefab("TaskForceShopItem", typeof(RectTransform), typeof(TaskForceShopItemButton), typeof(TaskForceItem)));
            var tfItem = shop.itemPrefab.GetComponent<TaskForceItem>();
            tfItem.platoonsList.platoonItemPrefab = HUDPrefab<RegInfoPlatoonItem>("RegInfoPlatoonItem");
            tfItem.tacAidsList.tacAidItemPrefab = HUDPrefab<RegInfoTacAidItem>("RegInfoTacAidItem");
            return Parts(prefab);
        }

        static GameObject TacAidPanelPrefab()
        {
            var prefab = HUDPrefab<TacAidPanel>("TacAidPanel");
            var item = EngineLoop.CreatePrefab("TacAidItem", typeof(RectTransform), typeof(Button), typeof(TacAidItem));
            item.GetComponent<TacAidItem>().button = item.GetComponent<Button>();
            prefab.GetComponent<TacAidPanel>().tacAidItemPrefab = Parts(item);
            return prefab;
        }

        /// <summary>
        /// A UI object holding one T component, passed through Parts.
        /// </summary>
        static GameObject HUDPrefab<T>(string name) where T : Component =>
            Parts(EngineLoop.CreatePrefab(name, typeof(RectTransform), typeof(T)));

        /// <summary>
        /// What the engineering controls read: the site manager on the GameManager prefab and each
        /// skirmish force's build list (its prices at the code's defaults, each site garrisoned by
        /// the force's first platoon).
        /// </summary>
        void MakeEngineering()
        {
            mapLoadingController.gameManager.AddComponent<PltSiteManager>();
            // The skirmish task force list, with inactive objects included.
            var tfList = root.GetComponentInChildren<Regiments.Menu.GUI.SkirmishMenu.SkirmishTFList>(true);
            // Each natoForces entry and then each warpacForces entry gets its own build list and
            // obstacle asset, named after the force.
            foreach (var force in tfList.natoForces.Concat(tfList.warpacForces))
            {
                force.buildList = Asset<BuildListParameters>(force.name + "BuildList");
                // Every site type is garrisoned by the main body's first platoon article, so a
                // main body with no articles throws here.
                var article = force.mainBody.pltArticles[0];
                force.buildList.garrisonArticle = force.buildList.listeningPostArticle = force.buildList.mortarArticle =
                    force.buildList.antiAirArticle = force.buildList.antiTankArticle = article;
                force.buildList.obstacle = Asset<ObstacleParameters>(force.name + "Obstacle");
            }
        }

        /// <summary>
        /// What a saved prefab holds below its scripts: the components SceneFields makes, and a
        /// child object for each part field (a GameObject or Transform that names no prefab); three
        /// passes reach the parts of parts.
        /// </summary>
        static GameObject Parts(GameObject prefab)
        {
            // Each pass runs Fill, which gives the children from the previous pass their
            // components, and then makes children for those components' part fields. Three passes
            // reach parts of parts to that depth.
            for (int pass = 0; pass < 3; pass++)
            {
                SceneFields.Fill(prefab);
                foreach (var component in prefab.GetComponentsInChildren<MonoBehaviour>(true))
                    for (var type = component.GetType(); type != null && type.Assembly != typeof(GameObject).Assembly; type = type.BaseType)
                        foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if ((field.FieldType == typeof(GameObject) || field.FieldType == typeof(Transform)) && !field.IsNotSerialized
                                && (field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.Name.Contains("Prefab")
                                && field.GetValue(component) == null)
                            {
                                var part = Child(component.gameObject, field.Name);
                                // A Transform field takes the child's transform and a GameObject
                                // field takes its object. The cast to object gives the two
                                // branches a shared type.
                                field.SetValue(component, field.FieldType == typeof(Transform) ? (object)part : part.gameObject);
                            }
            }
            return prefab;
        }
    }
}
