/*
 * Builds company and platoon callsigns from a battalion name, a position in the stack and one of
 * five layout patterns. The stack index picks a letter or a number, and platoon callsigns add the
 * one-based stack number in front.
 */
namespace meldefen.Regiments
{
    public class StackCallsignGenerator : CallsignGeneratorBase
    {
        public enum eCoyPattern
        {
            FwdNumDot, FwdNumSlash, FwdLitSlash, FwdLitDot, FwdLitDash
        }

        protected string btlCallsign;
        protected eCoyPattern coyPattern;
        /// <summary>
        /// The constructor fills this with the capitals A to Z, from character codes 65 to 90.
        /// </summary>
        protected string alphabet;

        public StackCallsignGenerator(string btlCallsign, eCoyPattern coyPattern)
        {
            this.btlCallsign = btlCallsign;
            this.coyPattern = coyPattern;

            alphabet = "";

            for (int i = 65; i <= 90; i++)
            {
                alphabet += ((char)i).ToString(); 
            }
        }

        /// <summary>
        /// Formats by the coyPattern argument, not the stored field. Example for stack 1 with
        /// battalion Hornet: company FwdLitDot gives "B. Hornet", platoon FwdLitDot gives "2B.
        /// Hornet", and platoon FwdNumSlash gives "2 / 2 / Hornet".
        /// </summary>
        public virtual void GenerateCallsign(int stackID, eCoyPattern coyPattern, bool isCompany, out string callSign)
        {
            // Shifted to one-based so the prefix on platoon callsigns starts at 1. Stack 6 becomes
            // 7 and wraps back to letter A, giving "7A".
            stackID++;
            // The letter index cycles 0 to 5, so only the letters A to F and the numbers 1 to 6
            // appear. For example, stackID 0 gives i=0, which is "A" or number 1, and stackID 5
            // gives i=5, which is "F".
            int i = (stackID - 1) % 6;

            if (isCompany)
            {
                switch (coyPattern)
                {
                    case eCoyPattern.FwdLitDot:
                        callSign = $"{alphabet[i]}. {btlCallsign}";
                        break;
                    case eCoyPattern.FwdLitSlash:
                        callSign = $"{alphabet[i]} / {btlCallsign}";
                        break;
                    case eCoyPattern.FwdLitDash:
                        callSign = $"{alphabet[i]} - {btlCallsign}";
                        break;
                    case eCoyPattern.FwdNumDot:
                        callSign = $"{(i + 1)}. {btlCallsign}";
                        break;
                    case eCoyPattern.FwdNumSlash:
                        callSign = $"{(i + 1)} / {btlCallsign}";
                        break;
                    // Not reached for the five defined patterns; a value cast from outside the
                    // enum throws.
                    default:
                        throw new System.ArgumentException();
                }
            }
            else
            {
                switch(coyPattern)
                {
                    case eCoyPattern.FwdLitDot:
                        // Platoon forms put the one-based stack number first, and the dot form
                        // joins it straight to the letter with no separator.
                        callSign = $"{stackID}{alphabet[i]}. {btlCallsign}";
                        break;
                    case eCoyPattern.FwdLitSlash:
                        callSign = $"{stackID} / {alphabet[i]} / {btlCallsign}";
                        break;
                    case eCoyPattern.FwdLitDash:
                        callSign = $"{stackID} - {alphabet[i]} - {btlCallsign}";
                        break;
                    case eCoyPattern.FwdNumDot:
                        callSign = $"{stackID}/{(i + 1)}. {btlCallsign}";
                        break;
                    case eCoyPattern.FwdNumSlash:
                        callSign = $"{stackID} / {(i + 1)} / {btlCallsign}";
                        break;
                    default:
                        throw new System.ArgumentException();
                }
            }
        }
    }
}
