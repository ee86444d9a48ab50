/*
 * Declares combat, movement, pathing and sensing contracts: taking direct and area damage and
 * suppression, moving and teleporting, acting as an obstacle, following and finding paths, being
 * spotted, and being targeted. IDamageable, IObstacle and ISuppressable each expose an eSides
 * side. IPathRun ties a path and an end rotation to a PathWalker and an IMover.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Platoons.Damage;
using meldefen.Regiments.Projectiles;

namespace meldefen.Regiments
{
    public interface IDamageable
    {
        DamageData ReceiveDamage(ProjectileAssignment assignment, DirectHitData hitData);
        DamageData ReceiveAreaDamage(AreaDamage areaDamage, Vector3 impactPosition);
        eSides side { get; }
    }

    public interface IMover
    {
        Vector3 GetPosition();
        Vector3 GetForward();
        Quaternion GetRotation();
        void SetMoverTarget(MoverTarget moveTarget);
        /// <summary>
        /// IsDone here is PascalCase while IPathRun uses isDone, so a type implementing both
        /// interfaces needs two separate properties.
        /// </summary>
        bool IsDone { get; }
        void Teleport(Vector3 pos);
        void Teleport(Vector3 pos, Quaternion rotation);
        void OnDestroy();
    }

    public interface IObstacle
    {
        void ReduceBy(PlatoonCore plt);
        eSides side { get; }
        Vector3 position { get; }
        float radius { get; }
        bool isActualObstacle { get; }
    }

    public interface IPathCommand
    {
        List<Vector3> GetCurrentPathCorners();
    }

    public interface IPathRun
    {
        List<Vector3> path { get; }
        Quaternion endRotation { get; }
        PathWalker walker { get; }
        IMover mover { get; }
        float lookahedDist { get; }
        void SetPath(List<Vector3> path, Quaternion endRotation);
        bool isDone { get; }
        void OnUpdate();
    }

    public interface IPathfinder
    {
        /// <summary>
        /// Follows the Try pattern: it returns whether a path was found and hands the path back
        /// through the out parameter, which C# requires every implementation to assign before
        /// returning.
        /// </summary>
        bool TryGetPath(Vector3 from, Vector3 to, out List<Vector3> path, ePathfindingMode pfMode);
        void SetNavType(eMoveNavType navType);
    }

    public interface ISpottable
    {
        bool IsVisibleToPlr();
        bool IsSpotted();
        Vector3 GetPosition();
        void SetVisibility(eSides sensorSide, eVisibility visibility);
        void SetIdentification(eIdentification identification);
        event Action Spotted;
        int instanceID { get; }
    }

    public interface ISuppressable
    {
        void ReceiveSuppression(float value);
        void ReceiveAreaSuppression(AreaDamage areaDamage, Vector3 impactPoint);
        eSides side { get; }
    }

    public interface ITargetable
    {
        /// <summary>
        /// projValues defaults to null, so a caller may claim a target without passing projectile
        /// values.
        /// </summary>
        IIndividualTarget ClaimIndividualTarget(ProjectileValues projValues = null);
        eTargetType targetType { get; }
        Vector3 GetPosition();
        bool isTargetableBy(PlatoonCore shooter, ProjectileCore projectile);
        bool isVisibleBy(PlatoonCore shooter);
        /// <summary>
        /// Overload of isVisibleBy that also takes the projectile; the one above takes only the
        /// shooter.
        /// </summary>
        bool isVisibleBy(PlatoonCore shooter, ProjectileCore projectile);
    }

    public interface ITargetedCommand
    {
        Vector3 GetCurrentTarget();
    }
}
