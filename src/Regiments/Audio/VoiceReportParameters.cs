/*
 * A voice report asset: its event type, timing values, and sets of clips for each nationality.
 * GetRandomSound chooses a clip for a nationality and avoids playing the same index twice in a
 * row.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Audio
{
   [CreateAssetMenu(menuName = "Gameplay/Audio/VoiceReport")]
   public class VoiceReportParameters : ScriptableObject
   {
      public eVoiceReportTypes eventType;

      public float maxRepeatDelay;
      public float volumeMod = 1;

      public float actualityPeriodInSeconds;

      [System.Serializable]
      public class NationalityVoices
      {
         public eVoiceReportNationality nationality;
         public AudioClip[] sounds;
      }

      public List<NationalityVoices> natVoices;

      public AudioClip GetRandomSound(eVoiceReportNationality nationality)
      {
         AudioClip[] clips = GetSounds(nationality);

         // An empty clip array gives null; VoiceReportPlayer treats null as "skip the message".
         if (clips.Length == 0)
            return null;

         // A single clip is returned directly, since the reroll loop below could never find a
         // different index.
         if (clips.Length == 1)
            return clips[0];

         int index = Random.Range(0, clips.Length);

         // Rerolls until the index differs from the last one. With 3 clips and last index 1, only
         // 0 or 2 can come back.
         while (index == lastUsedIndex)
            index = Random.Range(0, clips.Length);

         lastUsedIndex = index;

         return clips[index];
      }

      /// <summary>
      /// There is one shared value for all nationalities in this asset, so a pick for one
      /// nationality also affects the next pick for another.
      /// </summary>
      private int lastUsedIndex = -1;

      private AudioClip[] GetSounds(eVoiceReportNationality nationality)
      {
         NationalityVoices natVoice = natVoices.Find(n => n.nationality == nationality);

         if (natVoice == null)
            return natVoices[0].sounds;

         return natVoice.sounds;
      }
   }
}
