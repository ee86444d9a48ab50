/*
 * Base for lists of pooled status messages parented under this object. Subclasses provide Register
 * and Unregister. OnEnable clears the messages and all children and then registers, and OnDisable
 * unregisters. AddMessage spawns a message from the pool and keeps at most three. Update releases
 * messages whose fade has finished.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
#endregion

namespace meldefen.Regiments.GUI.WorldGUI
{
    public abstract class StatusMessagesListBase : WorldUIModuleBase {
        protected List<StatusMessage>               messages;
        [SerializeField] protected GameObject       pltStatusMessagePrefab;

        protected override void Start() {
            base.Start();
            messages = new List<StatusMessage>();
        }

        protected virtual void OnEnable() {
            Clear();
            // Also removes any child that is not in the messages list.
            transform.ClearChildren();
            Register();
        }

        protected virtual void OnDisable() {
            Unregister();
        }

        public void AddMessage(string msg, Sprite sprite, Color color) {
            var clone = PoolsManager.Instantiate(pltStatusMessagePrefab, null);
            clone.transform.SetParent(this.transform, false);
            var statMsg = clone.GetComponent<StatusMessage>();
            statMsg.SetMessage(msg, sprite, color);
            messages.Add(statMsg);

            // Keeps at most three messages; the fourth evicts the oldest entry, the first
            // one in the list.
            if (messages.Count > 3) {
                RemoveMessage(messages[0]); 
            }
        }

        public void Clear() {
            // Unity runs the first OnEnable before Start, so the list can still be null here;
            // returning early covers that.
            if (messages.IsNullOrEmpty()) {
                return;
            }

            // Walks backwards because RemoveMessage shrinks the list.
            for (int i = messages.Count - 1; i >= 0; i--) {
                RemoveMessage(messages[i]); 
            }
        }

        void Update() {
            // Backwards for the same reason: removing an entry must not skip the next one.
            for (int i = messages.Count - 1; i >= 0; i--) {
                if (messages[i].isDone) {
                    RemoveMessage( messages[i] );
                } 
            }
        }

        protected void RemoveMessage(StatusMessage message) {
            // Returns the object to the pool keyed by the prefab, then drops it from the list.
            PoolsManager.ReleaseInstance(pltStatusMessagePrefab, message.gameObject);
            messages.Remove(message);
        }

        protected abstract void Register();
        protected abstract void Unregister();
    }
}
