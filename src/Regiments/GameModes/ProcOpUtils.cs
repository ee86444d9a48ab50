/*
 * Static helpers for procedural operations: the VP win check, the live VP sum taken from the
 * active zone manager and script chains, and turning elapsed hours into date and time strings.
 */
using meldefen.Regiments.MissionScript;
using meldefen.Regiments.Zones;

namespace meldefen.Regiments.GameModes
{
    public static class ProcOpUtils
    {
        public static bool DoVPCheck(ProcOpGameModeSetup gmSetup) {
            // A VP win applies only when the stage enables it and the live sum has dropped to zero
            // or below.
            return gmSetup.stageDesc.winStageByVPs && !(GetLiveVPSum() > 0);
        }

        public static int GetLiveVPSum()
        {
            // Needs the active zone manager and a ProcOpScriptChainsManager on the active game
            // mode's object.
            return WarfareUtils.GetLiveVPSum(ProcOpGMZoneManager.active.vpZones, ProcOpGameMode.active.GetComponent<ProcOpScriptChainsManager>().scriptChains);
        }

        /// <summary>
        /// Adds the hours to the fixed start date. For example, 30 hours past a midnight start
        /// gives hours "06:00" and a day one later, carrying into the month and year as DateTime
        /// does.
        /// </summary>
        public static void GetDateTimeStrings(int totalHoursPassed, out string hours, out string day, out string monthLocID, out string year)
        {
            var dt = ProcOpGlobals.active.startDate;
            dt = dt.AddHours(totalHoursPassed);
            hours = dt.Hour.ToString("00") + ":" + dt.Minute.ToString("00");
            day = dt.Day.ToString();
            year = dt.Year.ToString();
            monthLocID = ProcOpGlobals.active.MonthsLocIDs[dt.Month - 1];
        }

    }
}
