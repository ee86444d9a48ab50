/*
 * Holds the node points and spawn lists that DetermineParameters reads when building zones. In the
 * editor, the gizmo pass draws a text label for each node listing its name, exit, VP, OP and
 * garrison settings, and a circle for each deployment radius. The same pass recomputes the OP and
 * VP totals.
 */
using meldefen.Localization;
using meldefen.Mapping.GPPoints;
using meldefen.Regiments.Zones;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public class OpPA : PABase<NodeMapPoint>
    {
        public NodePointArray nodeArray;
        public List<ObstacleLines> obstacleLines;
        public List<NodeMapPoint> blueSpawns;
        public List<NodeMapPoint> redSpawns;

        /// <summary>
        /// OPSum and VPSum are only written by OnDrawGizmos, so they hold the totals from the most
        /// recent gizmo pass.
        /// </summary>
        public int OPSum;
        public int VPSum;

        /// <summary>
        /// Creates a child GameObject with a random suffix, adds ObstacleLines to it and appends it
        /// to obstacleLines, which must already be non-null.
        /// </summary>
        private void AddObstacleLine()
        {
            GameObject obstacleLinesGO = new GameObject("ObstacleLine_" + WPUtils.GetRandomID("0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ"));
            obstacleLinesGO.transform.SetParent(this.transform);
            ObstacleLines ol = obstacleLinesGO.AddComponent<ObstacleLines>();
            obstacleLines.Add(ol);
        }

        protected virtual void OnDrawGizmos()
        {
            // Drawing is skipped until all three references are assigned.
            if (nodeArray == null || blueSpawns == null || redSpawns == null) return; // Missing assignments
            else
            {
                // The totals are reset each pass so they do not accumulate across redraws.
                OPSum = 0; VPSum = 0;
                DrawObjectives(nodeArray.nodes, nodeArray.color);

                for (int i = 0; i < nodeArray.nodes.Count; i++)
                {
                    // String part
                    NodeMapPoint point = nodeArray.nodes[i];
                    Color color = SelectColor(point);
                    string name = "_Node";
                    // A point in both spawn lists is labelled as a blue spawn, while
                    // DetermineParameters treats it as Red.
                    if (blueSpawns.Contains(point)) name = "_BlueSpawn";
                    else if (redSpawns.Contains(point)) name = "_RedSpawn";

                    string miscInfo = "";
                    ZoneNameComponent zn = point.GetComponent<ZoneNameComponent>();
                    if (zn != null && !zn.zoneLocIDs.IsNullOrEmpty())
                    {
                        miscInfo += LocalizationManager.GetString(zn.zoneLocIDs) + " \n";
                    }

                    ExitZoneComponent ez = point.GetComponent<ExitZoneComponent>();
                    if (ez != null) { miscInfo += $"Exit {ez.exitToStage} \n"; }

                    PhaseVPComponent vpc = point.GetComponent<PhaseVPComponent>();
                    if (vpc != null) 
                    {
                        VPSum += vpc.vpData.VPPool;

                        // Hold zones show gain over pool, for example "VPs 2/10". Other gain types
                        // show the pool followed by the gain type name.
                        if (vpc.vpData.gainType == PhaseVPZoneData.eGainType.Hold) { miscInfo += $"VPs {vpc.vpData.EndPhaseGain}/{vpc.vpData.VPPool} \n"; }
                        else { miscInfo += $"VPs {vpc.vpData.VPPool} {vpc.vpData.gainType} \n"; }
                    
                    }

                    PhaseOPComponent opc = point.GetComponent<PhaseOPComponent>();
                    if (opc != null) 
                    {
                        // Unlike VPs, non-Hold OP entries show only the pool.
                        OPSum += opc.opData.OPPool;
                        if (opc.opData.gainType == PhaseOPZoneData.eGainType.Hold)
                        {
                            miscInfo += $"OPs {opc.opData.EndPhaseGain}/{opc.opData.OPPool} \n";
                        }
                        else { miscInfo += $"OPs {opc.opData.OPPool} \n"; }
                    }

                    DeploymentZoneComponent dzComp = point.GetComponent<DeploymentZoneComponent>();
                    if (dzComp != null)
                    {
                        var geo = Visualizer.primitives(eVisType.Gizmo);
                        // The deployment circle is raised 25 units above the point.
                        geo.Circle(point.worldPos + Vector3.up * 25, color, dzComp.radius);
                    }

                    // Only the first GarrisonComponent is described here, while
                    // DetermineParameters collects all of them.
                    GarrisonComponent gc = point.GetComponent<GarrisonComponent>();
                    if (gc != null)
                    {
                        // The garrison parameters name is shown only when override is enabled and
                        // the parameters are assigned.
                        string bg = gc.overrideStageGarrisonBG && gc.garrisonParams != null ? gc.garrisonParams.name : "";
                        string gargr = gc.patrolMPA != null ? "Patrol" : "Garrison";

                        miscInfo += $"{gargr} {bg} \n";
                    }

                    // name already starts with an underscore, so node 3 is labelled "WF__Node3".
                    GizmoText.DrawText($"{"WF_" + name + i.ToString() + "\n" + miscInfo}", point.worldPos, color, 12, 48);
                }

                DrawSpawns(blueSpawns, Color.blue);
                DrawSpawns(redSpawns, Color.red);
            }
        }

        /// <summary>
        /// Spawn list membership outranks the allegiance component. The tints sit 65% of the way
        /// from white to red or blue, and everything else is white.
        /// </summary>
        private Color SelectColor(NodeMapPoint node)
        {
            Color redColor = Color.Lerp(Color.white, Color.red, 0.65f);
            Color blueColor = Color.Lerp(Color.white, Color.blue, 0.65f);

            if (blueSpawns.Contains(node)) { return blueColor; }
            else if (redSpawns.Contains(node)) { return redColor; }

            InitialAllegianceComponent opc = node.GetComponent<InitialAllegianceComponent>();
            if (opc != null && opc.side == eSides.Blue)
            { return blueColor; }

            if (opc != null && opc.side == eSides.Red)
            { return redColor; }

            return Color.white;
        }
    }
}
