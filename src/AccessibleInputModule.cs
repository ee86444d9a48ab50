/*
 * Extends the standalone input module so other code can read the stored left mouse button pointer
 * data, and gives static access to the active instance.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AccessibleInputModule : StandaloneInputModule
{
    #region ACCESSORS

    static SingletonAccessor<AccessibleInputModule> ia = new SingletonAccessor<AccessibleInputModule>();
    public static AccessibleInputModule active => ia.instance;

    #endregion ACCESSORS

    #region RETURN_FUNCTIONS

    /// <summary>
    /// Reads the base module's pointer dictionary directly and does not poll input again. The
    /// dictionary indexer throws if no entry exists yet for the left-button id.
    /// </summary>
    public PointerEventData GetPointerEventData() { return m_PointerData[kMouseLeftId]; }

    #endregion RETURN_FUNCTIONS
}
