/*
 * Queued message box that shows one CommsMessage at a time. Callers build CommsMessage objects and
 * pass them to AddMessage. Update counts down the lifetime of the message on screen, clears it
 * when time runs out, and in the same frame pulls the next message from the queue. The unread
 * badge counts only the messages still waiting in the queue, not the one on screen. Whether the
 * panel is visible is set only through the canvas group's alpha, raycast and interactable flags.
 */
using System.Collections.Generic;
using meldefen.Regiments.Audio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace meldefen.Regiments.GUI.PlayerGUI
{
    /// <summary>
    /// Data for one message. The timestamp is taken from game time when the message is constructed,
    /// not when it is shown.
    /// </summary>
    public class CommsMessage
    {
        public Sprite portrait;
        public Color headerColor;
        public string header;
        public string message;
        public string timeStamp;
        public float timeLeft;

        public CommsMessage(Sprite portrait, Color headerColor, string header, string message, bool isTimeLimited = true)
        {
            this.headerColor = headerColor;
            this.portrait = portrait;
            this.header = header;
            this.message = message;
            // Time-limited messages get a 30 s lifetime. Others get positive infinity, which
            // Update treats as never expiring.
            timeLeft = isTimeLimited ? 30f : float.PositiveInfinity;

            timeStamp = GameTime.active.GetPrintableGameSpan();
        }
    }

    public class CommsPanel : MonoBehaviour
    {
        private static SceneSingletonAccessor<CommsPanel> ia = new SceneSingletonAccessor<CommsPanel>();
        public static CommsPanel active { get => ia.instance; }

        public Image portrait;
        public Image headerBkg;
        public GameObject unreadMsgGO;
        public TextMeshProUGUI timestamp;
        public TextMeshProUGUI header;
        public TextMeshProUGUI message;
        public TextMeshProUGUI unreadMsgCount;
        public TextMeshProUGUI timeLeft;
        
        public AudioClip newMsgSound;
        public AudioClip msgDismissedSound;
        AudioSource audioSource;
        
        Queue<CommsMessage> msgQueue;
        CommsMessage currentMessage;
        CanvasGroup canvasGroup;

        void Awake()
        {
            // The queue is created here, so AddMessage must not be called before this Awake has
            // run.
            msgQueue = new Queue<CommsMessage>();
            canvasGroup = GetComponent<CanvasGroup>();
            audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.priority = 16;
            
        }

        void Start()
        {
            // The panel starts hidden, and no dismissal sound plays because no message is current
            // yet.
            ClearMessage();
        }

        void Update()
        {
            audioSource.volume = SettingsManager.active.audioSettings.MasterVolume;
            
            if (currentMessage != null)
            {
                if (currentMessage.timeLeft == float.PositiveInfinity)
                {
                    timeLeft.text = null;
                }
                else
                {
                    // Time.deltaTime is scaled, so the countdown stops while the time scale is
                    // zero.
                    currentMessage.timeLeft -= Time.deltaTime;
                    // CeilToInt rounds up; for example, 29.2 s left shows as 30.
                    timeLeft.text = $"Skipping in " + Mathf.CeilToInt(currentMessage.timeLeft).ToString() + "...";
                    if (currentMessage.timeLeft <= 0)
                    {
                        ClearMessage();
                    }    
                }
            }

            // This runs after the expiry check, so an expired message is replaced within the same
            // frame.
            if (currentMessage == null && msgQueue.Count > 0)
            {
                SetMessage(msgQueue.Dequeue());
                UpdateUnreadCount();
            }
        }

        public void AddMessage(CommsMessage msg)
        {
            msgQueue.Enqueue(msg);
            audioSource.PlayOneShot(newMsgSound);
            UpdateUnreadCount();
        }

        void UpdateUnreadCount()
        {
            // The badge shows the number of waiting messages and is hidden when the queue is
            // empty.
            unreadMsgCount.text = msgQueue.Count.ToString();
            unreadMsgGO.SetActive(msgQueue.Count != 0);
        }

        void SetMessage(CommsMessage msg)
        {
            currentMessage = msg;
            
            portrait.sprite = msg.portrait;
            timestamp.text = msg.timeStamp;
            timestamp.color = msg.headerColor._Mult(0.9f);
            header.text = msg.header;
            header.color = msg.headerColor;
            headerBkg.color = msg.headerColor._Mult(0.6f);
            message.text = msg.message;
                        
            canvasGroup.alpha = 1f;
            canvasGroup.blocksRaycasts = true;
            canvasGroup.interactable = true;            
        }
        
        public void ClearMessage()
        {

            // The dismissal sound plays only when a message was actually on screen.
            if (currentMessage != null)
            {
                audioSource.PlayOneShot(msgDismissedSound);
            }
            
            canvasGroup.alpha = 0f;
            canvasGroup.blocksRaycasts = false;
            canvasGroup.interactable = false;
            currentMessage = null;
        }
    }
    
    
}
