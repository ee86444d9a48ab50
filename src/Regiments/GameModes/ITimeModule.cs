/*
 * Exposes read-only timing state: a limit in minutes, display time values, elapsed and real
 * elapsed time, and critical and done flags.
 */
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public interface ITimeModule
    {
        float timeLimitMins { get; }
        float displayTime { get; }
        float displayTimeT { get; }
        bool isCritical { get; }
        bool isDone { get; }
        float timePassed { get; }
        float realTimePassed { get; }
    }
}
