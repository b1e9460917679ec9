/*
 * Counts down a revive window, optionally as a label, a slider or both, and posts a revive-expired
 * notification once the shown value runs out, then pauses and resets. Dividing by zero sets both
 * sentinels to positive infinity, so a display that is turned off never triggers expiry; with both
 * displays off, the countdown never expires. After expiry, the duration is refilled, but the
 * countdown stays paused until Unpause is called.
 */
using UnityEngine;

using RRCore;

namespace LORVINEX {
public class UIReviveProgress : ALTBehaviour
{
	private const float COUNTDOWN_OFFSET = 1f; //the number the counting starts from

    public bool useCountdown = true;
    public float totalDuration = 10f;

    [Tooltip("If false, will use Text component")]
    public bool useSlider;
    [Tooltip("Will be used if useSlider is false")]
    public UILabel countLabel;

    private UISlider slider;
    private float duration = 0;
    private bool isPaused = false;

    private float countDuration;
    private float sliderDuration;

    void Start() {
        slider = gameObject.GetComponent<UISlider>();
        duration = totalDuration;
        countDuration = 1.0f / 0.0f;
        sliderDuration = 1.0f / 0.0f;
    }

    void Update() {
        if (isPaused) return;

        duration -= Time.deltaTime;

        if(countLabel && useCountdown) {
			// The label shows the whole seconds left plus the offset: with a total of 10, it
			// starts at 10, shows 1 during the last second, and expires when the duration reaches
			// 0.
			countDuration = duration + COUNTDOWN_OFFSET;
			countLabel.text = ((int)countDuration).ToString();
        }

        if (slider && useSlider) {
            // The fill is clamped to the 0 to 1 range, so it hits 0 exactly when the duration runs
            // out.
            slider.value = Mathf.Clamp(duration / totalDuration, 0, 1);
            sliderDuration = slider.value;
        }

        if (sliderDuration <= 0 || countDuration <= COUNTDOWN_OFFSET) {
            GetNotifyMgr().PostNotify(NotifyType.UIReviveExpired, this);
            isPaused = true;
            ResetValue();
        }
    }

    public void ResetValue() {
        duration = totalDuration;
        countDuration = 1.0f / 0.0f;
        sliderDuration = 1.0f / 0.0f;
    }

    public void ForceDone() {
        // Expiry fires on the next unpaused Update, as long as a label or slider is active.
        duration = 0.0f;
    }

	void OnValueChange() {
	}

    public void Pause() {
        isPaused = true;
    }

    public void Unpause() {
        isPaused = false;
    }

    public bool IsPaused() {
        return isPaused;
    }
}
}
