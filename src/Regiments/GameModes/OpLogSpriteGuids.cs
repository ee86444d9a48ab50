/*
 * Maps GUID strings to sprites through two parallel inspector lists, with a fallback sprite for
 * unknown GUIDs, and is reached through a singleton accessor.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class OpLogSpriteGuids : MonoBehaviour
    {
        public static OpLogSpriteGuids active => ia.instance;

        public List<Sprite> sprites;
        public List<string> guids;
        public Sprite fallbackSprite;

        public bool CheckGuid(string guid) {
            return guids.Contains(guid);
        }

        private bool isMismatch => sprites.Count != guids.Count;

        /// <summary>
        /// Finds the first matching entry in guids and returns the sprite at that same index. This
        /// relies on sprites having at least as many entries as guids.
        /// </summary>
        public Sprite GetSprite(string guid) {
            int index = guids.FindIndex(0, g => g == guid);
            return index == -1 ? fallbackSprite : sprites[index];
        }

        private static SingletonAccessor<OpLogSpriteGuids> ia = new SingletonAccessor<OpLogSpriteGuids>(true);
    }
}
