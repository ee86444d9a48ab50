/*
 * Keeps a selection of platoons with no nulls, no retreating platoons and no duplicates, and
 * raises OnSelectionChanged when it changes. A listener added in the constructor recomputes the
 * center of mass on each invoke, so centerOfMass follows the list after every change made through
 * these methods.
 */
using Math3d = meldefen.Math3d.Queries;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace meldefen.Regiments.Platoons
{
    public class PlatoonsList : IEnumerable
    {
        public int Count => list.Count;

        public List<PlatoonCore> list { get; protected set; }
        public Vector3 centerOfMass { get; protected set; }
        public UnityEvent OnSelectionChanged = new UnityEvent();

        public PlatoonsList()
        {
            list = new List<PlatoonCore>();
            OnSelectionChanged.AddListener(SelectionChangedHandler);
        }

        /// <summary>
        /// A platoon is accepted only when it is not null and not retreating.
        /// </summary>
        private bool isValid(PlatoonCore platoon)
        {
            return platoon.IsNotNull() && !platoon.isRetreating;
        }

        public bool Contains(PlatoonCore platoon)
        {
            // Contains also returns false for a listed platoon that has since started retreating.
            if (!isValid(platoon)) { return false; }

            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] == platoon) { return true; }
            }
            return false;
        }

        public void Add(PlatoonCore platoon, bool additive = false)
        {
            // A non-additive add clears the selection first. If the platoon is then rejected, the
            // list ends up empty and the event is still raised if anything was cleared.
            bool hadItems = list.Count > 0;
            if (!additive) { list.Clear(); }
            if (TryAdd(platoon) || (!additive && hadItems)) { OnSelectionChanged.Invoke(); }
        }

        protected bool TryAdd(PlatoonCore platoon)
        {
            if (!isValid(platoon)) { return false; }
            // Duplicates are rejected here through a reference comparison across the whole list.
            if (Contains(platoon)) { return false; }
            list.Add(platoon);
            return true;
        }

        public void Remove(PlatoonCore platoon)
        {
            // The event is raised only when something was actually removed; a platoon that is not
            // in the list changes nothing.
            if (!list.Remove(platoon)) { return; }
            OnSelectionChanged.Invoke();
        }

        /// <summary>
        /// Clear always raises the event, even when the list was already empty.
        /// </summary>
        public void Clear() { list.Clear(); OnSelectionChanged.Invoke(); }

        /// <summary>
        /// Invalid or duplicate entries are skipped silently, and the event is raised once at the
        /// end even if every platoon was rejected.
        /// </summary>
        public void AddRange(List<PlatoonCore> platoons, bool additive)
        {
            if (!additive) { list.Clear(); }
            for (int i = 0; i < platoons.Count; i++)
            {
                TryAdd(platoons[i]);
            }
            OnSelectionChanged.Invoke();
        }

        private void SelectionChangedHandler()
        {
            UpdateCenterOfMass();
        }

        public void UpdateCenterOfMass()
        {
            centerOfMass = Math3d.Queries.GetCenterOfMass(list);
        }

        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
    }
}
