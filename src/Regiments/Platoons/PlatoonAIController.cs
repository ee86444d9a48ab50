/*
 * Holds a platoon's queue of commands and exposes it to callers and editor gizmos. Init must run
 * before the first Update, since Update forwards every frame to the CommandStream that Init
 * creates. Commands enter through AddCommand. They leave when the stream processes them or when
 * Clear empties it, and Clear also runs when the platoon's own removal event arrives. AddCommand
 * and Clear each raise a matching event. Queries walk the stream's command list to test for a
 * command type, gather debug text, or collect pending destinations for drawing.
 */
namespace meldefen.Regiments.Platoons
{
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class PlatoonAIController : PlatoonBaseClass
    {
        public ITargetable priorityTarget { get; protected set; }
        public CommandStream commandStream { get; protected set; }

        public void Init()
        {
            commandStream = new CommandStream(platoon);
        }

        private void Update()
        {
            commandStream.OnUpdate();
        }

        protected override void PltRemovedHandler(PlatoonCore plt, PlatoonDeathEventData pded)
        {
            base.PltRemovedHandler(plt, pded);
            if (!IsEventApplicable(plt))
            {
                return;
            }
            Clear();
        }


        //INPUT COMMANDS
        public void AddCommand(Command command)
        {
            // Commands that arrive while the platoon retreats are dropped, and OnCommandReceived
            // is not raised for them.
            if (platoon.isRetreating)
                return;
            commandStream.AddCommand(command);
            events.OnCommandReceived(command);
        }

        public void Clear()
        {
            commandStream.ClearStream();
            events.OnCommandsCleared();
        }

        public void SetPriorityTarget(ITargetable target)
        {
            priorityTarget = target;
        }

        public bool HasCommand<T>() where T : Command
        {
            // A linear scan with a type test, so subclasses of T also count as a match.
            for (int i = 0; i < commandStream.commands.Count; i++)
            {
                if (commandStream.commands[i] is T)
                {
                    return true;
                }
            }
            return false;
        }

        public IEnumerable<string> GetCommandDebugInfo()
        {
            return commandStream.commands.Select(cmd => cmd.Info());
        }

        public List<Vector3> GetTargetedCommandsDestinations()
        {
            var targetedCommandsDestinations = new List<Vector3>();

            for (int i = 0; i < commandStream.commands.Count; i++)
            {
                var command = commandStream.commands[i];
                // Executed commands are skipped, so only pending destinations are collected, in
                // queue order.
                if (command.IsExecuted())
                    continue;
                // A command that implements both ITargetedCommand and IPathCommand adds only its
                // single target, because of the continue below.
                var targetedCommand = command as ITargetedCommand;
                if (targetedCommand != null)
                {
                    targetedCommandsDestinations.Add(targetedCommand.GetCurrentTarget());
                    continue;
                }
                var pathCommand = command as IPathCommand;
                if (pathCommand != null)
                {
                    // A path command adds all of its current corners; a null corner array adds
                    // nothing.
                    var corners = pathCommand.GetCurrentPathCorners();
                    if (corners != null)
                        targetedCommandsDestinations.AddRange(corners);
                }
            }
            return targetedCommandsDestinations;
        }

        //GIZMOS
        private void OnDrawGizmos()
        {
            var targetedCommandsDestinations = GetTargetedCommandsDestinations();

            // Putting the platoon's own position first makes the drawn path start at the platoon
            // and run through each pending destination.
            targetedCommandsDestinations.Insert(0, positionXZ._XZ());

            Visualizer.basics(eVisType.Gizmo).Path(targetedCommandsDestinations, Color.blue, false);
        }
    }
}
