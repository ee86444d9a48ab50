using UnityEngine;

/// <summary>
/// Start and Update have empty bodies, so attaching this component changes nothing.
/// </summary>
public class PatrolSpawnPlacer : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
