/*
 * Marks an exit zone with its target stage, limited to 0–6 by the inspector, and a text ID.
 */
using System;
using UnityEngine;

namespace meldefen.Mapping.GPPoints
{
    public class ExitZoneComponent : MonoBehaviour
    {
        [Range(0, 6)]
        public int exitToStage = 1;
        public string exitLocID = "To Next Stage";
    }
}
