/*
 * Runs a platoon's commands one at a time as a FIFO queue, driven by OnUpdate each frame. In Idle
 * it starts the command at the front of the list. In Executing it ticks that command and, once it
 * reports completion, removes it and returns to Idle. Starting and finishing are reported through
 * the platoon's events. ClearStream aborts the running command and empties the queue.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments
{
    public class CommandStream
    {
        public List<Command> commands { get; protected set; }
        public Command activeCommand   { get; protected set; }

        protected enum eState { Idle, Executing }
        protected eState state;
        protected PlatoonCore platoon;
        
        public CommandStream(PlatoonCore platoon) 
        {
            this.platoon = platoon;
            commands = new List<Command>();
        }

        public void OnUpdate()
        {
            switch (state)
            {
                case eState.Idle:
                    // A new command starts in Idle, but it is first ticked on the following
                    // OnUpdate call, because the switch handles only one state per call.
                    if (commands.Count > 0)
                    {                                                
                        activeCommand = commands[0];                        
                        activeCommand.OnStart();
                        state = eState.Executing;
                        platoon.events.OnCommandExecutionStart(activeCommand);                        
                    }
                    break;
                case eState.Executing:
                    // Execute runs before IsExecuted in the same frame, so a command gets one
                    // final tick before it is checked for completion.
                    activeCommand.Execute(Time.deltaTime);
                    if (activeCommand.IsExecuted())
                    {
                        // The command is removed from the list before its finish callback runs, so
                        // code in that callback sees the queue without it.
                        commands.RemoveAt(0);
                        activeCommand.OnFinishExecution();
                        state = eState.Idle;
                        platoon.events.OnCommandExecutionFinish(activeCommand);                       
                        activeCommand = null;
                    }
                    break;
            }
        }

        public void ClearStream()
        {
            state = eState.Idle;
            // Only the running command gets OnAbortExecution. Queued commands that never started
            // are discarded with no callback.
            if(activeCommand != null)
            {
                activeCommand.OnAbortExecution();
                activeCommand = null;
            }
            commands.Clear();
        }

        public void AddCommand(Command command) 
        {
            // Binds the command to this stream's platoon before it is queued. OnStart and
            // IsExecuted read platoon, so a command must be added through here.
            command.platoon = platoon;
            commands.Add(command);
        }
    }
}
