/*
 * Describes an AI commander as a ScriptableObject asset. AddCommander puts a SkitterCommander on
 * the given GameObject. AddSpecificComponents then attaches the Skitter helper components to that
 * commander's GameObject, adding the optional ones only when their inspector flags are set.
 * TakeSlot registers the commander as a regular one. AddSpecificComponents works on the GameObject
 * of the commander it receives, so it runs after AddCommander.
 */
using meldefen.Regiments.AI;
using meldefen.Regiments.AI.Skitter;
using UnityEngine;

namespace meldefen.Regiments.Commanders {

	[CreateAssetMenu(menuName = "Gameplay/CommanderSetup/AI")]
	public class AISetupParameters : CommanderSetupParametersBase {

		[Space(5f)] public bool enablePltPurchases = true;

		public bool enableTFPurchases = true;

		public bool enableTacAids = true;

		public bool enableSwarmOrganization = true;

		[Space(5f)] public AbstractMissionPlanner missionPlanner;

		#region Overrides
		public override Commander AddCommander(GameObject cmdrGO) {
			return cmdrGO.AddComponent<SkitterCommander>();
		}

		public override void AddSpecificComponents(Commander cmdr) {
			var cmdrGO = cmdr.gameObject;

			cmdrGO.AddComponent<SkitterAI>();
			cmdrGO.AddComponent<SkitterRoachLister>();

			if(enablePltPurchases) {
				cmdrGO.AddComponent<SkitterShoppingManager>();
			}

			if(enableTFPurchases) {
				cmdrGO.AddComponent<SkitterTFSelectionManager>();
			}

			cmdrGO.AddComponent<SkitterSwarmLister>();

			if(enableSwarmOrganization) {
				cmdrGO.AddComponent<SkitterSwarmOrganizer>();
			}

			if(enableTacAids) {
				var tao = cmdrGO.AddComponent<SkitterTacAids>();
				tao.Init(this);
			}

			// The mission emitter is added whatever the flags are, and it is handed missionPlanner
			// as it was assigned in the inspector.
			var me = cmdrGO.AddComponent<SkitterMissionEmitter>();
			me.SetMissionPlanner(missionPlanner);

			cmdrGO.AddComponent<SkitterLogisticsManager>();
		}

		public override void TakeSlot(Commander cmdr) {
			CommandersManager.active.AddRegularCommander(cmdr);
		}
		#endregion Overrides

	}
}
