/*
 * Holds the shared base for report players and the VoiceReport data they play. A report is built
 * with its type, commander and nationality, then Init gives it its parameter asset and starts a
 * real-time timer. IsActual reports whether that timer is still running.
 */
using UnityEngine;

namespace meldefen.Regiments.Audio
{
   public abstract class ReportPlayerBase : MonoBehaviour
   {
      protected AudioSource radioMessageAS;

      protected VoiceReport currentReport;

      public bool isPlaying { get; protected set; }

      public abstract void PlayReport(VoiceReport report);

      /// <summary>
      /// Stops every coroutine on this component and cuts the message source; subclasses add their
      /// own cleanup on top of this.
      /// </summary>
      public virtual void Stop()
      {
         StopAllCoroutines();
         radioMessageAS.Stop();
      }
   }

   public class VoiceReport
   {
      public eVoiceReportTypes eventType { get; private set; }
      public VoiceReportParameters parameters { get; private set; }

      /// <summary>
      /// Both constructors set it from the commander's side.
      /// </summary>
      public eSides side { get; protected set; }
      public Commanders.Commander commander { get; protected set; }
      public eLogVisibilityTypes visType { get; protected set; }

      public eVoiceReportNationality nationality { get; protected set; }

      protected RTTimer actualityTimer;

      public bool alwaysActual;

      public VoiceReport(eVoiceReportTypes eventType, Commanders.Commander commander, eVoiceReportNationality nationality)
      {
         this.commander = commander;
         // Both constructors give the report player visibility.
         this.visType = eLogVisibilityTypes.Player;

         this.eventType = eventType;
         this.nationality = nationality;
      }

      /// <summary>
      /// Uses the active player as the commander.
      /// </summary>
      public VoiceReport(eVoiceReportTypes eventType, eVoiceReportNationality nationality) : this(eventType, GameQueries.activePlayer, nationality) { }

      /// <summary>
      /// Must run before IsActual, because IsActual reads the timer created here.
      /// </summary>
      public void Init(VoiceReportParameters parameters)
      {
         this.parameters = parameters;

         actualityTimer = TimerManager.active.GetRTTimer(parameters.actualityPeriodInSeconds);
      }

      public bool IsActual()
      {
         // For example, with actualityPeriodInSeconds 5 the report stays actual until that timer
         // finishes, unless alwaysActual is set.
         return alwaysActual || !actualityTimer.isDone;
      }
   }
}
