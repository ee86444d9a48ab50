/*
 * Singleton tooltip with one block of body text. Awake finds the child TextMeshPro label and
 * blanks it, and Show(string) reveals the panel and writes the given text.
 */
using TMPro;

namespace meldefen.Regiments.GUI.Tooltips
{

public class ButtonTooltip : TooltipBase
{
    private static SingletonAccessor<ButtonTooltip> ia = new SingletonAccessor<ButtonTooltip>();

    public static ButtonTooltip instance => ia.instance;

    private TextMeshProUGUI bodyText;

    protected override void Awake()
    {
        base.Awake();

        this.bodyText = GetComponentInChildren<TextMeshProUGUI>();
        this.bodyText.text = "";
    }

    public void Show( string text )
    {
        Show();
        bodyText.text = text;
    }
}
}
