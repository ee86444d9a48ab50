/*
 * Holds shared settings for procedural operations behind a static singleton accessor: the fixed
 * start date that elapsed hours are added to, the length of a period in hours, and twelve month
 * localization keys indexed by calendar month.
 */
using System;
namespace meldefen.Regiments.GameModes
{
    public class ProcOpGlobals : GlobalBehaviour
    {
        private static SingletonAccessor<ProcOpGlobals> ia = new SingletonAccessor<ProcOpGlobals>(false);
        public static ProcOpGlobals active
        {
            get { return ia.instance; }
        }

        public DateTime startDate => new DateTime(1989, 6, 1, 0, 0, 0);
        public int hoursInPeriod = 4;
        /// <summary>
        /// ProcOpUtils.GetDateTimeStrings indexes this with DateTime.Month minus one, so it must
        /// keep exactly twelve entries in calendar order.
        /// </summary>
        public string[] MonthsLocIDs = new[] { "LS_Month_January", "LS_Month_February", "LS_Month_March", "LS_Month_April", "LS_Month_May", "LS_Month_June", "LS_Month_July", "LS_Month_August", "LS_Month_September", "LS_Month_October", "LS_Month_November", "LS_Month_December" };
    }
}
