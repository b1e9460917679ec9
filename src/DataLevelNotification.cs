/*
 * Serializable record pairing a display text with a level number.
 */
using UnityEngine;

namespace LORVINEX
{
[System.Serializable]
public class DataLevelNotification
{
	public string text;
	public int level;
	
}
}
