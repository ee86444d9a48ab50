/*
 * Turns computed platoon destinations into orders. One voice report confirms or declines the
 * order. Then marker prefabs are spawned at the points, and the reachable and unreachable
 * destinations are passed to two swappable parser delegates. By default, reachable platoons get a
 * MoveOrder and unreachable ones get a CancelOrder.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.Audio;
using UnityEngine;

namespace meldefen.Regiments.UserActions.Move {
    public class GroupOrderMaker {
        /// <summary>
        /// The two delegates let callers replace how each subset becomes orders; the shorter
        /// constructor fills in the default parsers.
        /// </summary>
        public DestinationParser ReachableParser, UnreachableParser;
        private eVoiceReportTypes confirmAudio;
        private eVoiceReportTypes declineAudio;
        private GameObject confirmObjPrefab;
        private GameObject declineObjPrefab;

        public GroupOrderMaker(eVoiceReportTypes confirmAudio, eVoiceReportTypes declineAudio,
            GameObject confirmObjPrefab, GameObject declineObjPrefab)
            : this(confirmAudio,
                declineAudio,
                confirmObjPrefab,
                declineObjPrefab,
                DefaultReachableParser,
                DefaultUnreachableParser) { }

        public GroupOrderMaker(eVoiceReportTypes confirmAudio, eVoiceReportTypes declineAudio,
            GameObject confirmObjPrefab, GameObject declineObjPrefab,
            DestinationParser ReachableParser, DestinationParser UnreachableParser) {
            this.ReachableParser = ReachableParser;
            this.UnreachableParser = UnreachableParser;
            this.confirmAudio = confirmAudio;
            this.declineAudio = declineAudio;
            this.confirmObjPrefab = confirmObjPrefab;
            this.declineObjPrefab = declineObjPrefab;
        }

        public void ParseDestinations(List<PltDestination> destinations, MoveCommandParameters mcp) {
            // The voice uses the nationality of the first destination's platoon, or American when
            // the list is null or empty.
            var nation = destinations.IsNullOrEmpty() ? eVoiceReportNationality.American : destinations[0].plt.voiceNationality;
            // A single reachable destination is enough for the confirm report; an empty list gets
            // the decline report.
            if (destinations.Exists(d => d.isReachable))
                VoiceReportsManager.active.AddVoiceReport(confirmAudio, nation);
            else
                VoiceReportsManager.active.AddVoiceReport(declineAudio, nation);

            // Both parsers are always called, even with an empty subset. The subsets are lazy
            // Where queries, so they are filtered again each time they are enumerated.
            ParseReachableDestinations(destinations.Where(d => d.isReachable), mcp);
            ParseUnreachableDestinations(destinations.Where(d => d.isReachable == false), mcp);
        }

        protected virtual void ParseReachableDestinations(IEnumerable<PltDestination> destinations,
            MoveCommandParameters mcp) {
            // Each destination point in the subset gets a pooled marker prefab.
            if (confirmObjPrefab != null)
                destinations.ForEach(d => PoolsManager.Instantiate(confirmObjPrefab, d.point, Quaternion.identity));
            ReachableParser(destinations, mcp);
        }

        protected virtual void ParseUnreachableDestinations(IEnumerable<PltDestination> destinations,
            MoveCommandParameters mcp) {
            if (declineObjPrefab != null)
                destinations.ForEach(d => PoolsManager.Instantiate(declineObjPrefab, d.point, Quaternion.identity));
            UnreachableParser(destinations, mcp);
        }

        /// <summary>
        /// Platoons and points are passed as two lists in the same order. Shift makes the order
        /// additive, and the alt key sets addModeSwitch.
        /// </summary>
        public static void DefaultReachableParser(IEnumerable<PltDestination> destinations,
            MoveCommandParameters mcp) {
            var order = new MoveOrder();
            if (UserAction.isAltMode)
                order.addModeSwitch = true;
            order.Init(
                destinations.Select(d => d.plt).ToList(),
                destinations.Select(d => d.point).ToList(),
                UserAction.isAdditive,
                mcp);
            order.Issue();
        }

        /// <summary>
        /// Platoons that cannot reach their point have their current order cancelled instead of
        /// being moved.
        /// </summary>
        public static void DefaultUnreachableParser(IEnumerable<PltDestination> destinations,
            MoveCommandParameters mcp) {
            var order = new CancelOrder(destinations.Select(d => d.plt).ToList());
            order.Issue();
        }

        public delegate void DestinationParser(IEnumerable<PltDestination> destinations,
            MoveCommandParameters mcp);
    }
}
