/*
 * MapGenReport times one step: its constructor stamps the start time and registers itself with the
 * scene's MapGenReportManager, and End stamps the finish time and formats the elapsed seconds. The
 * manager keeps reports in allRecords and is looked up once by FindObjectOfType and then cached.
 * MapClickData bundles mouse-button flags, the mouse position and two hit positions, each paired
 * with a flag that says whether it is valid. MapClicker offers the same cached lookup, read-only
 * mouse state and a static MouseClicked event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace meldefen {
    [System.Serializable]
    public class MapGenReport
    {
        [Space(5)]
        public string message;
        public DateTime start;
        public DateTime end;
        /// <summary>
        /// Shows "----" until End is called.
        /// </summary>
        public string seconds = "----";

        public MapGenReport(string message)
        {
            this.message = message;
            this.start = DateTime.Now;
            // If no MapGenReportManager exists in the scene, active is null and this call throws a
            // NullReferenceException.
            MapGenReportManager.active.AddReport(this);
        }

        public void End()
        {
            this.end = DateTime.Now;
            // Formatted to one decimal place, so an elapsed time of 2.34 s is stored as "2.3".
            this.seconds = (end - start).TotalSeconds.ToString("0.0");
        }
    }

    public class MapGenReportManager : MonoBehaviour
    {
        static MapGenReportManager _active;
        public List<MapGenReport> allRecords;

        public static MapGenReportManager active
        {
            get
            {
                // The lookup repeats on every access while no manager exists, or after the cached
                // one has been destroyed, since Unity's == null is true for destroyed objects.
                if (_active == null)
                { _active = FindObjectOfType<MapGenReportManager>(); }
                return _active;
            }
        }

        public void ResetReports()
        {
            // Replaces the list, dropping all earlier reports.
            allRecords = new List<MapGenReport>();
        }

        public void AddReport(MapGenReport record)
        {
            allRecords.Add(record);
        }
    }


    public class MapClickData
    {
        public bool lmb;
        public bool mmb;
        public bool rmb;

        public Vector3 mousePos;

        public Vector3 xzPlaneHit;
        public bool hasXZhit;

        public Vector3 hitPos;
        public bool hasHit;

        public Event clickEvent;
    }

    [ExecuteInEditMode]
    public class MapClicker : MonoBehaviour
    {
        static MapClicker _active;
        public static MapClicker active
        {
            get
            {
                if (_active == null)
                { _active = FindObjectOfType<MapClicker>(); }
                return _active;
            }
        }

        public bool isMouseInScene { get; protected set; }
        public Vector3 mouseGroundPlanePos { get; protected set; }
        public bool hasGroundPlaneHit { get; protected set; }

        public static event Action<MapClickData> MouseClicked;
    }
}
