/*
 * Checks a time limit's save state, which counts phase ends only once its activation stage is
 * reached and reports its action a single time, and a countdown timer module whose limit moves
 * with the time added to it or taken from it.
 */
using meldefen.Regiments.GameModes;
using UnityEngine;
using Xunit;

namespace meldefen.Tests
{
    public class GameModeTests
    {
        [Fact]
        public void ATimeLimitCountsPhasesFromItsStageAndFiresOnce()
        {
            var limit = new TimeLimitSaveState(new OpTimeLimit { activationStage = 2, phases = 2, elapsedAction = OpTimeLimit.eActionType.NextStage });
            // Stage 1 is below the activation stage of 2, so the limit stays inactive and this
            // phase end is not counted.
            limit.ProcessStage(1, out var activated);
            limit.ProcessPhaseEnd();
            Assert.False(activated);
            // Stage 3 is at or past stage 2, so the limit activates here and only the two phase
            // ends that follow count towards its phases.
            limit.ProcessStage(3, out activated);
            Assert.True(activated);
            limit.ProcessPhaseEnd();
            limit.CheckTriggered(out var triggered, out _);
            Assert.False(triggered);
            limit.ProcessPhaseEnd();
            limit.CheckTriggered(out triggered, out var action);
            Assert.True(triggered);
            Assert.Equal(OpTimeLimit.eActionType.NextStage, action);
            // A third check after the trigger reports nothing, so the NextStage action is handed
            // out only once.
            limit.CheckTriggered(out triggered, out _);
            Assert.False(triggered);
        }

        [Fact]
        public void AddedTimeStretchesTheCountdownAndCutTimeShrinksIt()
        {
            // A TimerManager has to exist before the countdown module is initialised with 600
            // seconds.
            GameRestart.Run();
            new GameObject("Timers").AddComponent<TimerManager>();
            var countdown = new GameObject("Time").AddComponent<CountdownTimeModule>();
            countdown.Init(600);
            countdown.AddTime(120);
            // 600 plus 120 gives 720 seconds, which is 12 minutes; displayTimeT stays at 1, so the
            // limit grew with the added time.
            Assert.Equal(720f, countdown.displayTime);
            Assert.Equal(12f, countdown.timeLimitMins);
            Assert.Equal(1f, countdown.displayTimeT);
            // Cutting 480 leaves 240 seconds, which counts as critical, and displayTimeT is still
            // 1, so the limit shrank along with the time.
            countdown.AddTime(-480);
            Assert.Equal(240f, countdown.displayTime);
            Assert.True(countdown.isCritical);
            Assert.Equal(1f, countdown.displayTimeT);
        }
    }
}
