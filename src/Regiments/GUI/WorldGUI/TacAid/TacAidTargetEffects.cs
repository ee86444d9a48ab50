/*
 * Controls every particle system under this object. SetDuration stops each system before changing
 * its main duration, since Unity rejects duration changes on a playing system, then restarts it.
 */
using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI.TacAid
{
public class TacAidTargetEffects : MonoBehaviour
{
    ParticleSystem[] particleSystems;

    void Awake()
    {
        particleSystems = GetComponentsInChildren<ParticleSystem>();
    }

    public void Stop()
    {
        foreach( var ps in particleSystems )
            ps.Stop();
    }

    public void SetDuration( float duration )
    {
        foreach( var ps in particleSystems )
        {
            ps.Stop();
            var main = ps.main;
            main.duration = duration;
            ps.Play();
        }
    }
}
}
