/*
 * Pairs a DrawData key with the StaticDrawBatch that StaticDrawManager keeps for it.
 */
using UnityEngine;


namespace meldefen.Regiments.InstancedDrawers
{
    public class StaticDrawRecord
    {
        public DrawData data;
        public StaticDrawBatch batch;

        public StaticDrawRecord( DrawData data, StaticDrawBatch batch )
        {
            this.data = data;
            this.batch = batch;
        }
    }
}
