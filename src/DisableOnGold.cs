/*
 * Hides its GameObject on Awake. If something activates it again, the next Update hides it unless
 * the EnableDebugDisplay user setting is true.
 */
using UnityEngine;

namespace LORVINEX
{
	public class DisableOnGold : ALTBehaviour
	{
		private void Awake()
		{
			if (base.gameObject != null)
			{
				base.gameObject.SetActive(false);
			}
		}

		private void Update()
		{
			if (!(base.gameObject == null) && base.gameObject.activeSelf)
			{
				if (!GameMgr.GetUDM().GetBool("EnableDebugDisplay"))
				{
					base.gameObject.SetActive(false);
				}
			}
		}
	}
}
