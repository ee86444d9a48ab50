using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.GUI.PlayerGUI.Regiment;
using meldefen.Regiments.Menu.GUI.SkirmishMenu;
using meldefen.Regiments.MissionScript;
using meldefen.Regiments.TacAids;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Player
{
    /// <summary>
    /// What the session tutorial's steps read beyond the tutorials' shared content: the tutorial
    /// HUD's timer panel and the task force shop's open button, each with the focus marker the
    /// steps point at; the task force the player buys in the shop, the air defence task force the
    /// chain gives the player, whose two stacks the markup's script events spawn, the sensor tac
    /// aid the player calls on the enemy, and the enemy's air strike.
    /// </summary>
    public partial class MainMenuScene
    {
        void MakeSessionTutorial(ForceSetupParameters force, GameObject hud, TutorialSessionScriptChainParameters chain)
        {
            Child(hud, nameof(TimerPanel), typeof(TimerPanel), typeof(UIFocusMarker)).GetComponent<UIFocusMarker>().markerType = eFocusMarkers.TimerPanel;
            var open = Child(hud, nameof(OpenTaskForcePanelButton), typeof(Button), typeof(OpenTaskForcePanelButton), typeof(UIFocusMarker));
            open.GetComponent<UIFocusMarker>().markerType = eFocusMarkers.BuyTFButton;
            open.GetComponent<OpenTaskForcePanelButton>().button = open.GetComponent<Button>();
            SceneFields.Fill(hud);

            force.taskForces = new List<TaskForceParameters> { TaskForce("TutorialTaskForce", force) };
            chain.adaTF = TaskForce("TutorialADA", force);
            // The sensor of the skirmish forces' tac aids, with its visuals.
            var tacAids = root.GetComponentInChildren<SkirmishTFList>(true).natoForces[0].mainBody.tacAidArticles.Select(a => a.tacAidParameters).ToList();
            chain.naiTacAid.tacAidParameters = tacAids.OfType<SensorTacAidParameters>().First();

            // In the map's markup, the enemy's air strike is the forces' air strike, and the air
            // defence spawns take the first two stacks of the air defence task force, the third
            // task force the player holds by then (after the main body and the one bought).
            var strike = tacAids.OfType<AirStrikeTacAidParameters>().First();
            var markup = EngineLoop.SceneBuilders[tutorialMap.internalName];
            EngineLoop.SceneBuilders[tutorialMap.internalName] = s =>
            {
                markup(s);
                var events = s.GetRootGameObjects().Select(r => r.GetComponentInChildren<TutorialSessionScriptEvents>(true)).First(e => e != null);
                events.enyAirstrike.tacAid = strike;
                (events.adaSpawn_SAM.tfID, events.adaSpawn_SAM.stackID) = (2, 0);
                (events.adaSpawn_AAA.tfID, events.adaSpawn_AAA.stackID) = (2, 1);
            };
        }

        /// <summary>A task force of the force's main body platoons.</summary>
        static TaskForceParameters TaskForce(string name, ForceSetupParameters force)
        {
            var tf = Asset<TaskForceParameters>(name);
            tf.camoParams = force.camoParams;
            tf.decalParams = force.decalParams;
            tf.pltArticles = force.mainBody.pltArticles.Select(a => new PlatoonArticle { platoonParameters = a.platoonParameters }).ToList();
            return tf;
        }
    }
}
