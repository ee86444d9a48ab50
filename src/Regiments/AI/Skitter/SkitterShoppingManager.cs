/*
 * Runs the AI's purchasing as a priority queue of buy requests. After a short random delay, a
 * coroutine asks for one core combat platoon and two combat platoons, then adds one unrestricted
 * platoon request per loop. Each scene update resolves at most one request, the highest priority
 * one: it is dropped if impossible and bought if affordable. Platoon requests pick a random
 * purchasable stack and skip stacks already queued. Their spawn zone is suggested by the mission
 * planner or chosen at random.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using meldefen.Regiments.AI.Roach;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.Shopping;
using meldefen.Regiments.Zones;


namespace meldefen.Regiments.AI.Skitter
{
    public class SkitterShoppingManager : SkitterBase
    {
        public List<ISkitterBuyRequest> requests { get; protected set; }


        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            requests = new List<ISkitterBuyRequest>();
        
            StartCoroutine(PurchaseCoroutine());
        }


        protected override void SceneUpdate()
        {
            RequestResolutionStep();
        }



        private void RequestResolutionStep()
        {
            // Sort by highest priority
            requests = requests.OrderByDescending(r => r.priority).ToList();

            // Find first viable request
            var req = requests.FirstOrDefault();

            // Only the head of the sorted list is considered. If it is neither impossible nor
            // affordable, lower requests wait behind it. OrderByDescending is stable, so among
            // equal priorities the earliest added request leads.
            if (req == null) { return; }

            //Eliminate if impossible to complete
            if (req.IsImpossible()) { requests.Remove(req); return; }

            // Resolve the first affordable request
            if (req.IsAffordable())
            {
                req.Buy();
                requests.Remove(req);
            }

        }


        private IEnumerator PurchaseCoroutine()
        {
            // The int overload of Random.Range excludes its maximum, so this waits 1 or 2 seconds
            // before the opening requests.
            yield return new WaitForSeconds(UnityEngine.Random.Range(1,3));

            // Priority 20 puts the core combat request ahead of the two at 10. The third call is
            // refused if it draws the same stack the second already queued.
            TryAddPlatoonRequest(20, (ps) => RoachUtils.IsCombatKernelRoach(ps.pltParameters));
            TryAddPlatoonRequest(10, (ps) => RoachUtils.IsCombatRoach(ps.pltParameters));
            TryAddPlatoonRequest(10, (ps) => RoachUtils.IsCombatRoach(ps.pltParameters));

            while (true)
            {
                // With int bounds 1 and 2 this waits one second each loop. These later requests
                // have priority 0, below the opening ones.
                yield return new WaitForSeconds(UnityEngine.Random.Range(1, 2));

                TryAddPlatoonRequest(0);
            }
        }

        
        //Methods
        public void AddRequest(ISkitterBuyRequest request)
        {
            requests.Add(request);
        }




        //Generic Utilities

        // platoons
        private bool TryAddPlatoonRequest(float priority, Func<StackBase, bool> additionalCheck = null)
        {
            BuyPlatoonsRequest req;
            if (TryGeneratePlatoonRequest(out req, priority, additionalCheck))
            {
                AddRequest(req);
                return true;
            }
            return false;
        }

        private bool TryGeneratePlatoonRequest(out BuyPlatoonsRequest request, float priority, Func<StackBase, bool> additionalCheck = null)
        {
            request = null;

            StackBase item = SelectRandomPltArticle(additionalCheck);
            if (item == null) { return false; }


            // Prevent same type of item from being selected twice
            if (requests.Exists(r => r is BuyPlatoonsRequest && (r as BuyPlatoonsRequest).items.Contains(item))) { return false; }


            // Non-combat stacks are requested only once HasCoreUnits holds. With no kernel roach
            // and one combat roach, for example, a non-combat pick is refused.
            if (!RoachUtils.IsCombatRoach(item.pltParameters) && !HasCoreUnits()) { return false; }


            request = FinalizeRequest(new List<StackBase> { item }, priority);
            return true;
        }

        private bool HasCoreUnits()
        {
            int kernelRoachCount = skitter.roachLister.subordinateRoaches.Where(r => RoachUtils.IsCombatKernelRoach(r) && !r.platoon.isRetreating).Count();
            int roachCount = skitter.roachLister.subordinateRoaches.Where(r => RoachUtils.IsCombatRoach(r) && !r.platoon.isRetreating).Count();

            // Retreating platoons are not counted. For example, 0 kernel plus 2 combat roaches
            // gives 2 >= 2, which is true, while 0 plus 1 is false.
            return kernelRoachCount >= 1 || (kernelRoachCount + roachCount >= 2);
        }

        private BuyPlatoonsRequest FinalizeRequest(List<StackBase> items, float priority)
        {
            var spawnZones = ZoneManager.active.spawnZones.FindAllZonesLinkedToCommander(commander);

            SpawnZone zone;
            // plannerInstance is used without a check here, so a planner is expected to be set
            // when a request is built.
            if (!skitter.missionEmitter.plannerInstance.TrySuggestSpawnZone(spawnZones, out zone))
            {
                zone = spawnZones.GetRandom();
            }


            return new BuyPlatoonsRequest(commander.platoonShop, items, zone, priority);
        }






        // Selects a random platoon article from the tf sources to add to the shopping list
        private StackBase SelectRandomPltArticle(Func<StackBase, bool> additionalCheck = null)
        {
            List<StackBase> articleSource = new List<StackBase>();
            commander.taskForces.ForEach(tf => articleSource.AddRange(tf.pltStacks));

            // Always allow costed articles
            bool pred (StackBase a)
            {
                return a.isPurchaseable && (additionalCheck == null || additionalCheck(a));
            }

            var selection = articleSource.Where(a =>  pred(a)).GetRandom();

            if (selection == null) { return selection; }

            // For unfiltered picks, a non-combat result gets one redraw from the same pool. This
            // tilts picks toward combat stacks but can still return a non-combat one.
            if (additionalCheck == null && !RoachUtils.IsCombatRoach(selection.pltParameters))
            {
                selection = articleSource.Where(a => pred(a)).GetRandom();
            };

            return selection;
        }

    }
}
