/*
 * Renders pooled helper lines through a LineRenderer whose visibility is driven by a LineFadeOut
 * on the same object. HelperLineManager hands out instances of one prefab from the shared pool and
 * applies a HelperLineSetup to each, and HelperLineLazyList keeps a growing set of such lines for
 * its caller. Drawing copies positions into the renderer and then asks the fader to show at a
 * given alpha. Hiding only sets the fader's target to zero, so the line fades out rather than
 * vanishing at once.
 */
using meldefen.Regiments.GUI.WorldGUI;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.GUI
{
    public class HelperLine : MonoBehaviour
    {
        public LineRenderer lineR;
        public LineFadeOut fadeOut;

        /// <summary>
        /// Two-slot buffer reused by the from/to overload, so drawing a single segment needs no new
        /// array per call.
        /// </summary>
        Vector3[] nonAllocArray;

        void Awake()
        {
            // Components are found or added here so that Apply and Draw can rely on lineR and
            // fadeOut being set; both stay disabled until OnEnable turns them on.
            nonAllocArray = new Vector3[2];

            lineR = GetComponent<LineRenderer>();
            if (lineR == null)
            {
                lineR = gameObject.AddComponent<LineRenderer>();
            }
            lineR.enabled = false;

            fadeOut = GetComponent<LineFadeOut>();
            if (fadeOut == null)
            {
                fadeOut = gameObject.AddComponent<LineFadeOut>();
            }
            fadeOut.enabled = false;
        }

        void OnEnable()
        {
            lineR.enabled = true;
            fadeOut.enabled = true;

            // Enabling the object restores a full target alpha, so a pooled line that was hidden
            // before becomes visible again when it is reused.
            Show(1);
        }

        void OnDisable()
        {
            Hide();
        }

        public void Draw(IList<Vector3> positions, bool loop = false)
        {
            Draw(positions, 1, loop);
        }

        public void Draw(IList<Vector3> positions, float alpha, bool loop = false)
        {
            // positionCount is set before SetPosition because the renderer only accepts indices
            // below its current count.
            lineR.positionCount = positions.Count;
            for (int i = 0; i < positions.Count; i++)
            {
                lineR.SetPosition(i, positions[i]);
            }

            lineR.loop = loop;

            Show(alpha);
        }

        public void Draw(Vector3 from, Vector3 to, float alpha = 1)
        {
            nonAllocArray[0] = from;
            nonAllocArray[1] = to;

            // The shared buffer is passed as the IList, and its two points are written into the
            // renderer before any later call overwrites them.
            Draw(nonAllocArray, alpha, false);
        }


        public void Show(float alpha = 1)
        {
            fadeOut.Show(alpha);
        }

        public void Hide()
        {
            fadeOut.Hide();
        }
    }

    public class HelperLineLazyList
    {
        public List<HelperLine> lines { get; protected set; }
        HelperLineSetup setup;

        public HelperLineLazyList(int count, HelperLineSetup setup)
        {
            this.setup = setup;
            lines = new List<HelperLine>();

            UpdateCount(count);
        }

        /// <summary>
        /// The list only grows: a smaller count leaves the surplus lines in place, and each new
        /// line comes from the active manager with the stored setup.
        /// </summary>
        public void UpdateCount(int count)
        {
            while (lines.Count < count)
            {
                lines.Add(HelperLineManager.active.RequestHelperLine(setup));
            }
        }

        public void HideAll()
        {
            for (int i = 0; i < lines.Count; i++)
            {
                lines[i].Hide();
            }
        }
    }

    public class HelperLineManager : MonoBehaviour
    {
        /// <summary>
        /// Resolves the scene's manager through the accessor each time it is read.
        /// </summary>
        public static HelperLineManager active => instance.instance;
        static SceneSingletonAccessor<HelperLineManager> instance = new(false);

        public GameObject basicLinePrefab;

        void Start()
        {
            // The pool for the line prefab is set up in Start; RequestHelperLine and ReleaseLine
            // both address that pool through the same prefab.
            PoolsManager.active.LazilyInitializeNewPool(basicLinePrefab, 30);
        }

        public HelperLine GetLine(float width, Material mat, Color color)
        {
            var setup = new HelperLineSetup(width, mat, color);
            return RequestHelperLine(setup);
        }

        public HelperLine RequestHelperLine(HelperLineSetup setup)
        {
            // Each request takes an instance from the pool and reconfigures it through the setup,
            // so a recycled line does not keep the width, colour or material of its previous user.
            var result = PoolsManager.Instantiate(basicLinePrefab).GetComponent<HelperLine>();
            setup.Apply(result);

            return result;
        }

        public void ReleaseLine(HelperLine line)
        {
            // The line goes back to the pool under the same prefab it was taken from.
            PoolsManager.ReleaseInstance(basicLinePrefab, line.gameObject);
        }
    }
}
