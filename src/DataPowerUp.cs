/*
 * Holds the power-up definitions as an array of InfoPowerUp entries set in the inspector.
 */
using UnityEngine;

public class DataPowerUp : MonoBehaviour
{
	public InfoPowerUp[]	infos		= null;
}
