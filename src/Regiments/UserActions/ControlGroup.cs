/*
 * Keeps a numbered list of platoons and reports each membership change through two callbacks from
 * the owner: the add callback gets the platoon and the group id, and the remove callback gets the
 * platoon. The group also subscribes to the static PlatoonRemoved event, so platoons removed
 * elsewhere leave the list. OnDestroy must be called to drop that subscription, because a static
 * event keeps the group and its callbacks referenced.
 */
using System;
using System.Collections.Generic;
using meldefen.Regiments.Platoons;
using UnityEngine;
namespace meldefen.Regiments.UserActions
{
    /// <summary>
    /// An instance class that handles control groups.
    /// </summary>
    public class ControlGroup
    {

        public int id;

        public List<PlatoonCore> platoons;
        /// <summary>
        /// addDeletegate: PlatoonCore plt, int index
        /// </summary>
        private Action<PlatoonCore, int> addDelegate;
        private Action<PlatoonCore> removeDelegate;

        public ControlGroup(int index, Action<PlatoonCore, int> addAction, Action<PlatoonCore> removeAction)
        {
            id = index;
            platoons = new List<PlatoonCore>();
            addDelegate = addAction;
            removeDelegate = removeAction;
            PlatoonEvents.PlatoonRemoved += PlatoonRemovedHandler;
        }

        /// <summary>
        /// Fires the remove callback for each current member, clears the list, then adds the new
        /// platoons through Add so each one gets the add callback. newPlts must not be this group's
        /// own list, because the list is cleared before newPlts is read.
        /// </summary>
        public void ReplaceGroup(List<PlatoonCore> newPlts)
        {
            for (int i = 0; i < platoons.Count; i++)
            {
                removeDelegate(platoons[i]);
            }
            platoons.Clear();
            for (int i = 0; i < newPlts.Count; i++)
            {
                Add(newPlts[i]);
            }
        }

        public void Add(PlatoonCore plt)
        {
            platoons.Add(plt);
            addDelegate(plt, id);
        }

        public void OnDestroy()
        {
            PlatoonEvents.PlatoonRemoved -= PlatoonRemovedHandler;
        }

        private void PlatoonRemovedHandler(PlatoonCore plt, PlatoonDeathEventData pded)
        {
            // List.Remove returns true only for a member, so the callback never fires for platoons
            // outside the group.
            if (platoons.Remove(plt))
            {
                removeDelegate(plt);
            }
        }
    }
}
