/*
 * InfoRunPart sets one part's length, obstacle prefabs, random flag and spacing bounds.
 * InfoRunMode groups parts with name, icon, music, minimum spacings, and enemy, power-up and
 * hazard probabilities shown as 0 to 1 sliders in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class InfoRunPart
{
	public int				length;

	public GameObject[]		obstacles			= null;

	public bool				random				= true;
	
	public int				minSpace			= 20;
	public int				maxSpace			= 100;
}

[System.Serializable]
public class InfoRunMode
{
	public string			name;
	
	public UIAtlas			atlas				= null;
	public string			icon;
	
	public AudioClip		bgMusic				= null;
	
	public InfoRunPart[]	parts				= null;
	
	public int				minPowerUpSpace		= 150;
	
	public int				minHazardSpace		= 150;
	
	[Range(0.0f, 1.0f)]
	public float			enemyProb			= 0.75f;
	
	[Range(0.0f, 1.0f)]
	public float			powerUpProb			= 0.75f;
	
	[Range(0.0f, 1.0f)]
	public float			hazardProb			= 0.75f;
}
