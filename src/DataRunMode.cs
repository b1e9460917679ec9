/*
 * Holds the run mode definitions as an array of InfoRunMode entries.
 */
using UnityEngine;

public class DataRunMode : MonoBehaviour
{
	public InfoRunMode[] infos;
}
