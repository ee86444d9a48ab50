/*
 * Stores the shared sprites and read/unread colors for op log entries, reached through the static
 * active property. PhaseReportOpLog takes opSprite from here and picks colorRead or colorUnread by
 * each entry's isRead flag.
 */
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class OpLogElements : MonoBehaviour
    {
        #region CLASSES
        [System.Serializable]
        public class SpriteRecord
        {
            public string hint;
            public Sprite sprite;
        }
        #endregion

        #region VARIABLES
        private static SingletonAccessor<OpLogElements> ia = new SingletonAccessor<OpLogElements>(true);

        public Sprite vpSprite;
        public Sprite opSprite;
        public Sprite epSprite;
        public Sprite spSprite;

        public Sprite msgUnread;
        public Sprite msgRead;
        /// <summary>
        /// Tint for an envelope icon while its entry is unread; colorRead takes its place once
        /// isRead is set.
        /// </summary>
        public Color colorUnread;
        public Color colorRead;
        [Space(10f)]
        public Sprite nodeEventPositive;
        public Sprite nodeEventNegative;
        #endregion

        #region PROPERTIES
        public static OpLogElements active => ia.instance;
        #endregion
    }
}
