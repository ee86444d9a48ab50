/*
 * Scene-wide registry of MapPathNetwork components, reached through the static active accessor.
 * Networks add themselves on enable and remove themselves on disable; Register ignores duplicates
 * and Unregister ignores unknown entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Mapping.Markup.MapPaths
{
	[ExecuteInEditMode]
    public class MapPathNetworkManager : MonoBehaviour
    {
        //Singleton
        private static SceneSingletonAccessor<MapPathNetworkManager> ia = new SceneSingletonAccessor<MapPathNetworkManager>(false);
        public static MapPathNetworkManager active => ia.instance;
        
        
        public List<MapPathNetwork> networks=new List<MapPathNetwork>();
        
        
        
        private void OnEnable()
        {
	        // Unity's null check also matches destroyed networks, so stale entries left in the
	        // serialized list are dropped.
	        networks.RemoveAll(n => n == null);
        }
        
        /// <summary>
        /// By network
        /// </summary>
        public void Register(MapPathNetwork network)
        {
            if(networks.Contains(network)) return;
            
            networks.Add(network);
        }        
        public void Unregister(MapPathNetwork network)
        {
	        if(!networks.Contains(network)) return;
            networks.Remove(network);
        }

    }
}
