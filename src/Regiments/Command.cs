using meldefen.Regiments.Platoons;

namespace meldefen.Regiments
{
    /// <summary>
    /// Base class for queued orders. CommandStream sets platoon, calls OnStart once, then calls
    /// Execute each frame until IsExecuted is true.
    /// </summary>
    public abstract class Command
    {
        public PlatoonCore platoon;

        public bool           isExecuting { get; protected set; }

        public abstract string Info();

        public abstract bool IsExecuted();

        /// <summary>
        /// Called after command stream determines that command is finished
        /// Don't use this to dispose of resources the command uses.
        /// </summary>
        public event System.Action FinishedExecution;

        /// <summary>
        /// Called after command stream finishes the command
        /// Use this to dispose of resources used by the command
        /// </summary>
        public event System.Action AbortedExecution;

        public virtual void OnFinishExecution()
        {            
            FinishedExecution?.Invoke();
            // Subscribers are cleared after invoking, so each event fires at most once per
            // command.
            FinishedExecution = null;
        }

        public virtual void OnAbortExecution()
        {            
            AbortedExecution?.Invoke();
            AbortedExecution = null;
        }

        public abstract void OnStart();        
        public abstract void Execute(float deltaTime);
    }
}
