/*
 * Packages one AI platoon purchase as an ISkitterBuyRequest: the platoon shop, the stacks to buy,
 * the target spawn zone and a priority that ranks it against other queued requests. The shopping
 * queue drops it when IsImpossible is true and calls Buy only after IsAffordable succeeds.
 */
using System.Collections.Generic;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Zones;


namespace meldefen.Regiments.AI.Skitter
{
    public class BuyPlatoonsRequest : ISkitterBuyRequest
    {
        public float priority { get; private set; }
        public List<StackBase> items { get; private set; }
        public PlatoonShop pltShop { get; private set; }
        public SpawnZone spawnZone { get; private set; }

        public BuyPlatoonsRequest(PlatoonShop pltShop, List<StackBase> items, SpawnZone spawnZone, float priority)
        {
            this.items = items;
            this.priority = priority;
            this.pltShop = pltShop;
            this.spawnZone = spawnZone;
        }


        public void Buy()
        {
            // Diff from player buy because we don't check if they're affordable
            pltShop.BuyPlatoons(items, spawnZone);
        }


        public bool IsAffordable()
        {
            return pltShop.IsAffordable(items);
        }

        public bool IsImpossible()
        {
            // One stack that can no longer be bought makes the whole request impossible; an empty
            // list is never impossible.
            return items.Exists(i => !i.isPurchaseable);
        }
    }
}
