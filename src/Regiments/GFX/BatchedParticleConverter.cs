/*
 * Holds a wrapper prefab, effect GameObjects and a debug flag, plus a private record pairing a
 * particle system with an optional parent emitter.
 */
using UnityEngine;
using System.Collections.Generic;

namespace meldefen.Regiments.GFX
{
  public class BatchedParticleConverter : MonoBehaviour
  {
    public GameObject wrapperPrefab;
    public List<GameObject> effectsToConvert;
    public bool debugMode;

    private class PSysRecord
    {
      public ParticleSystem psys;
      public ParticleSystem parentEmitter;

      public PSysRecord(ParticleSystem psys, ParticleSystem parentEmitter = null)
      {
        this.psys = psys;
        this.parentEmitter = parentEmitter;
      }
    }
  }
}
