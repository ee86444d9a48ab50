/*
 * After scene setup, groups every MapBlock on this object and its children into chunks with
 * MapBlockChunker, then parents each resulting chunk under this transform.
 */
using System.Linq;
using meldefen.Regiments.InstancedDrawers;
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
    public class PostGenMapPropArray : SceneBehaviour
    {
        protected override void OnScenePostSetUp()
        {
            base.OnScenePostSetUp();

            var blocks = GetComponentsInChildren<MapBlock>().ToList();
            var chunker = new MapBlockChunker();
            var chunks = chunker.GenerateChunks(blocks);
            chunks.ForEach((r) => r.transform.SetParent(transform));
        }
    }
}
