/*
 * Shows the on sprite and hides the off sprite for true, or the reverse for false; a missing
 * sprite is skipped.
 */
using UnityEngine;
using RRCore;

namespace LORVINEX {
public class UIOnOff : ALTBehaviour
{
    [SerializeField]
    private UISprite on;

    [SerializeField]
    private UISprite off;

	public void Set( bool b )
	{
		if( on != null )
		{
			NGUITools.SetActive( on.gameObject, b );
		}
		if( off != null )
		{
			NGUITools.SetActive( off.gameObject, !b );
		}
	}
} }
