/*
 * A spottable with no map presence: it reports a fixed position from its public field, is never
 * spotted or visible to the player, and ignores identification and visibility updates.
 */
using System;
using UnityEngine;

namespace meldefen.Regiments.Vision
{
    //an object which doesn't really lie on the map
    public class FakeSpottable : ISpottable
    {
        public Vector3 position;

        public event Action Spotted;

        private int cachedInstanceID;
        public int instanceID => cachedInstanceID;

        public Vector3 GetPosition()
        {
            return position;
        }

        public bool IsSpotted()
        {
            return false;
        }

        public bool IsVisibleToPlr()
        {
            return false;
        }

        public void SetIdentification(eIdentification identification)
        {
        }

        public void SetVisibility(eSides sensorSide, eVisibility visibility)
        {
        }
    }
}
