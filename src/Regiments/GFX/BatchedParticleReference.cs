/*
 * Pooled marker for a batched effect: each enable hands it to BatchedParticleManager to play,
 * Update counts up time, and after playTime seconds the object goes back to its pool.
 */
using UnityEngine;

namespace meldefen.Regiments.GFX
{
  public class BatchedParticleReference : MonoBehaviour
  {
    public GameObject effectPrefab;
    public int effectPrefabID;
    [Space(10)]
    public GameObject thisPrefab;
    public InstanceIDComponent iid;
    public float playTime;
    private float currentTime;
    private bool didRegister;

    public enum ePoolType
    {
      Standard,
      Shots,
    }
    public ePoolType poolType = ePoolType.Standard;

    private void OnEnable()
    {
      // The prefab's instance ID is cached on the first enable only and reused on later reuses of
      // this pooled object.
      if (!didRegister)
      {
        effectPrefabID = effectPrefab.GetInstanceID();
        didRegister = true;
      }

      BatchedParticleManager.active.Play(this);
      currentTime = 0f;
    }

    private void Update()
    {
      currentTime += Time.deltaTime;
      if (currentTime >= playTime)
      {
        Release();
      }
    }

    private void Release()
    {
      // Shots objects return to the shots pool, all others to the standard pool, both keyed by
      // iid.sourceID.
      if (poolType == ePoolType.Shots)
        PoolsManager.active.shotsPool.ReleaseInstance(iid.sourceID, gameObject);
      else
        PoolsManager.ReleaseInstance(iid.sourceID, gameObject);
    }
  }
}
