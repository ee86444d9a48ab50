/*
 * Records the component's own Unity instance ID in a public field.
 */
using UnityEngine;

public class InstanceIDComponent : MonoBehaviour
{
    public int sourceID;
    
    private void GrabInstanceID()
    {
        sourceID = this.GetInstanceID();
    }
}
