/*
 * Owns the game, video, audio and controls settings: each is loaded from player prefs, applied,
 * saved back and announced through per-category events. Video and audio are set up in Awake, while
 * game and controls wait until the logo sequence finishes, after which isInit is set and
 * SettingsInitialized fires. Every apply stores a fresh copy of the asset it is given, so later
 * edits to the caller's object have no effect until that object is applied again. Scene hooks
 * reapply the video settings and enforce the saved resolution, and each frame the display aspect
 * ratio is cached in a static field.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using meldefen;
using meldefen.Regiments.Menu.GUI;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.Settings;
using AudioSettings = meldefen.Regiments.Settings.AudioSettings;

public class SettingsManager : GlobalBehaviour {

    #region VARS

    private static SingletonAccessor<SettingsManager> ia = new SingletonAccessor<SettingsManager>();
    public static SettingsManager active => ia.instance;

    //Events
    public Action SettingsInitialized;

    public Action GameSettingsChanged;
    public Action GameTabValuesChanged;

    public Action VideoSettingsChanged;
    public Action VideoTabValuesChanged;

    public Action AudioSettingsChanged;
    public Action AudioTabValuesChanged;

    public Action ControlsSettingsChanged;
    public Action ControlsTabValuesChanged;

    public static float ASPECT_WIDTH_RATIO = 1;

    //Properties
    public GameSettings gameSettings { get; protected set; }
    public VideoSettings videoSettings { get; protected set; }
    public AudioSettings audioSettings { get; protected set; }
    public ControlsSettings controlsSettings { get; protected set; }

    public bool isInit { get; protected set; }

    #endregion VARS

    #region GLOBAL

    /// <summary>
    /// LogoSequenceManager.active must already be set when this Awake runs, because its event is
    /// subscribed to immediately.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // WE WANT TO APPLY OUR SETTINGS ONLY AFTER THE LOGO SEQUENCE HAS COMPLETED.
        LogoSequenceManager.active.LogoSequenceFinished += LogoFinishedHandler;

        //We can have this called after the LogoSequence is finished since the video settings do not change the Awake strings.
        videoSettings = ScriptableObject.CreateInstance<VideoSettings>();
        videoSettings.LoadFromPrefs();
        ApplyVideoSettings(videoSettings);

        //Same as above. Apply VolumeSettings on app start.
        audioSettings = ScriptableObject.CreateInstance<AudioSettings>();
        audioSettings.LoadFromPrefs();
        ApplyAudioSettings(audioSettings);

        MapLoadingController.ScenePostSetUp += SceneLoadedHandler;
    }

    // Go ahead and Apply the AudioSettings and VideoSettings if they didn't get applied with a new scene to get volume working in the main menu.
    void LogoFinishedHandler()
    {
        // Game and controls settings are created only here, so gameSettings and controlsSettings
        // stay null until the logo sequence ends. Check isInit before reading them.
        gameSettings = ScriptableObject.CreateInstance<GameSettings>();
        gameSettings.LoadFromPrefs();
        ApplyGameSettings(gameSettings);

        controlsSettings = ScriptableObject.CreateInstance<ControlsSettings>();
        controlsSettings.LoadFromPrefs();
        ApplyControlsSettings(controlsSettings);
        ApplyVideoSettings(videoSettings);

        ApplyAudioSettings(audioSettings);

        isInit = true;
        SettingsInitialized?.Invoke();

        // Unsubscribing after the first call makes the handler run only once.
        LogoSequenceManager.active.LogoSequenceFinished -= LogoFinishedHandler;
    }

    /// <summary>
    /// Reapplies the current video settings on each scene activation, which also saves them to
    /// prefs and raises both video events.
    /// </summary>
    protected override void OnSceneActivated()
    {
        base.OnSceneActivated();
        ApplyVideoSettings(videoSettings);
    }

    void SceneLoadedHandler()
    {
        var vidSettingsResolutions = VideoSettings.GetValidResolutions();
        // Proceeds only when the list is non-empty and the saved index is inside it. For example,
        // 5 entries with index 5 is skipped.
        if (vidSettingsResolutions.Count > 0 && vidSettingsResolutions.Count > active.videoSettings.ResolutionsIndex)
        {
            var settingResolution = vidSettingsResolutions[SettingsManager.active.videoSettings.ResolutionsIndex];
            var currentResolution = Screen.currentResolution;

            // Screen.SetResolution is called only when width, height or refresh rate differs, so
            // no mode switch happens when the display already matches.
            if (currentResolution.width != settingResolution.width || currentResolution.height != settingResolution.height || currentResolution.refreshRate != settingResolution.refreshRate)
            {
                Screen.SetResolution(settingResolution.width, settingResolution.height, VideoSettings.GetScreenMode(SettingsManager.active.videoSettings.ScreenMode), settingResolution.refreshRate);
            }
        }
    }

    void Update()
    {
        Resolution res = Screen.currentResolution;
        int width = res.width;
        int height = res.height;
        // Recomputed every frame from the display resolution, so 1920x1080 gives about 1.778. Both
        // values are cast to float first to avoid integer division, which would give 1.
        ASPECT_WIDTH_RATIO = (float)width / (float)height;
    }

    #endregion GLOBAL

    #region SETTINGS

    /// <summary>
    /// Each Apply method replaces the stored settings with an applied copy and then raises the
    /// tab-values event before the settings-changed event.
    /// </summary>
    public void ApplyGameSettings(GameSettings newSettings)
    {
        gameSettings = ApplySettings(newSettings);
        GameTabValuesChanged?.Invoke();
        GameSettingsChanged?.Invoke();
    }

    public void ApplyVideoSettings(VideoSettings newSettings)
    {
        videoSettings = ApplySettings(newSettings);
        VideoTabValuesChanged?.Invoke();
        VideoSettingsChanged?.Invoke();
    }

    public void ApplyAudioSettings(AudioSettings newSettings)
    {
        audioSettings = ApplySettings(newSettings);
        AudioTabValuesChanged?.Invoke();
        AudioSettingsChanged?.Invoke();
    }

    public void ApplyControlsSettings(ControlsSettings newSettings)
    {
        controlsSettings = ApplySettings(newSettings);
        ControlsTabValuesChanged?.Invoke();
        ControlsSettingsChanged?.Invoke();
    }

    /// <summary>
    /// Instantiate clones the asset, so the stored object is separate from newSettings. Apply and
    /// SaveToPrefs then run on the clone, and every call creates a new ScriptableObject instance.
    /// </summary>
    T ApplySettings<T>(T newSettings) where T : SettingsBase
    {
        T copy = Instantiate(newSettings);
        copy.Apply();
        copy.SaveToPrefs();
        return copy;
    }

    #endregion SETTINGS
}
