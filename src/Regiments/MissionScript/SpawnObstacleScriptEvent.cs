/*
 * Builds a mobility obstacle for the configured side at the single point's transform when the
 * payload runs, and keeps the result in lastSpawnedInstance. In the editor it previews the layout:
 * a faint cyan circle per section at the obstacle radius, a red circle at the radius minus 20
 * where that is positive, and the prop positions drawn as points.
 */
#region

using meldefen.Mapping.GPPoints;
using meldefen.Regiments.Zones;
using UnityEngine;

#endregion

namespace meldefen.Regiments.MissionScript {
[RequireComponent(typeof(SinglePointArray))]
public class SpawnObstacleScriptEvent : SingleCmdrScriptEventBase {
    public SinglePointArray parray { get; protected set; }

    public ObstacleParameters parameters;

    /// <summary>
    /// Overwritten on each payload run, so only the latest obstacle is held here.
    /// </summary>
    public MobilityObstacleArray lastSpawnedInstance { get; protected set; }

    protected override void Awake() {
        base.Awake();
        parray = GetComponent<SinglePointArray>();
    }

    /// <summary>
    /// Refreshes parray in the editor, so gizmos can draw before Awake has run.
    /// </summary>
    protected void OnValidate() {
        parray = GetComponent<SinglePointArray>();
    }

    protected override void ExecuteScriptPayload() {
        lastSpawnedInstance = MobilityObstacleFactory.Construct(parray.point.transform.localToWorldMatrix, parameters, side);
    }

    private void OnDrawGizmos() {
        if(parameters == null) {
            return;
        }

        // Both position lists are computed from the same world matrix that the payload passes to
        // Construct.
        var obstaclePositions = MobilityObstacleFactory.GetObstaclePositions(parameters, parray.point.transform.localToWorldMatrix);
        var propPositions = MobilityObstacleFactory.GetPropPositions(parameters, parray.point.transform.localToWorldMatrix);

        for(var i = 0; i < parameters.sectionCount; i++) {
            Visualizer.primitives(eVisType.Gizmo).Circle(
                obstaclePositions[i] + Vector3.up * 1f,
                Color.cyan / 4f,
                parameters.radius
            );
        }
        
        for(var i = 0; i < parameters.sectionCount; i++) {
            // For example, a radius of 50 gives a red circle of 30, and a radius of 20 or less
            // draws none.
            var colRadius = parameters.radius - 20f;
            if(colRadius > 0f) {
                Visualizer.primitives(eVisType.Gizmo).Circle(
                    obstaclePositions[i] + Vector3.up * 1f,
                    Color.red,
                    colRadius
                );
            }
        }

        for(var i = 0; i < parameters.visSectionCount; i++) {
            // The whole prop list is drawn on every pass, so it is drawn visSectionCount times.
            Visualizer.basics(eVisType.Gizmo).Points(propPositions, Color.cyan / 2f, 3f);
        }
    }
}
}
