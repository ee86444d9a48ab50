/*
 * Produces platoon callsigns of the form battalion name, dash, number. The battalion name comes
 * either from the caller or from a nationality list, and platoon numbers start from a random
 * value, count up on each call and wrap. The abstract base class holds the shared name lists and
 * the nationality enum.
 */
using meldefen.Regiments.Platoons;

namespace meldefen.Regiments
{
    /// <summary>
    /// Callsign generator takes doesn't require localized strings, so it overrides
    /// CallsignGeneratorBase to save time in case we end up using it for other apps.
    /// </summary>
    public class CallsignGenerator : CallsignGeneratorBase
    {
        protected string btlCallsign;
        protected int pltCounter;

        public CallsignGenerator(string btlCallsign)
        {
            // Random.Range with ints excludes the maximum, so the first number is 1 to 79.
            pltCounter = UnityEngine.Random.Range(1, 80);
            this.btlCallsign = btlCallsign;
        }

        public CallsignGenerator(eCallsignNationality nationality)
        {
            // Here the start is 0 to 79. Any nationality not matched below, including Generic,
            // uses the generic list.
            pltCounter = UnityEngine.Random.Range(0, 80);

            switch (nationality)
            {
                case eCallsignNationality.German:
                    btlCallsign = Callsigns_Btl_Ger.GetRandom();
                    break;
                case eCallsignNationality.US:
                    btlCallsign = Callsigns_Btl_US.GetRandom();
                    break;
                case eCallsignNationality.Soviet:
                    btlCallsign = Callsigns_Btl_Sov.GetRandom();
                    break;
                default:
                    btlCallsign = Callsigns_Generic.GetRandom();
                    break;
            }
        }

        public virtual void GenerateCallsign(PlatoonCore plt, out string callSign, out int callSignID)
        {
            // Example: battalion Hornet with counter 42 gives "Hornet-42" and ID 42, and the next
            // call gives 43.
            callSign = btlCallsign + "-" + pltCounter;
            callSignID = pltCounter;
            pltCounter++;
            // Wraps from 99 back to 0, so IDs stay within 0 to 99 and repeat after 100 calls on
            // the same generator.
            if (pltCounter >= 100)
                pltCounter = 0;
        }
    }

    public abstract class CallsignGeneratorBase
    {
        protected CallsignGeneratorBase() { }

        public enum eCallsignNationality
        {
            US, Soviet, German, Generic
        }

        /// <summary>
        /// Static read-only arrays are shared by every generator; readonly fixes the array
        /// reference but not its elements.
        /// </summary>
        public static readonly string[] Callsigns_Btl_US = new string[]
            {"Bulldog", "Hound", "Wasp", "Hornet", "Adder", 
                "Hammer", "Anvil", "Sword", "Talon", "Checkmate", 
                "Joker", "Vigilante", "Outlaw", "Gator", "Grizzly", 
                "Fist", "Texas", "Shamrock", "Sundance", "Zeta",
                "Torch", "Wolfram", "Voodoo"};

        public static readonly string[] Callsigns_Btl_Sov = new string[]
            {"Bereza", "Topol", "Bereg", "Tobolsk", "Murom", "Laika", 
                "Redkiy", "Nastil", "Nagar", "Jargon", "Aktsent", "Sever",
                "Lazur", "Hariton"};

        public static readonly string[] Callsigns_Btl_Ger = new string[]
            {"Kategorie", "Lebensjahr", "Erfurt", "Wohlgeruch", "Geschopf",
                "Ehrlichkeit", "Transistor", "Trauzeuge", "Stiefbruder", "Wermutwein",
                "Konigstiger"};

        public static readonly string[] Callsigns_Generic = new string[]
            { "Alpha", "Beta", "Gamma", "Delta", "Rho", "Phi",
                "Zeta", "Theta", "Eta"};
    }
}
