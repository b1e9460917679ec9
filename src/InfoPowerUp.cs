/*
 * Holds the serializable settings for one power-up. The implicit bool conversion makes an entry
 * test true only when its obj is assigned.
 */
using UnityEngine;

[System.Serializable]
public class InfoPowerUp
{
	public GameObject	obj				= null;

	public bool	use				= true;

	public float duration		= 10.0f;

	public int frequency		= 10;

	public	LORVINEX.Mode		mode			= LORVINEX.Mode.Run;

	public static implicit operator bool(InfoPowerUp x)
	{
		if(x.obj == null)
		{
			return false;
		}

		return true;
	}
}
