/*
 * Scene-wide singleton tooltip. Show(bool) shows the panel when passed true and hides it when
 * passed false.
 */
namespace meldefen.Regiments.GUI.Tooltips
{

public class ArtyInfoTooltip : TooltipBase
{
    private static SceneSingletonAccessor<ArtyInfoTooltip> ia = new SceneSingletonAccessor<ArtyInfoTooltip>();

    public static ArtyInfoTooltip instance => ia.instance;

    public void Show( bool noLOS )
    {
        if( noLOS )
            Show();
        else
            Hide();
    }
}
}
