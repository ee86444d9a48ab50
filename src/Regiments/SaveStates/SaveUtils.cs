/*
 * Maps save slots and phases to file names and wraps File and Directory calls so that failures are
 * logged with Debug.LogError and turned into false, an empty result or nothing, instead of
 * exceptions. Overloads without a folder use defaultFolder, which is re-read on every call and
 * depends on the demo flag and the Steam manager. Names have the form prefix, slot number,
 * optional _postfix, then .sav.
 */
using System;
using System.IO;
using UnityEngine;

using meldefen.Regiments.Steam;
namespace meldefen.Regiments.SaveStates
{
    public static class SaveUtils
    {
        //Pstate and RGTSaves are saved in the userID folder in Steam Cloud, 
        //same as WF saves.
        public static string legacyFolder => Application.persistentDataPath;
        /// <summary>
        /// Demo builds use a Demo subfolder first; otherwise disabled Steam means the persistent
        /// data root itself, and normal runs use a subfolder named by SteamIDString, giving each
        /// Steam user a separate folder.
        /// </summary>
        public static string defaultFolder
        {
            get
            {
                if(GLOBALOVERRIDES.IS_DEMO) return Path.Combine(legacyFolder, "Demo");
                if (SteamManager.active.DISABLE_STEAMSTUFF) return legacyFolder;
                return Path.Combine(legacyFolder, SteamManager.active.SteamIDString);
            }
        }

        public static string slotToFileName(eSaveSlot slot, eSaveType type)
        {
            string prefix = slotPrefix(type);
            // Example: ProcOp slot 1 gives POSave1.sav.
            switch (slot)
            {
                case eSaveSlot.Slot1: return $"{prefix}1.sav";
                case eSaveSlot.Slot2: return $"{prefix}2.sav";
                case eSaveSlot.Slot3: return $"{prefix}3.sav";
                case eSaveSlot.Slot4: return $"{prefix}4.sav";
                case eSaveSlot.Slot5: return $"{prefix}5.sav";
                case eSaveSlot.Slot6: return $"{prefix}6.sav";
                case eSaveSlot.Slot7: return $"{prefix}7.sav";
                case eSaveSlot.Slot8: return $"{prefix}8.sav";

                default: throw new System.ArgumentException();
            }
        }

        public static string phaseToFileName(eSaveSlot slot, eSaveType type, string postFix)
        {
            string prefix = slotPrefix(type);
            // Example: FixedOp, Slot2, postfix 0_1 gives RGTSave2_0_1.sav.
            switch (slot)
            {
                case eSaveSlot.Slot1: return $"{prefix}1_{postFix}.sav";
                case eSaveSlot.Slot2: return $"{prefix}2_{postFix}.sav";
                case eSaveSlot.Slot3: return $"{prefix}3_{postFix}.sav";
                case eSaveSlot.Slot4: return $"{prefix}4_{postFix}.sav";
                case eSaveSlot.Slot5: return $"{prefix}5_{postFix}.sav";
                case eSaveSlot.Slot6: return $"{prefix}6_{postFix}.sav";
                case eSaveSlot.Slot7: return $"{prefix}7_{postFix}.sav";
                case eSaveSlot.Slot8: return $"{prefix}8_{postFix}.sav";

                default: throw new System.ArgumentException();
            }
        }

        /// <summary>
        /// Extension method giving 1..8 for Slot1..Slot8; any other value throws.
        /// </summary>
        public static int slotToInt(this eSaveSlot slot)
        {
            switch (slot)
            {
                case eSaveSlot.Slot1: return 1;
                case eSaveSlot.Slot2: return 2;
                case eSaveSlot.Slot3: return 3;
                case eSaveSlot.Slot4: return 4;
                case eSaveSlot.Slot5: return 5;
                case eSaveSlot.Slot6: return 6;
                case eSaveSlot.Slot7: return 7;
                case eSaveSlot.Slot8: return 8;

                default: throw new System.ArgumentException();
            }
        }

        public static string slotPrefix(eSaveType type)
        {
            switch (type)
            {
                case eSaveType.FixedOp: return "RGTSave";
                case eSaveType.ProcOp: return "POSave";

                // Any other save type falls back to the ProcOp prefix and so shares ProcOp file
                // names.
                default: return "POSave";
            }
        }

        public static string phasePostfix(int phase, bool isPristine)
        {
            // 0 marks the pristine copy and 1 the adjusted one; phase 4 pristine gives 4_0.
            string iStr = isPristine ? "0" : "1";
            return $"{phase}_{iStr}";
        }

        public static string phaseFinalPostfix => "Final";

        public static string PSaveFileName => "RGTSave_PState.sav";        //Now saved to steam folder
        public static string legacyPSaveFileName => "PState.sav";

        public static bool WriteToFile(string fileName, string fileContents)
        {
            return WriteToFile(defaultFolder, fileName, fileContents);
        }

        public static bool WriteToFile(string folder, string fileName, string fileContents)
        {
            string fullPath = Path.Combine(folder, fileName);
            try
            {
                // WriteAllText creates the file or fully replaces its content.
                File.WriteAllText(fullPath, fileContents);
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to write to {fullPath} with exception {e}");
                return false;
            }

            return true;
        }

        public static bool LoadFromFile(string fileName, out string result)
        {
            return LoadFromFile(defaultFolder, fileName, out result);
        }

        public static bool LoadFromFile(string folder, string fileName, out string result)
        {
            string fullPath = Path.Combine(folder, fileName);
            try
            {
                result = File.ReadAllText(fullPath);
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to read from {fullPath} with exception {e}");
                // On failure result is an empty string, so callers must check the return value to
                // tell a failed read from an empty file.
                result = "";
                return false;
            }

            return true;
        }

        public static void EnsureFileExists(string fileName)
        {
            EnsureFileExists(defaultFolder, fileName);
        }

        public static void EnsureFileExists(string folder, string fileName)
        {
            string fullPath = Path.Combine(folder, fileName);
            try
            {
                if (!File.Exists(fullPath))
                {
                    // File.Create returns an open stream; closing it at once releases the handle
                    // so a following read can open the file.
                    File.Create(fullPath).Close();
                }
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to create file at {fullPath} with exception {e}");
            }
        }

        public static bool FileExists(string fileName)
        {
            return FileExists(defaultFolder, fileName);
        }

        public static bool FileExists(string folder, string fileName)
        {
            return File.Exists(Path.Combine(folder, fileName));
        }

        public static bool FolderExists(string folder)
        {
            return Directory.Exists(folder);
        }

        public static void EnsureFolderExists(string folder)
        {
            try
            {
                if (!Directory.Exists(folder))
                {
                    // CreateDirectory also creates any missing parent folders.
                    Directory.CreateDirectory(folder);
                }
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to create folder {folder} with exception {e}");
            }
        }

        public static void CopyFile(string srcName, string tgtName, bool overWrite = true)
        {
            CopyFile(defaultFolder, defaultFolder, srcName, tgtName, overWrite);
        }

        public static void CopyFile(string srcFolder, string tgtFolder, string srcName, string tgtName, bool overWrite = true)
        {
            string srcFullPath = Path.Combine(srcFolder, srcName);
            string tgtFullPath = Path.Combine(tgtFolder, tgtName);
            try
            {
                // tgtFullPath is already a full path, and Path.Combine returns its second argument
                // when that is rooted, so FileExists checks tgtFullPath itself. Since this
                // condition has already decided about overwriting, Copy is always called with
                // overwrite true.
                if (File.Exists(srcFullPath) && (overWrite || !FileExists(tgtFullPath)))
                {
                    File.Copy(srcFullPath, tgtFullPath, true);
                }
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to copy file at {srcFullPath} to {tgtFullPath} with exception {e}");
            }
        }

        public static bool DeleteFile(string fileName)
        {
            return DeleteFile(defaultFolder, fileName);
        }

        public static bool DeleteFile(string folder, string fileName)
        {
            string fullPath = Path.Combine(folder, fileName);
            try
            {
                // Returns true only when a file existed and was deleted; a missing file and a
                // failed delete both give false.
                if (File.Exists(fullPath))
                {
                    File.Delete(fullPath);
                    return true;
                }
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to delete file at {fullPath} with exception {e}");
                return false;
            }

            return false;
        }
    }
}
