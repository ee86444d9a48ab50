/*
 * Accumulates suppression received from outside into a level capped at 200 and, checked each
 * frame, moves the unit one way from calm to suppressed above 25 and to panic above 75. Each step
 * posts a floating status message and raises an event. The level never decreases in this code, and
 * panic is final.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace meldefen.Regiments.Aircraft
{
  public class AirUnitSuppressionController : AirUnitBaseClass
  {

    protected float supressionLevel;
    public const float maxSupressionLevel = 200;
    public float relativeSupression => supressionLevel / maxSupressionLevel;

    public eSupressionState state { get; private set; }

    void Start()
    {
      state = eSupressionState.Calm;
      supressionLevel = 0;
    }

    void Update()
    {

      switch (state)
      {
        case eSupressionState.Calm:

          // Only one step per frame: a level of 100 reaches suppressed on one frame and panic on
          // the next.
          if (supressionLevel > 25)
          {
            state = eSupressionState.Supressed;
            AirUnitStatusMessagesManager.active.AddMessage(core, eStatusMessageType.Negative, "LS_FloatingMessage_Suppressed", true);
            events.OnSuppressed();
          }
          break;
        case eSupressionState.Supressed:
          if (supressionLevel > 75)
          {
            state = eSupressionState.Panic;
            AirUnitStatusMessagesManager.active.AddMessage(core, eStatusMessageType.Negative, "LS_FloatingMessage_Panic", true);
            events.OnPanicked();
          }
          break;
        case eSupressionState.Panic:
          break;

      }
    }


    public void ReceiveSuppression(float value)
    {
      supressionLevel += value;
      // Clamps to the maximum so relativeSupression stays at or below 1.
      if (supressionLevel > maxSupressionLevel) supressionLevel = maxSupressionLevel;

    }



    void OnDrawGizmos()
    {
      GizmoText.DrawText("Sup: " + supressionLevel.ToString(), core.position, Color.green, 12, 12f);
    }
  }
}
