/*
 * Holds the inspector-assigned list of every map and exposes the scene's instance through the
 * static active property.
 */
namespace meldefen.Regiments.Menu.GUI.SkirmishMenu
{
    using meldefen.Regiments.SceneManagement;
    using System.Collections.Generic;
    using UnityEngine;

    public class MapSelectionList : MonoBehaviour
    {
        /// <summary>
        /// Order matters here, because saved map choices are positions in this list plus one.
        /// </summary>
        public List<MapDescriptor> availableMaps;
        private static SingletonAccessor<MapSelectionList> ia = new SingletonAccessor<MapSelectionList>(false);

        public static MapSelectionList active
        {
            get
            {
                return ia.instance;
            }
        }
    }
}
