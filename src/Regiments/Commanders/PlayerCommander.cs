/*
 * Commander driven by the local player. It keeps the current platoon selection, holds its
 * engineering, supply and operation point controllers, and registers itself as
 * GameQueries.activePlayer on Awake. The controller fields are filled in by
 * PlayerSetupParameters.AddSpecificComponents. Init then configures the engineering and supply
 * controllers from the income parameters.
 */
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.Commanders {
	public class PlayerCommander : Commander {

		[HideInInspector]
		public PlatoonsList selection = new PlatoonsList();

		[HideInInspector]
		public PlatoonCore refOnlySelection;

		[HideInInspector]
		public EngineeringPointsController engPoints;

		[HideInInspector]
		public SupplyPointsController supplyPoints;

		[HideInInspector]
		public OperationPointsController operationPoints;

		public virtual bool hasGroupSelected {
			get {
				return selection.Count > 0;
			}
		}

		public override void Init(System.Collections.Generic.List<TaskForceParameters> purchasedTFs, System.Collections.Generic.List<TaskForceParameters> availableTFs, IncomeParameters incomeParameters, CamoParameters camoParams, DecalParameters decalParams, eCoalitions coalition, IncomeModifiers incomeMods = null) {
			base.Init(purchasedTFs, availableTFs, incomeParameters, camoParams, decalParams, coalition, incomeMods);

			// Unlike supplyPoints below, engPoints has no null check, so it must be assigned
			// before Init runs.
			engPoints.SetParams(incomeParameters.maxEP);
			if(supplyPoints != null) { // To not mess up other outside-of-game scenes
				supplyPoints.SetIncome(incomeParameters);
			}
		}

		protected override Color GetColor() {
			var isBlue = SessionColors.active.IsPlayerBlue();
			return isBlue ?
				SessionColors.active.playerNATOColor
				: SessionColors.active.playerWPColor;
		}

		protected override void PlatoonRemovedHandler(PlatoonCore platoon, PlatoonDeathEventData pded) {
			// Platoons belonging to other commanders are ignored. For this commander's own
			// platoons, the base handling runs first and the platoon is then dropped from the
			// selection.
			if(platoon.commander != this) {
				return;
			}

			base.PlatoonRemovedHandler(platoon, pded);

			selection.Remove(platoon);
		}

		protected override void Awake() {
			base.Awake();
			GameQueries.activePlayer = this;
		}

		void Update() {
			selection.UpdateCenterOfMass();
		}

	}
}
