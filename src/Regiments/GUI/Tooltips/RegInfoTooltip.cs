/*
 * Singleton tooltip that fills a task-force item view with the given regiment parameters when
 * shown. It raises OnShow after the fill and OnHide after hiding. Because MovePanelToCursor is
 * overridden with an empty body, this tooltip does no positioning there.
 */
using System;

using meldefen.Regiments.GUI.PlayerGUI.Regiment;

using UnityEngine;

namespace meldefen.Regiments.GUI.Tooltips
{

public class RegInfoTooltip : TooltipBase
{
    private static SingletonAccessor<RegInfoTooltip> ia = new SingletonAccessor<RegInfoTooltip>();

    public static RegInfoTooltip active => ia.instance;

    [SerializeField]
    private MainBodyTaskForceItem regInfo = null;


    public event Action OnShow;

    public event Action OnHide;

    public void Show( TaskForceParameters regiment )
    {
        base.Show();

        regInfo.SetItem( regiment );
        OnShow?.Invoke();
    }

    public override void Hide()
    {
        base.Hide();

        OnHide?.Invoke();
    }

    protected override void MovePanelToCursor()
    {

    }
}

}
