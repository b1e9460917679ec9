/*
 * Keeps integer hit points clamped between 0 and hpMax. It posts HitpointsDepleted whenever a
 * change leaves zero, and can animate the stored value toward its new total with iTween.
 */
using UnityEngine;
using System.Collections;

namespace LORVINEX
{
	public class Hitpoints : ALTBehaviour 
	{		
		int hpCurrent;
		public int hpMax = 1000;

		// Use this for initialization
		void Start () 
		{
			Init ();
		}
		
		public void Init ()			{	hpCurrent = hpMax;		}

		// Update is called once per frame
		void Update () 
		{
		}

		public int GetHP ()			{	return hpCurrent;	}
		public float GetHPPercent ()	{	return (float)hpCurrent/(float)hpMax;	}

		public void AddHP (int delta)
		{
			AddHP (delta, false);
		}

		public void AddHP (int delta, bool tween)
		{
			int prev = hpCurrent;
			int hp = hpCurrent;
			
			// Clamped, so hp 30 with delta -50 gives 0, and going above hpMax stops at hpMax.
			hp += delta;
			if (hp < 0)				hp = 0;
			if (hp > hpMax)			hp = hpMax;

			// Posted on every call that ends at zero, including calls made when hp was already
			// zero.
			if (hp <= 0)
			{
				NotifyMgr notifyMgr = GetNotifyMgr();
				if (notifyMgr != null)
				{
					Hashtable param = new Hashtable();
					param.Add ("gameobject", gameObject);
					notifyMgr.PostNotify (NotifyType.HitpointsDepleted, this, param);
				}
			}

			// When tweening, hpCurrent is not set here. TweenHP moves it over 0.5 s, so GetHP
			// returns values partway there, and an AddHP during that time starts from that partial
			// value.
			if (prev != hp && tween)
			{
				StartHPTween (prev, hp);
			}
			else
			{
				hpCurrent = hp;
			}
		}

		public void StartHPTween (int start, int end)
		{
			Hashtable param = new Hashtable();
			param.Add ("from", (float)start);
			param.Add ("to", (float)end);			
			param.Add ("time", 0.5f);
			param.Add ("onupdate", "TweenHP");
			param.Add ("easetype", "easeOutCubic");
			iTween.ValueTo (gameObject, param);
		}

		public void TweenHP (float hp)
		{
			// The cast truncates, so 12.9 becomes 12.
			hpCurrent = (int)hp;
		}
	}
}
