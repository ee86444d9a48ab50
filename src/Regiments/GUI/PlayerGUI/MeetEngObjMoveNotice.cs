/*
 * Countdown for the MeetEng game mode. Start finds the zone manager under the game mode, and
 * Update shows the first unfinished timer in its list as minutes and seconds. When under 60 s
 * remain, the text and the highlight bar take the colour animator's ping-pong colour between white
 * and highlightColor.
 */
using meldefen.Regiments.GameModes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI
{
     public class MeetEngObjMoveNotice : MonoBehaviour
     {
          MeetEngGMZoneManager zoneMan;
          public CanvasGroup cg;
          public TextMeshProUGUI value;
          public Image highlightBar;
          public Color highlightColor;
          ColorAnimator colorAnim;
          
          void Start()
          {
               zoneMan = (GameController.active.gameMode as MeetEngGameMode).GetComponentInChildren<MeetEngGMZoneManager>();
               colorAnim = new ColorAnimator(Color.white, highlightColor, 1.5f, ColorAnimator.eMode.PingPong, false);
          }
         
          void Update()
          {
               // Without a zone manager, Update leaves the display as it is.
               if (zoneMan == null)
               {
                    return;
               }
              
               // With no timers, or only finished ones, the notice is hidden by setting alpha to
               // zero.
               if (zoneMan.timers.Count == 0)
               {
                    cg.alpha = 0;
                    return;
               }

               var timer = GetTimer();
               
               if (timer == null)
               {
                    cg.alpha = 0;
                    return;
               }               
               
               value.text = timer.GetTimeLeft_MinSecString();

               if (timer.timeLeft < 60)
               {
                    value.color = colorAnim.currentColor;
                    highlightBar.color = colorAnim.currentColor;
               }
               else
               {
                    value.color = colorAnim.colorA;
                    highlightBar.color = Color.clear;
               }
          }

          MBTimer GetTimer()
          {
               // Returns the first timer in list order that is not done, or null when every timer
               // is done.
               for (int ii = 0; ii < zoneMan.timers.Count; ii++)
               {
                    var timer = zoneMan.timers[ii];

                    if (!timer.isDone)
                    {
                         return timer;
                    }
                    
               }
                    
               return null;
          }
     }   
}
