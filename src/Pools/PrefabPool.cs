/*
 * Keeps a stock of inactive copies of one prefab for reuse. The constructor creates a holder
 * object under the given transform, plus an inactive child used only while copies are
 * instantiated, and then prefills the pool. Claiming places and activates a copy; releasing puts
 * it back under the holder, inactive. New copies are tagged with the pool's keyID and numbered by
 * pool size.
 */
using System;
using UnityEngine;
using meldefen.Regiments;
using meldefen.Regiments.SceneManagement;

namespace meldefen.Pools
{
    public class PrefabPool : Pool<GameObject, PoolItem>
    {
        public GameObject poolFolder { get; protected set; }
        /// <summary>
        /// Inactive child of poolFolder. Instantiating under it makes each copy start inactive in
        /// the hierarchy, so its components do not wake up at creation.
        /// </summary>
        private Transform hackDisableFolder;

        public PrefabPool(GameObject prefab, int cacheSize, Transform folderTr) : base(prefab)
        {
            poolFolder = new GameObject(prefab.name + "_Pool");
            poolFolder.transform.SetParent(folderTr);

            GameObject newHackFolder = new GameObject("_HackFolder");
            hackDisableFolder = newHackFolder.transform;
            hackDisableFolder.SetParent(poolFolder.transform);
            newHackFolder.SetActive(false);

            // Prefills only 2 copies when pools are globally reduced, when there is no active
            // scene, or when the active scene is a service scene.
            bool shouldReduce = GLOBALOVERRIDES.REDUCE_POOLS
                || MapLoadingController.active.activeScene == null
                || MapLoadingController.active.activeScene.isServiceScene;
            Expand(shouldReduce ? 2 : cacheSize);
        }

        public GameObject ClaimInstance(Vector3 position, Quaternion rotation, Transform parent = null, bool instantiateInWorldSpace = true)
        {
            // The parent changes only when one is given; otherwise the copy keeps its current
            // parent.
            var instance = ClaimInstance().instance;
            if(parent != null)
                instance.transform.SetParent(parent);
            if (instantiateInWorldSpace)
            {
                instance.transform.position = position;
                instance.transform.rotation = rotation;
            }
            else
            {
                instance.transform.localPosition = position;
                instance.transform.localRotation = rotation;
            }

            // Activated last, so the copy wakes up already at its final place and parent.
            instance.SetActive(true);
            return instance;
        }

        public override PoolItem ReleaseInstance(GameObject instance)
        {
            var poolItem = base.ReleaseInstance(instance);
            // With worldPositionStays set to false, the local transform values are kept instead of
            // being adjusted to the new parent.
            poolItem.instance.transform.SetParent(poolFolder.transform, false);
            poolItem.instance.SetActive(false);
            return poolItem;
        }

        protected override PoolItem AddNewInstance()
        {
            var newPoolItem = new PoolItem(AddNewObject());
            poolContents.Add(newPoolItem);
            return newPoolItem;
        }

        protected virtual GameObject AddNewObject()
        {
            var newObj = UnityEngine.Object.Instantiate(key, Vector3.zero, Quaternion.identity, hackDisableFolder); //disable folder contains hidden prefabs, doens not break hierarchy
            InstanceIDComponent idComp = newObj.GetComponent<InstanceIDComponent>();
            if (idComp == null)
                idComp = newObj.AddComponent<InstanceIDComponent>();
            idComp.sourceID = this.keyID;

            // Count is read before AddNewInstance adds the item, so names start at _0: a prefab
            // named Tank gives Tank_0, Tank_1 and so on.
            newObj.name = key.name + "_" + poolContents.Count;
            // Deactivated before leaving the inactive folder, so it stays inactive under
            // poolFolder.
            newObj.SetActive(false);
            newObj.transform.SetParent(poolFolder.transform, false);
            return newObj;
        }
    }
}
