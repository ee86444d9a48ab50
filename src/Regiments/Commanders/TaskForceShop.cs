/*
 * Lets a commander buy task forces. Init builds a TFAvailabilityModule and one article per
 * available TaskForceParameters, and forwards the module's slot-opened event with the commander
 * attached. Adding a task force gives the commander a new TaskForce, prewarms pools for its crews,
 * platoons and tac aids, and marks a slot as occupied. OnDisable unhooks the module and removes
 * its timers.
 */
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Shopping;
using System;
using System.Collections.Generic;

namespace meldefen.Regiments.Commanders {
	public class TaskForceShop : CommanderInfrastructureBase {

		public List<TaskForceArticleInstance> taskForceArticles { get; protected set; }

		private TFAvailabilityModule tfam;

		public event Action<Commander> TFSlotOpened;

		public event Action TFArticlesListChanged;

		/// <summary>
		/// These properties read the module created in Init, so they must not be used before Init
		/// has run.
		/// </summary>
		public MBTimer availTimer => tfam.availTimer;

		public bool areFreeSlotsAvailable => tfam.areFreeSlotsAvailable;

		public bool areClosedSlotsAvailable => tfam.areClosedSlotsAvailable;

		public int freeSlotsCount => tfam.freeSlotsCount;

		void OnDisable() {
			if(tfam != null) {
				tfam.TFSlotOpened -= TFSlotOpenedHandler;
				tfam.OnDestroy();
			}
		}

		public void Init(
			List<TaskForceParameters> availableTFs,
			IncomeParameters incomeParameters,
			IncomeModifiers.eTFGainMode tFGainMode) {

			tfam = new TFAvailabilityModule(incomeParameters, tFGainMode);
			tfam.TFSlotOpened += TFSlotOpenedHandler;

			taskForceArticles = new List<TaskForceArticleInstance>();
			foreach(var rp in availableTFs) {
				taskForceArticles.Add(new TaskForceArticleInstance(rp));
			}

			TFArticlesListChanged?.Invoke();
		}

		public TaskForce BuyTFArticle(TaskForceArticleInstance selectedRegItem) {
			var reg = AddTF(selectedRegItem.parameters);

			// Only the article is flagged as bought here; no price is charged in this method.
			selectedRegItem.isBought = true;

			return reg;
		}

		public void OpenTFSlot() {
			tfam.OpenSlot();
		}

		private void TFSlotOpenedHandler() {
			TFSlotOpened?.Invoke(commander);
		}

		public TaskForce AddTF(TaskForceParameters regParams) {
			var reg = new TaskForce(commander, regParams);

			commander.AddTF(reg);

			PrewarmUnitPools(regParams);
			tfam.CloseSlot();

			return reg;
		}

		/// <summary>
		/// Readies the crew rigs, platoon pools and tac aids for everything this task force can
		/// field.
		/// </summary>
		void PrewarmUnitPools(TaskForceParameters parameters) {
			parameters.nbc_vehCrewBoidRig?.UpgradeReadiness(true);
			parameters.vehCrewBoidRig?.UpgradeReadiness(true);

			for(var i = 0; i < parameters.pltArticles.Count; i++) {
				PoolsManager.PrewarmPlatoon(parameters.pltArticles[i].platoonParameters, true, 0);
			}

			for(var i = 0; i < parameters.tacAidArticles.Count; i++) {
				parameters.tacAidArticles[i].tacAidParameters.Prewarm();
			}
		}
	}
}
