#if UNITY_EDITOR
using UnityEditor;
#endif
using System;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

namespace meldefen
{
    public class GUIDGetter : MonoBehaviour
    {
        public GameObject prefab;
        public string prefabGUID;

        public ScriptableObject scriptObj;
        public string soGUID;

        void OnValidate()
        {
            GetPrefabGUID();
            GetSOGUID();
        }

        void GetPrefabGUID()
        {
            if (prefab == null) return;
            prefabGUID = GUIDManager.PrefabtoGuid(prefab);
        }

        void GetSOGUID()
        {
            if (scriptObj == null) return;
            soGUID = GUIDManager.SOtoGuid(scriptObj);
        }
    }


    [ExecuteInEditMode]
    public class GUIDManager : SerializedMonoBehaviour
    {
        static SceneSingletonAccessor<GUIDManager> ia = new SceneSingletonAccessor<GUIDManager>();
        public static GUIDManager active { get { return ia.instance; } }

        //Master directories
        public Dictionary<string, ScriptableObject> SObjDictionary;
        public Dictionary<ScriptableObject, string> SObjGuidDictionary;
        public Dictionary<string, GameObject> PrefabDictionary;
        public Dictionary<GameObject, string> PrefabGuidDictionary;


        public static string SOtoGuid(ScriptableObject so)
        {
            string id;
            if (!active.SObjGuidDictionary.TryGetValue(so, out id))
                throw new UnityException(string.Format("GUIDManager Exception: Failed to find {0}", so));
            return id;
        }


        public static string PrefabtoGuid(GameObject go)
        {
            string id;
            if (!active.PrefabGuidDictionary.TryGetValue(go, out id))
                throw new UnityException(string.Format("GUIDManager Exception: Failed to find {0}", go));
            return id;
        }

        public static ScriptableObject GuidToSO(string guid)
        {
            ScriptableObject so;
            if (!active.SObjDictionary.TryGetValue(guid, out so))
                throw new UnityException("GUIDManager Exception: Failed to find " + guid);
            return so;
        }

        public static T GuidToSO<T>(string guid) where T : ScriptableObject
        {
            ScriptableObject so;
            if (!active.SObjDictionary.TryGetValue(guid, out so))
                throw new UnityException("GUIDManager Exception: Failed to find " + guid);
            return (T)so;
        }

        public static GameObject GuidToPrefab(string guid)
        {
            GameObject prefab;
            if (!active.PrefabDictionary.TryGetValue(guid, out prefab))
                throw new UnityException("GUIDManager Exception: Failed to find " + guid);
            return prefab;
        }

        void OnEnable()
        {
        }
    }
}
