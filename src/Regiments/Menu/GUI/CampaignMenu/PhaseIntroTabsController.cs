/*
 * Runs the two tabs of the phase intro panel: the stage map and the operation log. Start registers
 * each tab with a toggle callback, prepares the highlights, shows the stage map and subscribes to
 * log changes; OnDestroy removes that subscription. When the logs change outside a scene, the
 * first change that finds unread logs opens the op log once, and every later change returns to the
 * stage map. Update blinks the op-log tab highlight and puts the unread count in the header until
 * that one automatic switch has happened.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using meldefen.Regiments.GameModes;
using meldefen.Localization;
using meldefen.Regiments.GUI;

namespace meldefen.Regiments.Menu.GUI.CampaignMenu
{
	public class PhaseIntroTabsController : MonoBehaviour
	{
    public ToggleGroup toggleGroup;

    public List<Tab> tabs;

    /// <summary>
    /// These accessors assume tabs holds the stage map at index 0 and the op log at index 1.
    /// </summary>
    public Tab stageMapTab { get { return tabs[0]; } }
    public Tab opLogTab { get { return tabs[1]; } }

    /// <summary>
    /// Index into tabs, set from toggle events; ToggleTabs shows only the tab at this index.
    /// </summary>
    private int activeTabID;

    void Start()
    {
      // Each tab gets its own list index, so ToggleChangeHandler knows which tab raised the event.
      for(int i = 0; i < tabs.Count; i++)
        tabs[i].Register( i, ToggleChangeHandler);

      blinkAnim = new ColorAnimator(Color.clear, GlobalColors.activeColor, 1f, ColorAnimator.eMode.PingPong);
      
      stageMapTab.highlight.gameObject.SetActive(false);
      opLogTab.highlight.color = Color.clear;

      SwitchToStageMap();

      // Subscribing here is paired with the unsubscribe in OnDestroy, so the shared manager holds
      // no handler from a destroyed panel.
      OpLogManager.active.LogsChanged += LogsChangedHandler;
    }

    private ColorAnimator blinkAnim;
    /// <summary>
    /// Limits the automatic jump to the op log to once per component lifetime; it also ends the
    /// blinking in Update.
    /// </summary>
    private bool autoswitchDone = false;

    void OnDestroy()
    {
      OpLogManager.active.LogsChanged -= LogsChangedHandler;
    }
        
    public void LogsChangedHandler()
    {
      if(GameQueries.isInScene)
        return;

      if(OpLogManager.active.hasUnreadOpLogs && !autoswitchDone)
      {
        SwitchToOpLog();
        autoswitchDone = true;
        return;
      }

      SwitchToStageMap();
    } //LogsChangedHandler()

    void SwitchToOpLog()
    {
      opLogTab.toggle.isOn = true;
      opLogTab.SetActive(true);
      stageMapTab.SetActive(false);
      toggleGroup.NotifyToggleOn(opLogTab.toggle, true);
    }

    void SwitchToStageMap()
    {
      stageMapTab.toggle.isOn = true;
      opLogTab.SetActive(false);
      stageMapTab.SetActive(true);
      toggleGroup.NotifyToggleOn(stageMapTab.toggle, true);
    }

    public L10NTextReplacer opLogHeader;
    void Update()
    {	
      if(GameQueries.isInScene)
        return;

      // Blinks only while unread logs exist and the automatic switch has not happened yet;
      // otherwise the highlight resets to the animator's colorA and the header shows no count.
      if(blinkAnim != null && OpLogManager.active.hasUnreadOpLogs && !autoswitchDone)
      {
        opLogTab.highlight.color = blinkAnim.currentColor;
        int unreadOpsCount = OpLogManager.active.unreadOpLogsCount;
        if(unreadOpsCount == 0)
          opLogHeader.SetID("LS_OperationLog");
        else
          opLogHeader.SetID("LS_OperationLog", " ", unreadOpsCount.ToString().Parentheses());
      }
      else
      {
        opLogTab.highlight.color = blinkAnim.colorA;
        opLogHeader.SetID("LS_OperationLog");
      }
    }

    /// <summary>
    /// The bool is not checked, so whichever toggle raised the last event decides the active tab.
    /// </summary>
    private void ToggleChangeHandler(int newActiveTabID, bool value)
    {
      activeTabID = newActiveTabID;
      ToggleTabs();
    }

    private void ToggleTabs()
    {
      for(int i = 0; i < tabs.Count; i++)
        tabs[i].SetActive(i == activeTabID);
    }
	}
}
