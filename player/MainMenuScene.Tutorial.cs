using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using meldefen.Regiments;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.GameModes;
using meldefen.Regiments.Menu.GUI;
using meldefen.Regiments.Menu.GUI.TutorialMenu;
using meldefen.Regiments.MissionScript;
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
        public Button tutorialsButton;
        public PlayerSetupParameters tutorialPlayer;

        void MakeTutorialMenu()
        {
            var menu = (menuGroups[eCanvasMarkers.Tutorials] = MakeFadeGroup(eCanvasMarkers.Tutorials)).gameObject;
            tutorialsButton = Add<Button>("TutorialsButton", menuGroups[eCanvasMarkers.MainMenu].gameObject);
            tutorialsButton.gameObject.AddComponent<ScreenTransitionButton>().canvasMarker = eCanvasMarkers.Tutorials;

            tutorialPlayer = Asset<PlayerSetupParameters>("TutorialPlayer");
            var force = Asset<ForceSetupParameters>("TutorialForce");
            force.coalition = eCoalitions.NATO;
            force.mainBody = Asset<TaskForceParameters>("TutorialMainBody");
            var dummy = Asset<DummySetupParameters>("TutorialDummy");
            var income = Asset<IncomeParameters>("TutorialIncome");

            var chains = new ScriptChainParametersBase[]
            {
                Asset<TutorialBasicScriptChainParameters>("TutorialBasicScript"),
                Asset<TutorialAdvancedScriptChainParameters>("TutorialAdvancedScript"),
                Asset<TutorialSessionScriptChainParameters>("TutorialSessionScript"),
            };
            tutorialOptions = chains.Select(chain =>
            {
                var name = chain.name.Replace("Script", "");
                var gmParams = Asset<TutorialGameModeParameters>(name);
                gmParams.hudElements = new List<GameObject>();
                gmParams.AARElements = new List<GameObject>();
                gmParams.ReportElements = new List<GameObject>();
                gmParams.redDummyAISetup = new CombinedCmdrSetup(dummy, eSides.Red, force, income);
                gmParams.blueDummyAISetup = new CombinedCmdrSetup(dummy, eSides.Blue, force, income);
                gmParams.income = income;
                gmParams.scriptParams = chain;

                // The scene's serializer makes the setup without running its constructor and sets
                // the fields the scene holds.
                var gmSetup = (TutorialGameModeSetup)RuntimeHelpers.GetUninitializedObject(typeof(TutorialGameModeSetup));
                gmSetup.cmdrSetups = new List<CombinedCmdrSetup> { new CombinedCmdrSetup(tutorialPlayer, eSides.Blue, force, income) };
                gmSetup.allowDeployment = chain is TutorialSessionScriptChainParameters;
                gmSetup.timeLimitInMinutes = 20;
                gmSetup.vpLimit = 1000;

                var option = Add<TutorialOption>(name, menu);
                option.button = option.gameObject.AddComponent<Button>();
                option.mapDesc = map;
                option.gmParams = gmParams;
                option.gmSetup = gmSetup;
                return option;
            }).ToList();
        }
    }
}
