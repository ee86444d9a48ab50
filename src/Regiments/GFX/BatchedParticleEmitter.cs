/*
 * Emits one particle from each child ParticleSystem at a requested pose by moving this object
 * there first. OnEnable collects the child systems, turns off play on awake, raises each particle
 * cap and logs an error for any system not simulating in world space, as only world-space
 * particles stay where they were emitted once the object moves on.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.GFX
{
  public class BatchedParticleEmitter : MonoBehaviour
  {
    public List<ParticleSystem> pSystems;

    private ParticleSystem.EmitParams emitParams;

    private void OnEnable()
    {
      pSystems = new List<ParticleSystem>(GetComponentsInChildren<ParticleSystem>());
      emitParams = new ParticleSystem.EmitParams();

      for (int ii = 0; ii < pSystems.Count; ii++)
      {
        var psys = pSystems[ii];

        var main = psys.main;
        main.playOnAwake = false;
        main.maxParticles = 100000; //need large psys

        if (psys.main.simulationSpace != ParticleSystemSimulationSpace.World)
          Debug.LogError($"PSysEmitter Exception: Prefab {this.gameObject.name}, PSys {psys.gameObject.name} has Local simulation space");
      }
    }

    public void Emit(Vector3 position)
    {
      Emit(position, Quaternion.identity);
    }

    public void Emit(Vector3 pos, Quaternion rot, float scale = 1f)
    {
      // The move comes first because emitParams sets no position, so each particle starts from its
      // system's transform.
      SetPosRot(pos, rot);

      emitParams.startSize = scale;
      for (int ii = 0; ii < pSystems.Count; ii++)
      {
        var psys = pSystems[ii];
        psys.Emit(emitParams, 1);
      }
    }

    private void SetPosRot(Vector3 pos, Quaternion rot)
    {
      this.transform.position = pos;
      this.transform.rotation = rot;
    }

    private void Clear()
    {
      this.transform.position = Vector3.zero;
      this.transform.rotation = Quaternion.identity;
    }
  }
}
