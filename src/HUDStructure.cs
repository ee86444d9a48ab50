/*
 * Asset that lists a canvas prefab and element prefabs. Instantiate clones the canvas at the
 * origin and clones each element under it. It adds the debug list only when debug actions are
 * allowed, then returns the built canvas.
 */
using meldefen.Regiments;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen
{
    [CreateAssetMenu(menuName = "HUD Structure")]
    public class HUDStructure : ScriptableObject
    {
        public string structureName = "Canvas";
        public GameObject hudCanvas;
        [Header("Other elements")]
        public List<HUDElement> elements;

        [Header("Debug elements")]
        public List<HUDElement> debugElements;

        [Serializable]
        public class HUDElement
        {
            public GameObject element;
        }

        public GameObject Instantiate()
        {
            var container = Instantiate(hudCanvas, Vector3.zero, Quaternion.identity);
            container.name = structureName;

            foreach (var structPart in elements)
            {
                var go = Instantiate(structPart.element);
                // Renaming drops the "(Clone)" suffix Unity adds, so each child carries its
                // prefab's name.
                go.name = structPart.element.name;
                // Passing false keeps the element's local layout relative to the canvas instead of
                // its world position.
                go.transform.SetParent(container.transform, false);
            }

            if (GLOBALOVERRIDES.AreDebugActionsAllowed)
            {
                foreach (var structPart in debugElements)
                {
                    var go = Instantiate(structPart.element);
                    go.name = structPart.element.name;
                    go.transform.SetParent(container.transform, false);
                }
            }

            return container;
        }
    }
}
