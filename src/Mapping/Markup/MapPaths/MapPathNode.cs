/*
 * A scene marker for one path node: it stores a color and exposes its world and local position. It
 * tells the parent MapPathNetwork when it is destroyed and draws a gizmo scaled by view distance,
 * filled when selected and outlined otherwise.
 */
using UnityEngine;

namespace meldefen.Mapping.Markup.MapPaths {
    [ExecuteInEditMode]
    public class MapPathNode : MonoBehaviour
    {
        public Color color;

        public Vector3 worldPos {
            get {
                return transform.position;
            }
        }

        public Vector3 localPos {
            get {
                return transform.localPosition;
            }
        }

        public void Init( Vector3 center, Color color ) {
            transform.position = center;
            this.color = color;
        }

        /// <summary>
        /// Parents first and positions afterwards, so the node lands exactly at pos in world space.
        /// A null parent leaves it at the scene root.
        /// </summary>
        public static MapPathNode MakeMapPoint( Vector3 pos, Color color, Transform parent = null ) {
            GameObject pointGo = new GameObject( "Node_" + WPUtils.GetRandomID() );
            pointGo.transform.SetParent( parent );

            MapPathNode node = pointGo.AddComponent<MapPathNode>();
            node.Init( pos, color );
            return node;
        }

        /// <summary>
        /// Keeps the parent network's node list in step when a node object is deleted.
        /// </summary>
        private void OnDestroy() {
            MapPathNetwork mpGen = GetComponentInParent<MapPathNetwork>();
            if ( mpGen != null ) {
                mpGen.RemoveNode( this );
            }
        }

        // this default realisation allow to check initial map paths
        public virtual void OnDrawGizmos() {
            float scale = Visualizer.GetGizmoDistScale( worldPos, 36, 6, 3000, 0 );

            if ( gameObject.IsSelected() ) {
                Visualizer.primitives( eVisType.Gizmo ).Point( worldPos, color, scale );
            } else {
                Visualizer.primitives( eVisType.Gizmo ).Circle( worldPos, color, scale * 0.8f );
            }
        }
    }
}
