/*
 * Component exposing only a serialized list of effect GameObjects.
 */
using UnityEngine;
using System.Collections.Generic;

namespace meldefen.Regiments.GFX
{
  public class BatchedParticleCleaner : MonoBehaviour
  {
    public List<GameObject> effectsToConvert;
  }
}
