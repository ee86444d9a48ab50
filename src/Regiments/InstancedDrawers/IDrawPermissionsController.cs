/*
 * Answers whether drawing is allowed, for either UnitDrawPermissions or an LOD mask.
 */
using UnityEngine;

namespace meldefen.Regiments.InstancedDrawers
{
    public interface IDrawPermissionsController
    {
        bool IsAllowed(UnitDrawPermissions udp);
        bool IsAllowed(eUPRLODFlags lodMask);
    }
}
