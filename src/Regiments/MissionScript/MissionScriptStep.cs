/*
 * Runs two ConditionalArrays in sequence off the update manager. While Active it waits for the
 * first array's conditions, executes that array and activates the second. While Executed it waits
 * for the second array, executes it, unsubscribes and becomes Completed.
 */
using System;

namespace meldefen.Regiments.MissionScript
{
    public class MissionScriptStep
    {
        private ConditionalArray preArray, mainArray;

        public eState state { get; protected set; }

        public enum eState { Idle, Active, Executed, Completed }

        public bool isComplete
        {
            get { return state == eState.Completed; }
        }


        public MissionScriptStep(bool startActive = false)
        {
            state = startActive ? eState.Active : eState.Idle;
            MBUpdateManager.active.Subscribe(UpdateHandler);
        }

        /// <summary>
        /// The first array added becomes the pre array and the second the main one; adding a third
        /// throws. Activate and the update code both dereference these arrays, so both must be
        /// added before the step runs.
        /// </summary>
        public void AddConditionalArray(ConditionalArray array)
        {
            if (preArray == null)
            {
                preArray = array;
                return;
            }

            if (mainArray == null)
            {
                mainArray = array;
                return;
            }

            throw new UnityEngine.UnityException();
        }

        public void Activate()
        {
            state = eState.Active;

            // Activates only the pre array's conditions; the main array is activated once the pre
            // array executes.
            preArray.Activate();
        }

        private void UpdateHandler()
        {
            if (state == eState.Idle ||
                state == eState.Completed)
                return;

            if (state == eState.Active)
            {
                if (preArray.IsConditionsMet())
                {
                    preArray.Execute();
                    mainArray.Activate();

                    state = eState.Executed;
                }
            }
            else if (state == eState.Executed)
            {
                if (mainArray.IsConditionsMet())
                {
                    mainArray.Execute();

                    MBUpdateManager.active.Unsubscribe(UpdateHandler);
                    state = eState.Completed;
                }
            }
        }
    }
}
