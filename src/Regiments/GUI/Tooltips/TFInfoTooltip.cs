/*
 * Lists a force's task forces in a tooltip, using a fixed pool of twelve prefab items built once
 * in Start. Show fills one item per task force and deactivates the rest.
 */
using System.Collections.Generic;

using meldefen.Regiments.GUI.PlayerGUI.Regiment;

using UnityEngine;

namespace meldefen.Regiments.GUI.Tooltips
{

public class TFInfoTooltip : TooltipBase
{
    private static SingletonAccessor<TFInfoTooltip> ia = new SingletonAccessor<TFInfoTooltip>();

    public static TFInfoTooltip active => ia.instance;

    public Transform folder;

    public GameObject itemPrefab;

    private ForceSetupParameters currentForce;

    private List<TaskForceItem> tfItems;

    protected override void Start()
    {
        base.Start();

        folder.ClearChildrenImmediate();

        tfItems = new List<TaskForceItem>();
        for( int i = 0; i < 12; i++ )
        {
            var go = Instantiate( itemPrefab, folder );
            tfItems.Add( go.GetComponent<TaskForceItem>() );
        }
    }

    public void Show( ForceSetupParameters force )
    {
        Show();

        // Showing the same force again skips the refill, so the items keep their earlier contents.
        if( currentForce == force )
            return;

        tfItems.ForEach( tf => tf.Clear() );

        // A force may hold at most twelve task forces, the pool size; a larger count would index
        // past the end of tfItems.
        for( int i = 0; i < force.taskForces.Count; i++ )
        {
            tfItems[i].gameObject.SetActiveLazy( true );
            tfItems[i].SetItem( force.taskForces[i] );
        }

        for( int i = force.taskForces.Count; i < 12; i++ )
        {
            tfItems[i].gameObject.SetActiveLazy( false );
        }

        currentForce = force;
    }

    public override void Hide()
    {
        base.Hide();
    }

    protected override void MovePanelToCursor()
    {

    }
}

}
