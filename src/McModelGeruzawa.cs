/*
 * Registers ActionRoll under action 1, whose first run starts an endless 10-degree ping-pong turn
 * about y.
 */
using UnityEngine;

public class McModelGeruzawa : BelbevioModelBase 
{
    protected override void Initialize()
    {
        RegistAction( 1, ActionRoll );
    }

    private void ActionRoll( bool first )
    {
        if( first ) 
        {
            iTween.RotateAdd( gameObject, iTween.Hash( "y", 10.0f, "time", 1.0f, "looptype", iTween.LoopType.pingPong ) );
        }
    }
}
