/*
 * Base for scene area components that produce GameObjects. Generate is abstract; PreGen and
 * Postprocess return empty lists unless overridden. GetAllAreasOnScene collects only the active,
 * enabled instances of one area type.
 */
using meldefen.Mapping.Markup;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Mapping
{
    public abstract class AreaBase : MapPathHolder, IMapPathHolder, IGenerateableArea
    {
        public string genName => name;
        public abstract string prefix { get; }
        public static List<T> GetAllAreasOnScene<T>() where T : AreaBase
        {
            return FindObjectsOfType<T>().Where(a => a.isActiveAndEnabled).ToList();
        }

        public abstract List<GameObject> Generate();

        public virtual List<GameObject> PreGen()
        {
            return new List<GameObject>();
        }

        public virtual List<GameObject> Postprocess()
        {
            return new List<GameObject>();
        }
    }
}
