/*
 * An order targets a list of platoons and becomes one command per platoon when issued. Issue walks
 * the list in order, calls IssueToPlatoon on each platoon and collects what it returns, nulls
 * included, so the result has one entry per platoon. The base IssueToPlatoon clears the platoon's
 * existing commands unless the order is additive. Subclasses call it first and then add their own
 * command.
 */
using System.Collections.Generic;

namespace meldefen.Regiments
{
    using Platoons;
    public abstract class AbstractOrder
    {
        public List<PlatoonCore> platoons { get; protected set; }
        protected bool additiveCommand;
        public AbstractOrder() { }
        public AbstractOrder(PlatoonCore platoon, bool additiveCommand)
        {
            this.platoons = new List<PlatoonCore>();
            AddPlatoon(platoon);
            this.additiveCommand = additiveCommand;
        }
        public AbstractOrder(List<PlatoonCore> platoons, bool additiveCommand)
        {
            this.platoons = new List<PlatoonCore>();
            AddPlatoons(platoons);
            this.additiveCommand = additiveCommand;
        }
        //Add/Remove Platoons
        public void AddPlatoon(PlatoonCore platoon)
        {
            platoons.Add(platoon);
        }
        public void AddPlatoons(List<PlatoonCore> platoons)
        {
            this.platoons.AddRange(platoons);
        }

        //Issue Order Itself
        public List<Command> Issue()
        {
            List<Command> commands = new List<Command>();

            for (int i = 0; i < platoons.Count; i++)
            {
                Command command = IssueToPlatoon(platoons[i]);
                commands.Add(command);
            }

            return commands;
        }
        protected virtual Command IssueToPlatoon(PlatoonCore platoon)
        {
            // Additive orders keep the platoon's existing commands. Other orders wipe them through
            // ClearCommands, which subclasses extend.
            if (!additiveCommand)
                ClearCommands(platoon);

            return null;
        }
        protected virtual void ClearCommands(PlatoonCore platoon)
        {
            platoon.ai.Clear();
        }
    }
}
