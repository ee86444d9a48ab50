/*
 * Replaces the objects of an earlier distribution with other objects at the same placements. Each
 * Match pairs a target distributable with a payload. Distribute walks the proposal, finds the
 * match whose target is that result's distributable, and re-emits every placement matrix of the
 * result with the payload. The constructor also collects all payloads as this distributor's
 * distributables.
 */
using System.Collections.Generic;

namespace meldefen.Mapping.PropAreaConstruction
{
    public class ByMatchDistributor : DistributorBase, IDistributor
    {
        protected List<DistributorResult> proposal;   
        protected List<Match> matches;
      

        public ByMatchDistributor(List<DistributorResult> proposal, List<Match> matches, IValidator validator = null)
        {
            this.validator = validator;
            this.proposal = proposal;
            this.matches = matches;

            this.distributables = new List<IDistributable>();

            matches.ForEach(m => this.distributables.Add(m.payload));
        }

        /// <summary>
        /// Distribute this on to the proposal matches parameter
        /// </summary>
        /// <returns></returns>
        public List<DistributorResult> Distribute()
        {
            InitResultsList();
            foreach (var resultArray in proposal)
            {
                // Find returns the first match, so when targets are duplicated the later matches
                // are ignored. Targets are compared with == on the interface type, which is
                // reference equality. A result with no match, or whose match has a null payload,
                // adds nothing.
                var match = matches.Find(m => m.target == resultArray.distributable);
                var distrib = match?.payload;

                if (distrib != null)
                {
                    for (int j = 0; j < resultArray.DPts.Count; j++)
                    {
                        // The original combinedTRS is passed on unchanged for each placement.
                        AddTRS(distrib, resultArray.DPts[j].combinedTRS);
                    }
                }
            }

            return distribResults;
        }

        public class Match
        {
            public IDistributable target { get; private set; } // object on the base unit
            public IDistributable payload { get; private set; } // object to be distributed on the target
            public Match(IDistributable target, IDistributable payload)
            {
                this.target = target;
                this.payload = payload;
            }
        }
    }
}
