/*
 * Drives a progress bar while the run is being prepared. While enabled, it listens for
 * PreRunProgress and, through TweenProgress, tweens the bar from its current value to the notified
 * progress over 0.2 seconds. The bar is reset to 0 when the screen is shown and when it is
 * disabled.
 */
using UnityEngine;
using System.Collections;

namespace LORVINEX
{
public class UIRunLoadoutTEMP : UIBase
{
	public UIProgressBar progressBar;

	public override void OnFinishedShow ()
	{
		base.OnFinishedShow ();
		if (progressBar != null)
		{
			progressBar.value = 0.0f;
		}
	}

	void OnEnable()
	{
		NotifyMgr nm = GetNotifyMgr();
		if (null == nm)
		{
			return;
		}	
		nm.AddListener(NotifyType.PreRunProgress, OnProgressChanged);
	}
	
	void OnDisable()
	{
		iTween.Stop(gameObject);
		if (progressBar != null)
		{
			progressBar.value = 0.0f;
		}

		NotifyMgr nm = GetNotifyMgr();
		if (null == nm)
		{
			return;
		}
		nm.RemoveListener(NotifyType.PreRunProgress, OnProgressChanged);
	}

	void OnProgressChanged(Notify n)
	{
		if (null == n || null == n.data)
		{
			return;
		}
		
		if (!n.data.ContainsKey("progress"))
		{
			return;
		}

		if (null == progressBar)
		{
			return;
		}
		
		if (!progressBar.enabled)
		{
			return;
		}
		
		// The "progress" entry must be a boxed float; any other boxed type throws when unboxed.
		float progress = (float)n.data["progress"];
		
		// Stopping the running tween first means a quick series of updates restarts from the bar's
		// current value rather than running two tweens at once.
		iTween.Stop(gameObject);

		Hashtable tweenArgs = new Hashtable();
		tweenArgs.Add("from", progressBar.value);
		tweenArgs.Add("to", progress);
		tweenArgs.Add("time", 0.2f);		
		tweenArgs.Add("onupdate", "TweenProgress");
		tweenArgs.Add("easetype", "easeOutCubic");
		iTween.ValueTo(gameObject, tweenArgs);
	}
	
	public void TweenProgress(float p)
	{
		if (null == progressBar)
		{
			return;
		}
		progressBar.value = p;
	}
}
}
