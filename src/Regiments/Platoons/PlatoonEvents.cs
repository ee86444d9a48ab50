/*
 * Holds the static event lists for platoon, unit and boid lifecycle notifications, which other
 * components subscribe to, such as the squads component's unit removal handler. Awake creates
 * fresh lists for the scene and OnDestroy clears them. Subscribers can only add handlers after
 * this Awake has run, because the fields are unset before then.
 */
using meldefen.Regiments.Dismounts;
using meldefen.Regiments.Units;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace meldefen.Regiments.Platoons
{
    public class PlatoonEvents : SceneBehaviour
    {
        public static EventList<Action<PlatoonCore>> PlatoonCoreSpawned;
        public static EventList<Action<PlatoonCore>> PlatoonFullSpawned;

        public static EventList<Action<PlatoonCore, PlatoonDeathEventData>> PlatoonRemoved;

        public static EventList<Action<UnitCore>> UnitAdded;
        public static EventList<Action<UnitCore, UnitDeathEventData>> UnitRemoved;

        public static EventList<Action<PlatoonCore, BoidCore>> BoidAdded;
        public static EventList<Action<PlatoonCore, BoidCore, bool>> BoidRemoved;

        protected override void Awake()
        {
            base.Awake();
            PlatoonCoreSpawned = new EventList<Action<PlatoonCore>>(2000);
            PlatoonFullSpawned = new EventList<Action<PlatoonCore>>(2000);

            PlatoonRemoved = new EventList<Action<PlatoonCore, PlatoonDeathEventData>>(2000);

            UnitAdded = new EventList<Action<UnitCore>>(2000);
            UnitRemoved = new EventList<Action<UnitCore, UnitDeathEventData>>(2000);

            BoidAdded = new EventList<Action<PlatoonCore, BoidCore>>(2000);
            BoidRemoved = new EventList<Action<PlatoonCore, BoidCore, bool>>(2000);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            PlatoonCoreSpawned.Clear();
            PlatoonFullSpawned.Clear();

            PlatoonRemoved.Clear();

            UnitAdded.Clear();
            UnitRemoved.Clear();

            BoidAdded.Clear();
            BoidRemoved.Clear();
        }
    }
}
