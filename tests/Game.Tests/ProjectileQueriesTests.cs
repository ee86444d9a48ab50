/*
 * Checks two static ProjectileQueries helpers: the penetration percentage for pairs of integer
 * values, and which side of a facing a shot lands on.
 */
using meldefen.Regiments;
using meldefen.Regiments.Projectiles;
using UnityEngine;
using Xunit;

namespace meldefen.Tests
{
    public class ProjectileQueriesTests
    {
        [Fact]
        public void PenetrationChanceFollowsTheLightAndTheHeavyTable()
        {
            Assert.Equal(100f, ProjectileQueries.ChanceToPenetrate(1, 0));
            Assert.Equal(50f, ProjectileQueries.ChanceToPenetrate(2, 2));
            Assert.Equal(0f, ProjectileQueries.ChanceToPenetrate(2, 4));
            // Equal values give 50 at 2 but 35 at 10, so small and large values are read from
            // different tables.
            Assert.Equal(35f, ProjectileQueries.ChanceToPenetrate(10, 10));
            Assert.Equal(75f, ProjectileQueries.ChanceToPenetrate(10, 6));
            Assert.Equal(0f, ProjectileQueries.ChanceToPenetrate(10, 15));
            // 20 against 5 saturates at 100, while 10 against 15 drops to 0.
            Assert.Equal(100f, ProjectileQueries.ChanceToPenetrate(20, 5));
        }

        [Fact]
        public void ShotsFromAheadHitTheFrontAndFromBehindTheRear()
        {
            // With identity rotation the target faces +z. A shooter at +z is in front, one at +x
            // is to the side, and one at −z is behind.
            var facing = Quaternion.identity;
            Assert.Equal(eHitDirection.Frontal, ProjectileQueries.DetermineShotDirection(new Vector3(0, 0, 50), Vector3.zero, facing));
            Assert.Equal(eHitDirection.Side, ProjectileQueries.DetermineShotDirection(new Vector3(50, 0, 0), Vector3.zero, facing));
            Assert.Equal(eHitDirection.Rear, ProjectileQueries.DetermineShotDirection(new Vector3(0, 0, -50), Vector3.zero, facing));
        }
    }
}
