/*
 * Shared base for a soldier figure's plain parts. It holds links to the figure's sibling parts,
 * its unit, its platoon and its visual rig, so each part can reach the others directly.
 * BoidConstructor.CacheLinks fills every link when the figure is built.
 */
using meldefen.Regiments.Dismounts.Rigging;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Units;
using UnityEngine;

namespace meldefen.Regiments.Dismounts
{
    public abstract class BoidBase
    {
        [HideInInspector] public BoidCore core;
        [HideInInspector] public BoidAnims anims;
        [HideInInspector] public BoidTrench trench;
        [HideInInspector] public BoidDrawController draw;
        [HideInInspector] public BoidMPIUpdater mpi;
        [HideInInspector] public BoidAnimator animator;
        [HideInInspector] public UnitCore unit;
        [HideInInspector] public PlatoonCore platoon;
        [HideInInspector] public BoidVisualRig visualRig;

    }
}
