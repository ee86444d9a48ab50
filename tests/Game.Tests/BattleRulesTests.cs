using System;
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments;
using meldefen.Regiments.AI;
using meldefen.Regiments.AI.Skitter;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.SceneManagement;
using UnityEngine;
using Xunit;

namespace meldefen.Tests
{
    /// <summary>Rules the battle's jobs rest on, in a running skirmish battle.</summary>
    public class BattleRulesTests : IDisposable
    {
        readonly List<string> errors = new List<string>();

        public BattleRulesTests()
        {
            GameRestart.Run();
            Application.logMessageReceived += Log;
        }

        public void Dispose()
        {
            Application.logMessageReceived -= Log;
            EngineLoop.Reset();
        }

        void Log(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Exception) errors.Add(condition + "\n" + stackTrace);
        }

        /// <summary>
        /// An AI commander made after the scene's set-up (as a script chain makes its AIs) starts
        /// its mission planner on its own set-up call: the planner takes the objective zones.
        /// </summary>
        [Fact]
        public void AnAICommanderMadeAfterSetUpStartsItsPlanner()
        {
            CommandTests.StartBattle(0, errors);
            Assert.True(MapLoadingController.active.isSetupComplete);
            var player = ((meldefen.Regiments.GameModes.SkirmishGameModeSetup)GameController.active.gmSetup).cmdrSetups
                .First(c => c.cmdrSetup is PlayerSetupParameters);
            var aiSetup = ((meldefen.Regiments.GameModes.AtkParameters)GameController.active.gmParams).defenderAISetup;
            var setup = new CombinedCmdrSetup(aiSetup, eSides.Red, player.forceSetup, player.income, "2");

            var ai = CommanderFactory.active.MakeCommander(setup);
            EngineLoop.RunFrames(5);

            var planner = ai.GetComponent<SkitterMissionEmitter>().plannerInstance;
            Assert.NotNull(planner.GetType().GetField("objZoneRecords", System.Reflection.BindingFlags.Instance
                | System.Reflection.BindingFlags.NonPublic).GetValue(planner));
            Assert.True(errors.Count == 0, string.Join("\n----\n", errors.Distinct().Take(3)));
        }
    }
}
