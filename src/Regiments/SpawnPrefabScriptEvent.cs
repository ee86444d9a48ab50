/*
 * Mission script event that instantiates its prefab at this object's position when its payload
 * runs, and labels itself in the editor with the prefab name and delay.
 */
using meldefen.Regiments.MissionScript;
using UnityEngine;

namespace meldefen.Regiments {
    public class SpawnPrefabScriptEvent : ScriptEventBase {
        public GameObject prefab;

        protected override void ExecuteScriptPayload() {
            // The copy keeps the prefab's own rotation and has no parent; only its position is
            // set.
            var go = UnityEngine.Object.Instantiate(prefab);
            go.transform.position = transform.position;
        }

        protected void OnDrawGizmos() {
            if (prefab == null)
                return;

            GizmoText.DrawText(prefab.name + " (" + delay.ToString("0.0") + ")",
                transform.position, Color.green, 8, 16.0f);

            // The point and circle markers are drawn only while this object is selected.
            if (gameObject.IsSelected()) {
                Visualizer.primitives(eVisType.Gizmo).Point(transform.position, Color.green, 2.0f);
                Visualizer.primitives(eVisType.Gizmo).Circle(transform.position, Color.green, 2.0f);
            }
        }
    }
}
