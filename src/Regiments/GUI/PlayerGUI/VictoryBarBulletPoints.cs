/*
 * Keeps one bullet point per objective zone for one side; each point is created inactive and
 * tinted with the side colour. On request it activates the first count of them. Zones that exist
 * at Awake get points immediately, and later additions and removals are followed through
 * ZoneManager events.
 */
using System.Collections.Generic;
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI
{
    public class VictoryBarBulletPoints : MonoBehaviour
    {
        public eSides side;

        public GameObject bulletPointPrefab;

        List<GameObject> bulletPoints;
        public Transform folder;

        void Awake()
        {
            // Prefab for preview purpose
            folder.ClearChildren();

            // Existing zones go through the same handler as later additions, so both paths create
            // points the same way.
            bulletPoints = new List<GameObject>();
            ZoneManager.active.objZones.ForEach(o => { ZoneAddedHandler(o); });

            ZoneManager.active.objZones.ZoneAdded += ZoneAddedHandler;
            ZoneManager.active.objZones.ZoneRemoved += ZoneRemovedHandler;
        }

        void ZoneAddedHandler(ObjectiveZone objZone)
        {
            var bulletPointGO = Instantiate(bulletPointPrefab, folder);
            bulletPointGO.GetComponent<BulletPointController>().fill.color = side.SideToColor();
            bulletPointGO.SetActive(false);
            bulletPoints.Add(bulletPointGO);
        }

        void ZoneRemovedHandler(ObjectiveZone objZone)
        {
            if (bulletPoints.Count > 0)
            {
                // Drops the first entry whichever zone was removed, so the list count follows the
                // zone count.
                bulletPoints.RemoveAt(0);
            }
        }

        public void SetBulletCount(int count)
        {
            // Disable all bullet points
            // Then enable result number of them
            int i = 0;
            // i equals j on every pass. With 5 points and count 2, points 0 and 1 are active and
            // points 2 to 4 are inactive; a count above the list size activates them all.
            for (int j = 0; j < bulletPoints.Count; j++)
            {
                bulletPoints[j].SetActive(i < count);
                i++;
            }
        }
    }
}
