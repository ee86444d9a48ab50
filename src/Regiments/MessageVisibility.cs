/*
 * Decides whether a log message from a side or a commander is shown to the active player. It can
 * match by side, by exact commander object, or by a visibility type.
 */
namespace meldefen.Regiments
{
    using Commanders;

    public static class MessageVisibility
    {
        public static bool IsVisible(eSides senderSide)
        {
            return GameQueries.activePlayer.side == senderSide;
        }

        public static bool IsVisible(Commander sender)
        {
            // Instance IDs match only for the same Unity object, not for another commander on the
            // same side.
            return GameQueries.activePlayer.GetInstanceID() == sender.GetInstanceID();
        }

        public static bool IsVisible(Commander sender, eLogVisibilityTypes visibilityType)
        {
            if (visibilityType == eLogVisibilityTypes.All)
                return true;

            if (visibilityType == eLogVisibilityTypes.Side && GameQueries.activePlayer.side == sender.side)
                return true;

            return visibilityType == eLogVisibilityTypes.Player && GameQueries.activePlayer.GetInstanceID() == sender.GetInstanceID();
        }

        public static bool IsVisible(eSides senderSide, eLogVisibilityTypes visibilityType)
        {
            // Without a commander there is no Player case, so Player returns false here.
            return visibilityType == eLogVisibilityTypes.All || (visibilityType == eLogVisibilityTypes.Side && GameQueries.activePlayer.side == senderSide);
        }
    }
}
