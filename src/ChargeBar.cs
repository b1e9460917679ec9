/*
 * A tap-to-charge meter: each tap or click adds progress shown on a UISlider, optional decay takes
 * some back, and it finishes when full or when the duration runs out. Finishing posts the progress
 * as a multiplier, then pauses, resets and hides the meter; enabling it again starts a fresh
 * charge.
 */
using UnityEngine;
using System.Collections;

namespace LORVINEX
{
public class ChargeBar : ALTBehaviour
{
    private const float targetProgress = 1f;

    public float duration = 5f;
    public float progressDelta = 0.1f;
	public float decayInterval;
	public float decayDelta;
    public AudioClip sfxTap;

    private UISlider slider;

    private bool isPaused;
    private float progress;
    private Counter durationTimer;
	private Counter decayTimer;

	void Start()
    {
        slider = gameObject.GetComponent<UISlider>();
	}
  
    void OnEnable()
    {
        progress = 0;
		durationTimer = new Counter(duration);
		decayTimer = new Counter(decayInterval);
		isPaused = false;
    }

	void Update ()
    {
        if (isPaused)
            return;

        UpdateInput();

        // Unscaled time keeps the timers running even when the game's time scale is slowed or
        // zero.
        durationTimer.Update(Time.unscaledDeltaTime);
		decayTimer.Update(Time.unscaledDeltaTime);

        // All decay and finishing logic needs the slider, so without one the meter never completes
        // by itself.
        if (slider)
        {
			if (decayTimer.IsReady() && decayDelta > 0)
			{
				progress -= decayDelta;
				decayTimer.Reset();
			}

            slider.value = progress;

            // Ten taps of 0.1 reach 1 and finish at the full multiplier; progress past 1 is capped
            // to 1 here.
            if (slider.value >= targetProgress)
            {
                progress = targetProgress;
                slider.value = targetProgress;
                OnDone();
            }
            else if (durationTimer.IsReady())
            {
                OnDone();
            }
        }
	}

    private void UpdateInput()
    {
        AudioMgr am = GetAudioMgr();

        if (Input.touchCount > 0)
        {
            Touch t = Input.GetTouch(0);
            switch (t.phase)
            {
                case TouchPhase.Began:
                    progress += progressDelta;
                    if (am != null) am.PlaySFX(sfxTap);
                    break;
            }
        }
        else if (Input.GetMouseButtonDown(0))
        {
            progress += progressDelta;
            if (am != null) am.PlaySFX(sfxTap);
        }
    }

    public void OnDone()
    {
        // Decay can push progress below zero, so it is clamped before posting.
        if (progress < 0)
            progress = 0;

        Hashtable ht = new Hashtable();
        ht["multiplier"] = progress;
        GetNotifyMgr().PostNotify(NotifyType.ChargeAttackDone, this, ht);
        
        isPaused = true;

        ResetValue();
        gameObject.SetActive(false);
    }

    public void ResetValue()
    {
        progress = 0;
    }

    public void ForceDone()
    {
        // The next unpaused Update then finishes at 1, unless a decay tick in the same frame
        // lowers it first.
        progress = 1f;
    }
    
    public void Pause()
    {
        isPaused = true;
    }
    
    public void Unpause()
    {
        isPaused = false;
    }
    
    public bool IsPaused()
    {
        return isPaused;
    }
}
}
