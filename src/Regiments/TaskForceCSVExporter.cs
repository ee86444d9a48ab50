/*
 * Editor tool that writes a CSV summary of support task forces to the console. Each row holds the
 * name, callsign, voice nationality, price and value, up to four platoons with veterancy markers,
 * and up to two tactical aids. It runs from an inspector button, and the text goes only to
 * Debug.Log.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

namespace meldefen.Regiments
{
    public class TaskForceCSVExporter : MonoBehaviour
    {
        public List<TaskForceParameters> tfs;

        [Button]
        private void PrintTFs()
        {
            string csv = "";

            // Fifteen named columns: five task force fields, four platoon and veterancy pairs, and
            // two tactical aids.
            csv += "TFName,Callsign,Voice,Price,Value,plt1,vet1,plt2,vet2,plt3,vet3,plt4,vet4,TA1,TA2 \n";

            for (int j = 0; j < tfs.Count; j++)
            {
                TaskForceParameters tf = tfs[j];
                // Non-support task forces are left out entirely.
                if (tf.TFType != eTFType.Support) continue;

                csv += tf.name;
                csv += ",";
                csv += tf.callSign;
                csv += ",";
                csv += tf.voiceReportNationality.ToString();
                csv += ",";
                csv += tf.TotalPrice.ToString();
                csv += ",";
                csv += tf.TotalValue.ToString();
                csv += ",";
                // The first platoon is read without a count check, so every support task force is
                // expected to have at least one platoon article.
                csv += GetPltName(tf.pltArticles[0]);
                csv += ",";
                csv += XPValToString(tf.pltArticles[0].initXPlevel);
                csv += ",";
                // For platoons two to four, cells stay empty when the list is shorter, which keeps
                // the later columns aligned.
                csv += tf.pltArticles.Count > 1 ? GetPltName(tf.pltArticles[1]) : "";
                csv += ",";
                csv += tf.pltArticles.Count > 1 ? XPValToString(tf.pltArticles[1].initXPlevel) : "";
                csv += ",";
                csv += tf.pltArticles.Count > 2 ? GetPltName(tf.pltArticles[2]) : "";
                csv += ",";
                csv += tf.pltArticles.Count > 2 ? XPValToString(tf.pltArticles[2].initXPlevel) : "";
                csv += ",";
                csv += tf.pltArticles.Count > 3 ? GetPltName(tf.pltArticles[3]) : "";
                csv += ",";
                csv += tf.pltArticles.Count > 3 ? XPValToString(tf.pltArticles[3].initXPlevel) : "";
                csv += ",";
                // The tactical aid cells are likewise left empty when fewer aids exist.
                if (tf.tacAidArticles.Count > 0) { csv += GetTAName(tf.tacAidArticles[0]); }
                csv += ",";
                if (tf.tacAidArticles.Count > 1) { csv += GetTAName(tf.tacAidArticles[1]); }
                csv += ",";

                csv += "\n";

            }

            Debug.Log(csv);
        }

        private string GetPltName(PlatoonArticle article)
        {
            string name = article.platoonParameters.name;
            // Keeps the text after the first underscore and strips the suffix. With no underscore,
            // IndexOf returns -1 and the whole name is kept. Example: "A_B_PltParameters" becomes
            // "B".
            return name.Substring(name.IndexOf("_") + 1).Replace("_PltParameters", "");
        }

        private string GetTAName(TacAidArticle article)
        {
            return article.tacAidParameters.name.Replace("TacAid_", "");
        }

        private string XPValToString(eVeterancy vet)
        {
            // Maps veterancy to a marker, from "-" for Green to "+++" for Elite. Any other value
            // gives an empty cell.
            switch (vet)
            {
                case (eVeterancy.Green): return "-";
                case (eVeterancy.Regular): return ".";
                case (eVeterancy.Tested): return "+";
                case (eVeterancy.Veteran): return "++";
                case (eVeterancy.Elite): return "+++";
            }
            return "";
        }
    }
}
