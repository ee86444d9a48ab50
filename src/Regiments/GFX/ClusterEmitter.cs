/*
 * Scatters particles over a circle around this object in timed bursts and can damage the map where
 * they land. Enabling builds the map damage data and starts a coroutine that waits delay seconds,
 * then runs cycles bursts of particlesPerCycle particles, interval seconds apart; disabling stops
 * it.
 */
using UnityEngine;
using System.Collections;
using meldefen.Fadeables;

namespace meldefen.Regiments.GFX
{
  public class ClusterEmitter : MonoBehaviour
  {
    public ParticleSystem pSys;

    public float delay = .15f;
    [Space(5)]
    public int cycles = 10;
    public int particlesPerCycle = 8;
    public float interval = 0.1f;

    [Space(5)]
    public float radius = 50f;
    public float offsetY = 0.15f;

    public bool doMapDamage = true;
    [Range(1f, 50f)]
    public float mapDamageRadius = 5f;
    public MapDamageValues mapDamVals = new MapDamageValues(1f, 1f, 0f, 1f);

    protected MapDamageData mdd;

    protected virtual void OnEnable()
    {
      mdd = new MapDamageData(mapDamVals, mapDamageRadius, true, false, true);

      StartCoroutine(EmitParticles());
    }

    protected void OnDisable()
    {
      StopAllCoroutines();
    }

    private IEnumerator EmitParticles()
    {
      // Built once per enable, so a change to interval takes effect only at the next enable.
      var wfs = new WaitForSeconds(interval);
      var ep = new ParticleSystem.EmitParams();
      yield return new WaitForSeconds(delay);
      for (int cycle = 0; cycle < cycles; cycle++)
      {
        EmitCycle(ep, cycle);
        yield return wfs;
      }
    }

    protected virtual void EmitCycle(ParticleSystem.EmitParams ep, int cycleID)
    {
      for (int ii = 0; ii < particlesPerCycle; ii++)
      {
        EmitParticle(ep, cycleID, ii);
      }
    }

    protected virtual void EmitParticle(ParticleSystem.EmitParams ep, int cycleID, int particleID)
    {
      var emitPos = transform.position.RandomizeCircular(radius).GetCoarseAlignedPosition(); //must use alignedPos as balls need to level themselves before being emitted
      ep.position = emitPos + Vector3.up * offsetY;
      pSys.Emit(ep, 1);

      // Only even particle indices damage the map: with 8 per cycle that is indices 0, 2, 4 and 6,
      // so 40 damage calls over the default 10 cycles.
      if (doMapDamage && particleID % 2 == 0)
      {
        MapDamageManager.active.ApplyMapDamage(emitPos, mdd);
      }
    }
  }
}
