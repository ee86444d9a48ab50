/*
 * Colors a capturable zone's world outline and minimap outline every frame from its capture state
 * and allegiance. Start runs the base setup, then caches the CapturableZone on the same object and
 * builds one color animator. GetColor picks between the animated color and fixed colors. Update
 * calls GetColor once for each outline.
 */
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class CapturableZoneColorBySide : ZoneColorBySide
    {
        protected CapturableZone capZone;
        protected ColorCurveAnimator colorAnim;

        protected override void Start()
        {
            // Base setup runs first, which presumably sets the inherited zone that Update and
            // GetColor read.
            base.Start();

            capZone = GetComponent<CapturableZone>();

            // One animator serves both outlines, so GetColor rewrites its endpoints before every
            // read.
            colorAnim = new ColorCurveAnimator(Color.white, Color.magenta, 1.25f);
        }

        void OnDestroy()
        {
            // The null check covers objects destroyed before Start has built the animator.
            colorAnim?.OnDestroy();
        }

        protected override void Update()
        {
            ChangeLine(zone.visuals.line, GetColor());
            // The second call leaves colorAnim.colorA set to the minimap value until the next
            // frame's first call resets it.
            ChangeLine(zone.mmVisuals.line, GetColor(true));
        }

        protected Color GetColor(bool forMiniMap = false)
        {
            // During a capture in either direction, the outline animates from a neutral color
            // toward the owning side's color.
            if (capZone.state == CapturableZone.eFlagStates.Capturing || capZone.state == CapturableZone.eFlagStates.Decapturing)
            {
                colorAnim.colorA = forMiniMap ? GlobalColors.activeColor : GlobalColors.white;
                colorAnim.colorB = zone.allegiance.allegianceColor;

                return colorAnim.currentColor;
            }
            else
            {
                if (forMiniMap) 
                {
                    // On the minimap, a neutral (White) zone uses the active color instead of its
                    // own allegiance color.
                    if (zone.allegiance.BelongsTo(eSides.White))
                    {
                        //zone is empty

                        return GlobalColors.activeColor;
                    }
                    else
                    {
                        //zone is either blue or red

                        return zone.allegiance.allegianceColor;
                    }
                }
                else
                {
                    // Unity's Color * float scales all four channels, so an owned zone is dimmed
                    // and made more transparent. For example, (0, 0, 1, 1) becomes (0, 0, 0.5,
                    // 0.5).
                    if (zone.allegiance.BelongsTo(GameQueries.activePlayer.side))
                    {
                        //player is neutral or supportive

                        return zone.allegiance.allegianceColor * 0.5f;
                    }
                    else
                    {
                        //player is hostile
                        return zone.allegiance.allegianceColor;
                    }

                }


            }


        }

       
    }
}
