/*
 * Buys and spawns platoons for the owning commander. BuyPlatoonsFromZone spawns each stack at the
 * zone's next spawn position, facing from the zone core toward the destination. It then takes the
 * summed price from deployment points once, after all platoons are spawned. SpawnPlatoonByArticle
 * turns a single stack into construction data for the commander's platoon factory. IsAffordable
 * compares a list's total price with the current deployment points.
 */
using System.Collections.Generic;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Zones;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.Commanders {
	public class PlatoonShop : CommanderInfrastructureBase {

		public List<PlatoonCore> BuyPlatoons(List<StackBase> items, SpawnZone spawnZone) {
			return BuyPlatoonsFromZone(items, spawnZone, spawnZone.core.position);
		}

		public List<PlatoonCore> BuyPlatoonsFromZone(List<StackBase> pltStacks, SpawnZone spawnZone, Vector3 destination) {
			var platoons = new List<PlatoonCore>();

			var totalCost = 0;

			for(var i = 0; i < pltStacks.Count; i++) {
				totalCost += pltStacks[i].price;

				var pos = spawnZone.GetNextSpawnPosition();
				var rot = WPUtils.LookRotation(destination - spawnZone.core.position);

				var plt = SpawnPlatoonByArticle(pltStacks[i], pos, rot);
				platoons.Add(plt);
			}

			// This method does not check affordability; that check is done separately by
			// IsAffordable.
			commander.deploymentPoints.RemoveDPs(totalCost, true);
			return platoons;
		}

		public PlatoonCore SpawnPlatoonByArticle(StackBase pltStack, Vector3 position, Quaternion rotation) {
			position = PlatoonFactory.GetSpawnPositionAt(position);

			var plc = new PlatoonConstructionData(pltStack.pltParameters, position, rotation);
			plc.isShopSpawn = true;

			plc.XPLvl.value = pltStack.stackXPLevel;
			plc.taskForce = pltStack.taskForce;
			plc.pltStack = pltStack;

			plc.pointsInvested = pltStack.price;

			plc.maxUnitCount.value = pltStack.maxSize;
			plc.unitCount.value = pltStack.currentSize;

			if(pltStack.pltArticle.overrideVoice) {
				plc.voiceNation.value = pltStack.pltArticle.voiceNation;
			}

			if(pltStack.pltArticle.overrideCamoDecals) {
				plc.camoParams = pltStack.pltArticle.camoOverride;
				plc.decalParams = pltStack.pltArticle.decalOverride;
			}

			// Only stacks owned by the active player that have partial ammo are topped up, paid
			// from that player's supply points. Example: with ammo01 at 0.6, 0.4 is needed; if
			// that costs 10 SP and only 5 are held, percentCharged is 0.5 and ammo becomes 0.6 +
			// 0.4 × 0.5 = 0.8.
			if(pltStack.isAmmoLimited && pltStack.ammo01 < 1f
				&& pltStack.taskForce.commander == GameQueries.activePlayer) {
				var neededAmmo01 = 1f - pltStack.ammo01;
				var ammoCost = RefitZone.GetAmmoCost(pltStack.pltParameters, neededAmmo01);
				GameQueries.activePlayer.supplyPoints.TryConsumeSupplyPoints(ammoCost, out var consumedPoints);
				var percentCharged = consumedPoints / ammoCost;
				plc.ammo01.value = pltStack.ammo01 + neededAmmo01 * percentCharged;
			}

			return commander.platoonFactory.SpawnPlatoon(plc);
		}

		public bool IsAffordable(List<StackBase> items) {
			var totalCost = items.Sum(platoonShopItem => platoonShopItem.price);
			return totalCost <= commander.deploymentPoints.currentPoints;
		}
	}
}
