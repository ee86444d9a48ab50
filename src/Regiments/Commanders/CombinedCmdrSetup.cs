/*
 * Bundles everything needed to set up one commander: its setup asset, side, force setup, income,
 * and optional income and AI difficulty modifiers. The first constructor rejects a null setup,
 * force setup or income, creates default income modifiers and leaves the AI modifiers null. The
 * second constructor chains to the first and then overwrites both modifier fields with its own
 * arguments.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace meldefen.Regiments.Commanders {

	[System.Serializable]
	[UsedImplicitly]
	public class CombinedCmdrSetup {

		public CommanderSetupParametersBase cmdrSetup;

		public eSides side;

		public ForceSetupParameters forceSetup;

		public IncomeParameters income;

		public IncomeModifiers incomeMods;

		public AIDifficultyModifiers aiDiffMods;

		public CombinedCmdrSetup(
			CommanderSetupParametersBase cmdrSetup,
			eSides side,
			ForceSetupParameters forceSetup,
			IncomeParameters income,
			string additionalID = null) {

			this.cmdrSetup = cmdrSetup ?? throw new System.ArgumentNullException(nameof(cmdrSetup));
			this.side = side;
			this.forceSetup = forceSetup ?? throw new System.ArgumentNullException(nameof(forceSetup));
			this.income = income ?? throw new System.ArgumentNullException(nameof(income));
			this.additionalID = additionalID;

			incomeMods = new IncomeModifiers();
			aiDiffMods = null;
		}

		public CombinedCmdrSetup(
			CommanderSetupParametersBase cmdrSetup,
			eSides side,
			ForceSetupParameters forceSetup,
			IncomeParameters income,
			IncomeModifiers incomeMods,
			AIDifficultyModifiers aiDiffMods = null,
			string additionalID = null)
			: this(cmdrSetup, side, forceSetup, income, additionalID) {

			// Replaces the default created by the chained constructor, so passing null here leaves
			// incomeMods null.
			this.incomeMods = incomeMods;
			this.aiDiffMods = aiDiffMods;
		}

		[HideInInspector]
		public string additionalID;

		[Range(0, 10)]
		public int RegLevel_TAs = 1;

	}
}
