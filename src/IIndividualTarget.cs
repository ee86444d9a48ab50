using UnityEngine;
using meldefen.Regiments;

/// <summary>
/// Target that can be shot and destroyed by any Individual platoon at any time. Platoon it belongs to is up to implementation.
/// </summary>
public interface IIndividualTarget
{
    /// <summary>
    /// The shooter checks this before using the target, since the target may stop qualifying at any
    /// moment.
    /// </summary>
    bool isValidAsIndividual { get; }
    eIndivTargetSubtype subtype { get; }
    Vector3 position { get; }
    Vector3 velocity { get; }
}
