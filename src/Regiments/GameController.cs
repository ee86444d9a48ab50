/*
 * Holds the per-scene game session state: map, mode parameters and setup, the active game mode,
 * and the session outcome. Setup runs in this order: SetParameters stores the inputs, and then the
 * game mode reports itself through OnGameModeEstabilished. From then on, Update polls the mode's
 * end condition once per frame. Ending a session records the winner, result, end type and time. It
 * notifies the game mode and then the SessionFinished listeners. Then it either unloads straight
 * away or blocks input and fades to the post-battle stats canvas, where UnloadSession is expected
 * to be called later.
 */
using UnityEngine;
using System;

using meldefen.Regiments.GameModes;

using meldefen.Regiments.PostBattleReports;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.Cameras;
using meldefen.Regiments.UserActions;


namespace meldefen.Regiments
{


public class GameController : MonoBehaviour
{

    /// <summary>
    /// Returns the scene's single controller through the static accessor at the bottom of the
    /// class.
    /// </summary>
    public static GameController active 
    { 
        get 
        { 
            return ia.instance; 
        } 
    }

    #region Setup

    public GameModeParametersBase gmParams { get; protected set; }
    public GameModeSetup gmSetup { get; protected set; }
    public GameModeBase gameMode { get; protected set; }
    public MapDescriptor mapDesc { get; protected set; }
    /// <summary>
    /// timeModule and gameTimeT read through gameMode, so they can only be used after
    /// OnGameModeEstabilished has run.
    /// </summary>
    public GameModes.ITimeModule timeModule { get { return gameMode.timeModule; } }
    
    
    public float gameTimeT
    {
        get { return gameMode.timeModule.displayTimeT; }
    }

    public void SetParameters(MapDescriptor mapDesc, GameModeParametersBase gmParams, GameModeSetup gmSetup)
    {
        this.mapDesc = mapDesc;
        this.gmParams = gmParams;
        this.gmSetup = gmSetup;        
    }

    public bool isGameModeEstabilished { get; protected set; }

    public event Action GameModeEstabilished;

    /// <summary>
    /// The event fires before isGameModeEstabilished becomes true, so handlers still see the flag
    /// as false. endType defaults to EarlyExit, which is what UnloadSession reports if it runs
    /// without EndSession having set a type.
    /// </summary>
    public void OnGameModeEstabilished(GameModeBase gameMode)
    {
        this.gameMode = gameMode;
        if(GameModeEstabilished != null) GameModeEstabilished();

        isGameModeEstabilished = true;

        endType = eSessionEndType.EarlyExit;
    }
    #endregion


    #region Ending Session
    public event Action<eSessionEndType> SessionFinished;
    public event Action<eSessionEndType> SessionUnloading;

	public eSides winningSide { get; protected set; }
    public eGameResult gameResult { get; protected set; }

    public TimeReport endOfSessionTime;
    public eSessionEndType endType { get; protected set; }
    public bool isEndOfSession { get; protected set; }

    /// <summary>
    /// Switches the camera back to standard mode, then asks the game mode who won before it
    /// delegates to the full overload.
    /// </summary>
    public void EndSession(eSessionEndType endType)
    {
        CameraControlManager.active.SwitchMode(eCamControlMode.Standard, false);

        eSides winningSide;
        eGameResult gResult;

        gameMode.GetOutcome(out winningSide, out gResult);

        EndSession(winningSide, gResult, endType);
    }

    public void EndSession(eSides side, eGameResult gResult, eSessionEndType endType = eSessionEndType.ProperFinish)
    {
		this.endType = endType;
		
		isEndOfSession = true;
		
		winningSide = side;
        gameResult = gResult;

        endOfSessionTime = TimeReport.GetCurrentTimeReport();

        // The game mode is told first, and the SessionFinished subscribers afterwards.
        gameMode.OnSessionEnd(endType);

        if (SessionFinished != null)
            SessionFinished(endType);

		
        // An early exit, or a mode that skips the post-battle screen, unloads at once and never
        // blocks input.
        if (gmParams.skipPostBattleScreen || endType == eSessionEndType.EarlyExit)
        {
            UnloadSession();
            return;
        }

		UserAction.BlockInput();
        FadeGroupTransitionManager.active.TransitionTo(eCanvasMarkers.PostBattleStats);
    }

    public void UnloadSession()
    {
        if(SessionUnloading!=null)
            SessionUnloading(endType);

        gameMode.OnSessionUnloading(endType);
    }


    #endregion

    void Update()
    {
        if(gameMode == null) return;

        // The night flag is refreshed every frame, even after the session has ended.
        GameQueries.isNight = GameQueries.isInScene && (RENDERINGOVERRIDES.FORCE_NIGHT || active.gmSetup.isNight);

        // isEndOfSession is set inside EndSession, so this check makes sure the end condition
        // triggers only once.
        if(isEndOfSession) return;

        // check for end-of-session condition
        if(gameMode.CheckEndCondition())
            EndSession(eSessionEndType.ProperFinish);
    }

     static SceneSingletonAccessor<GameController> ia = new SceneSingletonAccessor<GameController>(false);
}
}
