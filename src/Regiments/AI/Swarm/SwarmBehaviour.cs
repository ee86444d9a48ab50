/*
 * Holds per-swarm flags allowing retreats and flanking, both on by default.
 */
namespace meldefen.Regiments.AI.Swarm
{
    public class SwarmBehaviour : SwarmBase
    {
        public bool retreatsAllowed = true;

        public bool flankingAllowed = true;
    }
}
