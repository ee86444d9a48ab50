/*
 * Unity asset that describes one force: its nation, coalition, build list, camo and decals, main
 * body, task forces and default supply and transport platoons. It also holds text-building
 * helpers. GetMainString formats the main body with one platoon per line. GetTFsCombinedString
 * formats every non-null task force in turn with platoons on a shared line, then adds
 * GetSummaryString. That summary counts platoons per display type and lists tac aid names across
 * all non-null task forces.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments
{
    [CreateAssetMenu(menuName = "Gameplay/ForceSetup")]
    public class ForceSetupParameters : SerializedScriptableObject
    {
        public eNations nation = eNations.USSR;

        public eCoalitions coalition;

        public BuildListParameters buildList;

        [Space(3f)]
        public CamoParameters camoParams;
        public DecalParameters decalParams;

        [Space(3f)]
        public TaskForceParameters mainBody;

        public List<TaskForceParameters> taskForces;

        public PlatoonParameters defaultSupplyPlatoon;
        public PlatoonParameters defaultMDTransportPlatoon;

        string GetMainString()
        {
            // With no main body the text is empty rather than an error.
            if (mainBody == null)
            { return ""; }

            return GetTFString(mainBody, true);
        }

        string GetTFsCombinedString()
        {
            if (taskForces.IsNullOrEmpty())
            { return ""; }

            string s = "";
            for (int i = 0; i < taskForces.Count; i++)
            {
                var tf = taskForces[i];
                // Null task force entries are skipped, so gaps in the list add no text.
                if (tf == null)
                { continue; }

                s += "\n" + GetTFString(tf, false);
            }

            // The summary is added only when at least one task force entry exists, because the
            // early return above skips it otherwise.
            s += GetSummaryString();

            return s;
        }

        /// <summary>
        /// Builds the name and localized title of one task force, then its platoon and tac aid
        /// names. For a task force "TF1" with platoons A and B, false gives "TF1 title\nA  B  " and
        /// true gives "TF1 title\nA\nB". Each tac aid then follows on its own line, and two
        /// newlines close the block.
        /// </summary>
        string GetTFString(TaskForceParameters tf, bool eachPltOnNewLine)
        {
            //NOTE: if(eachPltOnNewLine) not to break column layout for the plt names
            string s = tf.name + " " + Localization.LocalizationManager.GetString(tf.nameLocID);

            if(!eachPltOnNewLine)
            { s += "\n"; }

            for (int j = 0; j < tf.pltArticles.Count; j++)
            {
                if(eachPltOnNewLine)
                { s += "\n"; }

                // The platoon asset name is shown with "_PltParameters" removed wherever it
                // appears.
                s += tf.pltArticles[j].platoonParameters.name.Replace("_PltParameters", "");
                if (!eachPltOnNewLine)
                { s += "  "; }//new line is enough with one space
            }

            for (int k = 0; k < tf.tacAidArticles.Count; k++)
            {
                s += "\n" + tf.tacAidArticles[k].tacAidParameters.name.Replace("TacAid_", "");
            }

            s += "\n";
            s += "\n";

            return s;
        }

        string GetSummaryString()
        {
            string s = "\n";

            //platoon types summary---------------------------------------
            List<PlatoonArticle> allPlts = taskForces.Where(tf => tf != null).Select(tf => tf.pltArticles).ToList().ToFlatList();

            // Writes one line for every eDisplayType value, so types with no platoons still show a
            // count of 0.
            foreach (eDisplayType plttype in System.Enum.GetValues(typeof(eDisplayType)))
            {
                var articlesOfType = allPlts.Where(a => a.platoonParameters.displayType == plttype).ToList();
                s += string.Format("{0}: {1} \n", plttype, articlesOfType.Count);
            }

            //tac aid summary------------------------------------------
            s += "\n";

            // Distinct compares the per-task-force lists themselves, not the articles inside them.
            // A tac aid that appears in two task forces is therefore listed twice.
            List<TacAidArticle> allTacAids = taskForces.Where(tf => tf != null).Select(tf => tf.tacAidArticles).Distinct().ToList().ToFlatList();

            foreach(var tacAid in allTacAids)
            {
                s += tacAid.tacAidParameters.name.Replace("TacAid_", "") + " \n";
            }

            return s;
        }
    }
}
