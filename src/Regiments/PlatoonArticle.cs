using UnityEngine;

namespace meldefen.Regiments
{
	/// <summary>
	/// Platoon Article
	/// Wrapper class for PlatoonParameters, to make it possible to override some defaults.
	/// Instances of this class are used for platoon buying and stack generation.
	/// </summary>
	[System.Serializable]
	public class PlatoonArticle
	{
		/// <summary>
		/// Spacing keeps the parameters field visible when the label is hidden in the inspector.
		/// </summary>
		[Space(10)] // to make below still visible in inspector if using [HideLabel]
		public PlatoonParameters platoonParameters;
		// price override
		public bool useCampaignPrices;
		// unit count
		public bool overrideUnitCount;
		[Range(1, GLOBALS.MAX_PLT_SIZE)] // max number of units in a platoon if overridden
		public int unitCount;
		// initial xp
		public eVeterancy initXPlevel;
		// stack stats
		public bool isLimitedStack;
		[Range(2, 60)]
		public int unitLimit = 8;
		// voice
		public bool overrideVoice;
		public eVoiceReportNationality voiceNation;
		// camo decals 
		public bool overrideCamoDecals;
		public CamoParameters camoOverride;
		public DecalParameters decalOverride;

		#region properties
		public int price
		{
			get
			{
				if (useCampaignPrices) return platoonParameters.campaignPrice;
				else return platoonParameters.price;
			}
		}

		public int maxUnitCount
		{
			get
			{
				// Companies ignore the unit count override and always use the parameters' maximum.
				return (overrideUnitCount && !isCompany) ? unitCount : platoonParameters.maxUnitCount;
			}
		}

		private string stackAmount
		{
			get
			{
				return isLimitedStack ? ("Stacks: " + GetStackString()) : ("Stacks: --");
			}
		}
		private string GetStackString()
		{
            if (platoonParameters.isCompany)
            {
				int cs = platoonParameters.totalUnitCount;
				// Shows how many full companies fit in the limit. Example: limit 20 with 6 units
				// per company gives "3 (20/6)". A total unit count of zero would divide by zero.
				return Mathf.FloorToInt((float)unitLimit / (float)cs) + " (" + unitLimit + "/" + cs + ")";
			}
            else
            {
				// Same display for a platoon, using the possibly overridden maximum unit count.
				return Mathf.FloorToInt((float)unitLimit / (float)maxUnitCount) + " (" + unitLimit + "/" + maxUnitCount + ")";
			}
		}
		private bool isCompany { get => platoonParameters != null && platoonParameters.isCompany; }

		#endregion
	}
}
