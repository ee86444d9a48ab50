/*
 * Asset holding the prefab and count to use for one countermeasure discharge.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Gameplay/Platoon/CountermeasuresParameters")]
public class CountermeasuresParameters : ScriptableObject {
    public GameObject dischargePrefab;
    public int dischargeCMCount = 1;
}
