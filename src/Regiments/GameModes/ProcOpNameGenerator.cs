/*
 * Builds a random operation-name localization key from a numbered pool.
 */
namespace meldefen.Regiments.GameModes
{
    public class ProcOpNameGenerator
    {

        /// <summary>
        /// Integer Random.Range excludes its upper bound, so the suffix runs from 1 to 254.
        /// </summary>
        public static string GetOpNameLocID() => $"LS_OpName_{UnityEngine.Random.Range(1, 255)}";

    }
}
