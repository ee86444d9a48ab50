using meldefen;
using meldefen.Regiments;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI.Extensions;
using Random = UnityEngine.Random;
using UnityEngine.EventSystems;
using Debug = UnityEngine.Debug;
using meldefen.Regiments.Units;
using Sirenix.OdinInspector;
using meldefen.Regiments.Platoons;
using MoreLinq;




#if UNITY_EDITOR
using UnityEditor;
using UnityEditor.SceneManagement;
using Object = UnityEngine.Object;
#endif

public static class WPUtils
{
    public static float DoAccelMove(float from, float to, float maxVel, ref float curVel, float accel)
    {
        return DoAccelMove(from, to, maxVel, ref curVel, accel, Time.deltaTime);
    }

    public static float DoAccelMove(float from, float to, float maxVel, ref float curVel, float accel, float deltaT)
    {
        float smoothTime = Mathf.Abs(maxVel - curVel) / accel;
        return Mathf.SmoothDamp(from, to, ref curVel, smoothTime, maxVel, deltaT);
    }

    public static Vector3 DoAccelMove(Vector3 from, Vector3 to, float maxVel, ref Vector3 curVel, float accel)
    {
        return DoAccelMove(from, to, maxVel, ref curVel, accel, Time.deltaTime);
    }

    public static Vector3 DoAccelMove(Vector3 from, Vector3 to, float maxVel, ref Vector3 curVel, float accel, float deltaT)
    {
        float smoothTime = Mathf.Abs(maxVel - curVel.magnitude) / accel;
        return Vector3.SmoothDamp(from, to, ref curVel, smoothTime, maxVel, deltaT);
    }

    public static void RecordUndo(string opname, params UnityEngine.Object[] undoObjects)
    {
#if UNITY_EDITOR
        Undo.RecordObjects(undoObjects, opname);
#endif
    }


    public static void ReportRT(int resX, int resY, string hint)
    {
        var size = Mathf.Max(resX, resY);
        if (GLOBALOVERRIDES.AreDebugActionsAllowed || size > 5000)
        {
            string msg = String.Format("Creating RT ({0} : {1}) at {2}", resX, resY, hint);
        }
    }

    public static List<T> FindByInterface<T>()
        {
        List<T> ls = new();

        Scene s = SceneManager.GetActiveScene();
        foreach (GameObject rootGo in s.GetRootGameObjects())
            foreach (var t in rootGo.GetComponentsInChildren<T>())
                ls.Add(t);

        return ls;
        }

    public static void ExecuteOnScene(GameObject sceneObject, Action action)
    {
        ExecuteOnScene(sceneObject.scene, action);
    }

    public static void ExecuteOnScene(Scene scene, Action action) //InRuntime NI
    {
        throw new UnityException("Failed to Execute on This Scene: Not in editor"); 
    }

    public static bool isEditor => Application.isEditor;
    public static bool isBuild => !Application.isEditor;
    public static bool isEditMode => Application.isEditor && !Application.isPlaying;
    public static bool isGameMode => Application.isEditor && Application.isPlaying;

    public static T DoWithSeed<T>(int seed, Func<T> function)
    {
        Random.State state = Random.state;
        Random.InitState(seed);
        T retVal = function();
        Random.state = state;

        return retVal;
    }

    public static float RandomWithSeed(int seed)
    {
        return DoWithSeed(seed, () => Random.value);
    }

    #region InstantiationInCanvas
    public static GameObject InstantiateAndAttachToFadeGroup(GameObject prefab, eCanvasMarkers canvas)
    {
        GameObject fadeGroup = FadeGroupMarkerManager.GetGO(canvas);
        return Instantiate( prefab, fadeGroup, false);
    }

    public static GameObject InstantiateAndAttachToStructure(GameObject prefab, eStructureMarkers structure)
    {
        GameObject structureGO = StructMarkerManager.GetGO(structure, false);
        return Instantiate( prefab, structureGO, false);
    }

    public static void AttachToFadeGroup(GameObject go, eCanvasMarkers canvas)
    {
        var group = FadeGroupMarkerManager.GetGO(canvas);
        go.transform.SetParent(group.transform, false);
    }

    public static void AttachToStructure(GameObject go, eStructureMarkers structure)
    {
        var structGO = StructMarkerManager.GetGO(structure, false);
        go.transform.SetParent(structGO.transform, false);
    }
    #endregion

    public static GameObject Instantiate(GameObject prefab, GameObject parent, bool worldPosStays = false)
    {
        return Instantiate(prefab, parent.transform, worldPosStays);
    }

    public static GameObject Instantiate(this GameObject prefab, Transform parent, bool worldPosStays = false)
    {
        var newObj = MonoBehaviour.Instantiate(prefab, parent, worldPosStays);
        newObj.name = prefab.name;
        return newObj;
    }

    public static GameObject Instantiate(this GameObject prefab)
    {
        var newObj = MonoBehaviour.Instantiate(prefab);
        newObj.name = prefab.name;
        return newObj;
    }

    public static GameObject Instantiate(this GameObject prefab, Vector3 pos, Quaternion rot, Transform parent = null)
    {
        var newObj = MonoBehaviour.Instantiate(prefab, pos, rot, parent);
        newObj.name = prefab.name;
        return newObj;
    }

    public static GameObject InstantiateUI(GameObject prefab, Transform parent = null, bool instantiateInWorldSpace = true)
    {
        var newObj = MonoBehaviour.Instantiate(prefab, parent, instantiateInWorldSpace);
        newObj.name = prefab.name;
        newObj.transform.localPosition = Vector3.zero;
        newObj.transform.localRotation = Quaternion.identity;
        newObj.transform.localScale = Vector3.one;
        return newObj;
    }

    private static void ProcessChild<T>(Transform aObj, ref List<T> aList) where T : Component
    {
        T comp = aObj.GetComponent<T>();
        if (comp != null)
            aList.Add(comp);
        foreach (Transform child in aObj)
            ProcessChild(child, ref aList);
    }

    public static Vector3[] PathToLocalSpace(Vector3[] worldspacePath, Transform transform)
    {
        var localPath = new Vector3[worldspacePath.Length];

        for (int i = 0; i < worldspacePath.Length; i++)
        {
            localPath[i] = transform.InverseTransformPoint(worldspacePath[i]);
        }

        return localPath;
    }

    public static float GetDistanceToCurrentCamera(Vector3 refPos)
    {
        if (Camera.current != null)
            return Camera.current.transform.position.DistTo(refPos);
        return 0;
    }


    public static float HorizontalAngle(this Vector3 vecA, Vector3 vecB)
    {
        return Vector3.Angle(vecA._XZ(), vecB._XZ());
    }

    public static Quaternion LookRotation(this Vector3 direction)
    {
        if (direction.sqrMagnitude == 0)
            return Quaternion.identity;
        return Quaternion.LookRotation(direction, Vector3.up);
    }

    public static Quaternion HorizontalLookAt(this Vector3 direction)
        {
        if (direction == Vector3.zero)
            return Quaternion.identity;
        return Quaternion.LookRotation(direction)._Y();
        }

    public static Quaternion VerticalRotation(Quaternion rotation)
    {
        return Quaternion.Euler(rotation.eulerAngles.x, 0f, 0f).GetNormalized();
    }

    public static Quaternion VerticalLookAt(Vector3 direction)
    {
        if (direction == Vector3.zero)
            return Quaternion.identity;
        return VerticalRotation(Quaternion.LookRotation(direction));
    }

    public static float HorizontalDistance(this Vector3 posA, Vector3 posB)
    {
        return Mathf.Sqrt(((posB.x - posA.x) * (posB.x - posA.x)) + ((posB.z - posA.z) * (posB.z - posA.z)));
    }

    /// <summary>
    /// Строит прямоугольник и проверяет заданную точку на вхождение в него
    /// </summary>
    /// <param name="point">Точка, которую нужно проверить</param>
    /// <param name="rectStart">Одна из углов прямоугольника</param>
    /// <param name="rectEnd">Угол, противоположный rectStart</param>
    /// <param name="orientationXY">Какие координаты использовать, XY или XZ</param>
    /// <returns>Возвращает true, если проверяемая точка вхооит в прямоугольник</returns>
    public static bool IsInsideRectangle(Vector3 point, Vector3 rectStart, Vector3 rectEnd, bool orientationXY)
    {
        float x1 = rectStart.x;
        float x2 = rectEnd.x;
        float z1 = orientationXY ? rectStart.y : rectStart.z;
        float z2 = orientationXY ? rectEnd.y : rectEnd.z;
        float width = System.Math.Abs(x1 - x2);
        float height = System.Math.Abs(z1 - z2);

        bool swappedX = (x1 > x2);
        bool swappedZ = (z1 > z2);

        var newOrigin = new Vector2(point.x, orientationXY ? point.y : point.z);
        var rect = new Rect(swappedX ? x2 : x1, swappedZ ? z2 : z1, width, height);
        return rect.Contains(newOrigin, true);
    }

    // Возвращает +1, если вектор vectorA находится слева от вектора <Direction>
    // Возвращает -1, если вектор vectorA находится справа от вектора <Direction>
    // Возвращает 0, если векторы лежат на одной линии
    public static int GetAngleSign(Vector3 vectorA, Vector3 vectorB)
    {
        var cross = Vector3.Cross(vectorA, vectorB);

        if (cross.y < 0)
            return (-1);
        else if (cross.y == 0)
            return (0);   // on line
        else
            return (+1);
    }


    public static T SelectRandomElementWeighted<T>(this IList<T> elements, IList<float> weigths)
    {
        return SelectRandomElementWeighted(elements, weigths, weigths.Count);
    }

    /// <summary>
    /// Returns a weighted random element.
    /// </summary>
    /// <param name="elements">The elememts themselves.</param>
    /// <param name="weights">The weights of the elements.</param>
    /// <param name="count">The count of the elements.</param>
    /// <param name="T">The type of the elements</param>
    /// <returns>Current instance of Item T based on weight</returns>
    public static T SelectRandomElementWeighted<T>(IList<T> elements, IList<float> weights, int count)
    {
        float totalweight = 0;

        for (int i = 0; i < count; i++)
            totalweight += weights[i];

        float rndweight = UnityEngine.Random.Range(0, totalweight);
        float tmpweight = 0;

        for (int i = 0; i < count; i++)
        {
            tmpweight += weights[i];

            if (tmpweight >= rndweight)
                return elements[i];
        }

        throw new ArgumentException("Weigthed Random selection failed");
    }


    public static float Transfer(ref float from, float transferVal)
    {
        float val = Mathf.Clamp(transferVal, 0, from);
        from -= val;
        return val;
    }

    public static float HorizontalBellCurve(System.Random rnd)
    {
        return (float)((Math.Pow(rnd.NextDouble() * 2 - 1, 3) / 2) + 0.5);
    }

    public static List<Vector3> GetRandomPointsInCircleXZ(Vector3 center, float radius, int count)
    {
        var points = new List<Vector3>();
        for (int i = 0; i < count; ++i)
        {
            var point = (Random.insideUnitSphere)._XZ() * radius + center;
            points.Add(point);
        }
        return points;
    }

    public static Vector3 RandomizePosition(this Vector3 position, float rangeX, float rangeZ)
    {
        return RandomizePosition(position, rangeX, 0, rangeZ);
    }

    public static Vector3 RandomizePosition(Vector3 position, float rangeX, float rangeY, float rangeZ)
    {
        float diffX = Random.Range(-rangeX, rangeX);
        float diffY = Random.Range(-rangeY, rangeY);
        float diffZ = Random.Range(-rangeZ, rangeZ);
        return new Vector3(position.x + diffX, position.y + diffY, position.z + diffZ);
    }

    public static Vector3 GetRandomPointOnBitmap(Texture2D bitmap)
    {
        var result = RandomizePosition(new Vector3(bitmap.width / 2f, 0, bitmap.height / 2f), bitmap.width / 2f, bitmap.height / 2f);

        return result;
    }

    public static int RandomizeValue(int value, float divergencePercent)
    {
        return (int)Random.Range(((value * (100f - divergencePercent)) / 100f), ((value * (100f + divergencePercent)) / 100f));
    }

    public static float RandomizeValue(float value, float divergencePercent)
    {
        return Random.Range(((value * (100f - divergencePercent)) / 100f), ((value * (100f + divergencePercent)) / 100f));
    }

    /// <summary>
    /// Returns -1 or 1 with 50% chance
    /// </summary>
    /// <returns></returns>
    public static float RandomSign()
    {
        return Random.value > 0.5 ? 1 : -1;
    }

    public static Quaternion RandomHorizontalRotation()
    {
        return Quaternion.Euler(0, Random.Range(0, 360), 0);
    }

    public static float Spring(float from, float to, float t)
    {
        t = Mathf.Clamp01(t);
        t = (Mathf.Sin(t * Mathf.PI * (.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + (1.2f * (1f - t)));
        return from + (to - from) * t;
    }

    public static Vector3 Spring(Vector3 from, Vector3 to, float t)
    {
        return new Vector3(Spring(from.x, to.x, t), Spring(from.y, to.y, t), Spring(from.z, to.z, t));
    }

    public static Quaternion Spring(Quaternion from, Quaternion to, float t)
    {
        return Quaternion.Euler(Spring(from.eulerAngles.x, to.eulerAngles.x, t), Spring(from.eulerAngles.y, to.eulerAngles.y, t), Spring(from.eulerAngles.z, to.eulerAngles.z, t));
    }

    public static T GetClosestObjectOfType<T>(T referenceObject) where T : MonoBehaviour
    {
        var allObjectsOfType = MonoBehaviour.FindObjectsOfType<T>().ToList();

        return GetClosestObjectOfType(referenceObject, allObjectsOfType);
    }

    public static T GetClosestObjectOfType<T>(T referenceObject, IEnumerable<T> objectsToSearchAmong) where T : MonoBehaviour
    {
        if (referenceObject == null)
            throw new Exception("Reference object is null!");

        return GetClosestObjectOfType(referenceObject.transform.position, objectsToSearchAmong);
    }

    public static T GetClosestObjectOfType<T>(Vector3 referencePosition, IEnumerable<T> objectsToSearchAmong) where T : MonoBehaviour
    {
        if (objectsToSearchAmong.Count() == 0)
            return null;

        return objectsToSearchAmong.MinBy(obj => obj.transform.position.DistTo(referencePosition));
    }

    // Rotation

    public static Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles)
    {
        Vector3 dir = point - pivot;
        dir = Quaternion.Euler(angles) * dir;
        point = dir + pivot;
        return point;
    }

    public static Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, float degrees)
    {
        return RotatePointAroundPivot(point, pivot, new Vector3(0.0f, degrees, 0.0f));
    }

    public static string GetRandomID(string CharList = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ")
    {
        DateTime RIGHTNOW = System.DateTime.UtcNow;
        char[] charArray = CharList.ToCharArray();
        long targetBase = charArray.Length;
        Stack<char> clueStack = new Stack<char>();
        long sum = 1000000000000 + RIGHTNOW.Millisecond * 1000000000L + RIGHTNOW.DayOfYear * 1000000L + RIGHTNOW.Hour * 10000L + RIGHTNOW.Minute * 100L + RIGHTNOW.Second + Random.Range(0, 10000);

        while (sum != 0)
        {
            clueStack.Push(charArray[sum % targetBase]);
            sum /= targetBase;
        }

        return new string(clueStack.ToArray());
    }

    public static Color[] PackVectorsIntoColorRange(Vector3[] vectors)
    {
        Color[] colors = new Color[vectors.Length];
        for (int i = 0; i < vectors.Length; ++i)
            colors[i] = PackVector(vectors[i]);

        return colors;
    }

    public static Color PackVector(Vector3 vector)
    {
        Vector3 normalized = vector.normalized;
        normalized = new Vector3(normalized.x + 1f, normalized.y + 1f, normalized.z + 1f) / 2f;
        return new Color(normalized.x, normalized.y, normalized.z, 1);
    }

    public class PltCommandSorter : IComparer<PlatoonCore>
    {
        public int Compare(PlatoonCore pltA, PlatoonCore pltB)
        {
            if (pltA.displayType != eDisplayType.Command && pltB.displayType == eDisplayType.Command)
                return 1;
            if (pltA.displayType == eDisplayType.Command && pltB.displayType != eDisplayType.Command)
                return -1;
            return 0;
        }
    }

    public static Color SideToColor(this eSides side)
    {
        return SessionColors.active.GetSideColor(side);
    }

    public static Texture2D MakePlaceholderTexture(Color color)
    {
        var bitmap = new Texture2D(1, 1, TextureFormat.ARGB32, false, true)
        {
            anisoLevel = 0,
            filterMode = FilterMode.Bilinear,
            wrapMode = TextureWrapMode.Repeat
        };
        bitmap.SetPixel(1, 1, color);
        bitmap.Apply();
        return bitmap;
    }

    #region CursorVariantExtension

    public static bool IsSceneCameraMarker(eCameraMarkers camMarker)
    {
        switch (camMarker)
        {
            case eCameraMarkers.Main:
            case eCameraMarkers.Minimap:
            case eCameraMarkers.ScreenSpaceService:
            case eCameraMarkers.WorldspaceUI:
                return true;
        }
        return false;
    }
    #endregion

    #region FormationAttributes

    public static string FormationSizeToString(eFormationSize formationSize)
    {
        switch (formationSize)
        {
            case eFormationSize.Company:
                return "I";
            case eFormationSize.Team:
                return "I";
            case eFormationSize.Battalion:
                return "II";
            case eFormationSize.TaskForce:
                return "II";
            case eFormationSize.Regiment:
                return "III";
            case eFormationSize.Brigade:
                return "X";
            case eFormationSize.Division:
                return "XX";
            case eFormationSize.Corps:
                return "XXX";
            default:
                throw new System.ArgumentException();
        }
    }
    #endregion

    public static eAIDifficulty toAI(this eModeDifficulty d)
    {
        return (eAIDifficulty)d;
    }

    public static void SubscribeDropdown(this EventTrigger trigger, UnityEngine.Events.UnityAction<BaseEventData> handler)
    {
        trigger.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.PointerClick});
        trigger.triggers.Find(t => t.eventID == EventTriggerType.PointerClick).callback.AddListener(handler);

        trigger.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.Submit});
        trigger.triggers.Find(t => t.eventID == EventTriggerType.Submit).callback.AddListener(handler);
    }
}

namespace DataStructures
{
    public class BVHBoundsAdapter : IBVHNodeAdapter<Bounds>
    {
        Dictionary<Bounds, BVHNode<Bounds>> boundsToLeafMap = new Dictionary<Bounds, BVHNode<Bounds>>();
        private BVHTree<Bounds> _bvh;

        BVHTree<Bounds> IBVHNodeAdapter<Bounds>.BVH { get => _bvh; set => _bvh = value; }

        public BVHNode<Bounds> GetLeaf(Bounds bounds) => boundsToLeafMap[bounds];

        public Vector3 GetObjectPos(Bounds bounds) => bounds.center;

        public float GetRadius(Bounds bounds) => bounds.extents._Max();

        Bounds GetBounds(Bounds bounds)
        {
            return bounds;
        }

        public void MapObjectToBVHLeaf(Bounds bounds, BVHNode<Bounds> leaf)
        {
            boundsToLeafMap[bounds] = leaf;
        }

        private event Action<Bounds> _onPositionOrSizeChanged;

        public void OnPositionOrSizeChanged(Bounds changed)
        {
            boundsToLeafMap[changed].RefitObjectChanged(this, changed);
        }


        public void UnmapObject(Bounds bounds)
        {
            boundsToLeafMap.Remove(bounds);
        }
    }
}
