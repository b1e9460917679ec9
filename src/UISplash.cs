/*
 * Plays a list of splash screens one after another. Start disables every child tween, activates
 * all screens and launches the coroutine. For each screen the coroutine plays its optional sound
 * and group 0 (intro) tweens, then hides the previous screen and pauses for interval. It then
 * plays the screen's group 1 (outro) tweens. Each wait lasts as long as the longest tween
 * PlayTweens started. After the last screen it posts SplashFinished.
 */
using UnityEngine;
using System.Collections;

namespace LORVINEX {
  public class UISplash : UIBase {

    public bool firstScreenNoWait = false;
    public UIWidget[] screens;
    public float interval = 1.0f;

    public override void Start() {
      base.Start();

      // Disable all tweens; re-enable when needed
      UITweener[] tweens = GetComponentsInChildren<UITweener>(true);
      foreach (UITweener t in tweens) {
        t.enabled = false;
      }

      foreach(UIWidget screen in screens) {
        NGUITools.SetActive(screen.gameObject, true);
      }

      StartCoroutine(SplashCR());
    }

    IEnumerator SplashCR() {
      UIWidget prev = null;
      int index = 0;

      foreach(UIWidget screen in screens) {
        // With firstScreenNoWait set, the first screen skips its sound, intro tweens and interval,
        // and only tweens out.
        float time = 0.0f;

        // Tween In
        if (index > 0 || (!firstScreenNoWait && index == 0)) {
          // Play Splash SFX
          if (screen.audio != null && GetAudioMgr() != null && GetAudioMgr().IsSfxEnabled()) {
            screen.audio.Play();
          }

          time = PlayTweens(screen, true);
          yield return new WaitForSeconds(time);

          // The previous screen is turned off only after the new one has tweened in, so the two
          // overlap during the change.
          if (prev != null) {
            NGUITools.SetActive(prev.gameObject, false);
          }

          yield return new WaitForSeconds(interval);
        }

        // Tween Out
        time = PlayTweens(screen, false);
        yield return new WaitForSeconds((time));

        prev = screen;
        ++index;
      }

      GetNotifyMgr().PostNotify(NotifyType.SplashFinished, this);
    }

    /// <summary>
    /// Starts only one group's tweens (group 0 for intro, group 1 for outro) and returns the
    /// largest duration plus delay among them. For example, tweens of 0.5+0 and 0.3+0.4 give 0.7.
    /// It returns 0 when no tween matches.
    /// </summary>
    float PlayTweens(UIWidget screen, bool intro) {
      float t0 = 0.0f;
      UITweener[] tweens = screen.GetComponentsInChildren<UITweener>(true);
      foreach (UITweener t in tweens) {
        if (intro && t.tweenGroup != 0) {
          continue;
        } else if (!intro && t.tweenGroup != 1) {
          continue;
        }

        float t1 = t.duration + t.delay;
        if (t0 < t1) {
          t0 = t1;
        }

        t.enabled = true;
        t.PlayForward();
      }

      return t0;
    }
  }
}
