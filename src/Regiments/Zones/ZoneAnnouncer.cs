/*
 * Turns capture events from the sibling CapturableZone into log messages and voice reports, seen
 * from the active player's side. The CapturableZone is looked up on enable, so that component must
 * sit on the same GameObject.
 */
using meldefen.Regiments.Audio;
using UnityEngine;

namespace meldefen.Regiments.Zones
{
	/// <summary>
	/// Handles Zone game messages/voices announcements.
	/// </summary>
	public class ZoneAnnouncer : ZoneInfrastructureBase
	{
		private CapturableZone capZone;

		#region Initialization

		private void OnEnable()
		{
			// The component is looked up again on every enable, and OnDisable unsubscribes from
			// this same instance.
			capZone = GetComponent<CapturableZone>();
			capZone.ZoneBeingCapturedEvent += ZoneBeingCapturedHandler;
			capZone.ZoneCapturedEvent += ZoneCapturedHandler;
		}

		private void OnDisable()
		{
			capZone.ZoneBeingCapturedEvent -= ZoneBeingCapturedHandler;
			capZone.ZoneCapturedEvent -= ZoneCapturedHandler;
		}

		#endregion

		#region Announcer

		/// <summary>
		/// Silent captures report nothing. A warning is logged only while the zone still belongs to
		/// the player's side.
		/// </summary>
		private void ZoneBeingCapturedHandler(CapturableZone zone, eSides prevSide, eSides curSide, bool isSilent)
		{
			if (isSilent)
			{
				return;
			}

			if (prevSide == GameQueries.activePlayer.side)
			{
				GameLogManager.AddMessage(new GameLogMessage(eLogActionTypes.SectorBeingCaptured, core.displayName, curSide, core.position));
			}
		}

		/// <summary>
		/// A gain is checked before a loss. A capture between two other sides yields no report at
		/// all.
		/// </summary>
		private void ZoneCapturedHandler(CapturableZone zone, eSides prevSide, eSides curSide, bool isSilent)
		{
			if (isSilent)
			{
				return;
			}

			if (curSide == GameQueries.activePlayer.side)
			{
				AnnouncerReportsManager.active.AddVoiceReport(eVoiceReportTypes.Announcer_ZoneCaptured,	eVoiceReportNationality.American);
				GameLogManager.AddMessage(new GameLogMessage(eLogActionTypes.SectorCaptured, core.displayName, curSide, core.position));
			}
			else if (prevSide == GameQueries.activePlayer.side)
			{
				AnnouncerReportsManager.active.AddVoiceReport(eVoiceReportTypes.Announcer_ZoneLost,	eVoiceReportNationality.American);
				GameLogManager.AddMessage(new GameLogMessage(eLogActionTypes.SectorLost, core.displayName, curSide, core.position));
			}
		}

		#endregion
	}
}
