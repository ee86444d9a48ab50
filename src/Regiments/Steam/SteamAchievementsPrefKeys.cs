/*
 * Key strings for one test stat and two achievements, stored as mutable static fields.
 */
using UnityEngine;

namespace meldefen.Regiments.Steam {
	public static class SteamAchievementsPrefKeys {
		public static string StatKey_Test1 = "RegStat_TestStat";
		public static string AchKey_Test1 = "RegAch_Test1";
		public static string AchKey_CrocHunter = "RegPref_CrocHunter";
	}
}
