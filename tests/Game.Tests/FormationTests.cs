/*
 * Builds a root Formation with two Line subformations and claims anchors through the root,
 * checking which subformation takes each claim, that a claim past capacity throws and that a
 * released slot is refilled after a frame.
 */
using System;
using meldefen.Formations;
using meldefen.Regiments;
using UnityEngine;
using Xunit;

namespace meldefen.Tests
{
    public class FormationTests
    {
        /// <summary>
        /// A linkable that ignores the anchor it is linked to and always reports slack 1 at the
        /// origin, so only the formation's own bookkeeping is exercised.
        /// </summary>
        class Unit : IAnchorLinkable
        {
            public void LinkTo(Anchor anchor) { }
            public float slack => 1;
            public Vector3 position => Vector3.zero;
        }

        [Fact]
        public void ClaimsFillSubformationsInOrderAndReleasedSlotsCloseUp()
        {
            GameRestart.Run();
            var root = new GameObject("Formation").AddComponent<Formation>();
            root.width = 10;
            root.Init(2);
            var front = root.AddSubformation(eFormationType.Line, 4, 3);
            var back = root.AddSubformation(eFormationType.Line, 4, 1);

            // As the assertions show, the first three claims land in the front subformation and
            // the fourth in the back, after which the root is full and a fifth claim throws.
            var first = root.ClaimAnchor(new Unit());
            root.ClaimAnchor(new Unit());
            var third = root.ClaimAnchor(new Unit());
            var fourth = root.ClaimAnchor(new Unit());
            Assert.Same(front, third.formation);
            Assert.Same(back, fourth.formation);
            Assert.Throws<Exception>(() => root.ClaimAnchor(new Unit()));

            root.ReleaseAnchor(first);
            // The close-up is only checked after a frame has run, so the test depends on it taking
            // effect within one engine frame.
            EngineLoop.RunFrame();
            Assert.False(root.IsFull());
            // The third unit moves from index 2 to 1 to fill the gap, and the next claim reuses
            // the released anchor object itself rather than a new one.
            Assert.Equal(1, third.formationIndex);
            Assert.Same(first, root.ClaimAnchor(new Unit()));
        }
    }
}
