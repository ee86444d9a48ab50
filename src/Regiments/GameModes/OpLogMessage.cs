/*
 * Base for op log entries. Each subclass fills the full display itself, while this base writes the
 * envelope's phase line from phase and timeString.
 */
using meldefen.Localization;

namespace meldefen.Regiments.GameModes
{
    public abstract class OpLogMessage
    {
        public int phase = -1;
        public string timeString = "";
        public bool isRead;
        public bool isImportant;
        public bool displayPhase = true;

        public abstract void ApplyTo(OpLogMessageDisplay msgDisplay);
        virtual public bool useMsgDisplay => true;

        virtual public void ApplyTo(OpLogEnvelope envelope)
        {
            if (displayPhase)
            {
                // Phase is zero-based and shown one higher, so phase 0 reads as phase 1.
                envelope.phaseTime.text = LocalizationManager.GetString("LS_WFPhase", " ", (phase + 1).ToString(), " ", timeString);
            }
            else
            {
                envelope.phaseTime.text = "";
            }
        }
    }
}
