/*
 * Plays background music, stings and sound effects through AudioSource objects gathered under one
 * parent that Init builds, so Init must run before the other methods. Music muting is saved in the
 * game's user data store and effect muting in PlayerPrefs, and each play method checks these
 * first. Coin sounds rotate over their own sources and share one time stamp, so rapid collections
 * rise in pitch.
 */
using System.Collections;

using UnityEngine;

namespace LORVINEX {
	public class AudioMgr {
		AudioSource asBGMusic;
		AudioSource asSting;
		GameObject goParent;
		GameObject goBGMusic;
		GameObject goSting;
		float origVolBGMusic;
		float origVolSting;
		/// <summary>
		/// Ring position for sfxSet; PlaySFX advances it before use, so the first effect plays on
		/// source 1.
		/// </summary>
		int sfxLastIdx;
		AudioSource[] coinSet;
		AudioClip coinClip;
		int coinCount;
		int coinLastIdx;
		/// <summary>
		/// Time.time of the last coin or level-bar sound; both methods read and write it.
		/// </summary>
		float coinLastPlayed;
		AudioSource[] sfxSet = new AudioSource[SFX_C]; // for multi sources for 1 sfx
		float coinPitch = 1.0f;
		float coinPitchDelta = 0.1f;
		float coinPitchMax = 2.0f;
		/// <summary>
		/// Gaps longer than this restart coin pitch at 1.0; gaps shorter than coinMinDeltaTime
		/// (about 1/30 s) drop the call.
		/// </summary>
		float coinMaxDeltaTime = 0.5f;
		float coinMinDeltaTime = 0.033333335f;
		private const int SFX_C = 10; // for limiting sfx multi sources


		#region Public Functions
		public AudioMgr() {
		}
		#endregion


		#region Public Functions
		public void Init() {
			goParent = new GameObject("AudioMgrObj");

			// BG Music
			goBGMusic = GameObject.Find("BGMusicSource");
			// Each scene source is optional; if absent its AudioSource stays null and the music or
			// sting methods return early.
			if ( goBGMusic ) {
				asBGMusic = goBGMusic.GetComponent<AudioSource>();
				origVolBGMusic = asBGMusic.volume;
				goBGMusic.transform.parent = goParent.transform;
			}

			// Sting
			goSting = GameObject.Find("StingSource");
			if ( goSting ) {
				asSting = goSting.GetComponent<AudioSource>();
				origVolSting = asSting.volume;
				goSting.transform.parent = goParent.transform;
			}
			if ( origVolSting == 0 ) {
			}

			// SFX
			for (int i = 0; i < SFX_C; ++i) {
				GameObject goSfx = new GameObject("SFXSource" + i);
				sfxSet[i] = goSfx.AddComponent<AudioSource>();
				goSfx.transform.parent = goParent.transform;
			}

			if ( asBGMusic != null ) {
				asBGMusic.mute = !IsBGMusicEnabled();
			}

            // Without data constants coinClip stays null and both coin methods do nothing; when
            // present, the delta and max replace the field defaults.
            DataConstants dc = GameMgr.Instance.GetDataConstants();
            if (dc != null) {
                coinClip = dc.coinCollect;
                coinCount = dc.coinCollectSourceCount;
                coinPitchDelta = dc.coinCollectPitchDelta;
                coinPitchMax = dc.coinCollectPitchMax;

                coinSet = new AudioSource[coinCount];
                for (int i = 0; i < coinCount; ++i) {
                    GameObject goSfx = new GameObject("coinSource" + i);
                    coinSet[i] = goSfx.AddComponent<AudioSource>();
                    goSfx.transform.parent = goParent.transform;
                }
            }
		}
		
		public void SetBGMusic(AudioClip clip, bool isLoop=true) {
			if ( asBGMusic == null ) {
				return;
			}
			if ( asBGMusic.clip == clip ) {
				return;
			}
			
			// Restores the volume read in Init, which a sting fade may have left lowered.
			asBGMusic.volume = origVolBGMusic;
			asBGMusic.loop = isLoop;
			asBGMusic.clip = clip;
			if ( IsBGMusicEnabled() ) {
				asBGMusic.Play();
			}
		}
		
		public AudioClip GetBGMusic() {
			return asBGMusic.clip;
		}
		
		public void RestartBGMusic() {
			if ( asBGMusic == null ) {
				return;
			}
			asBGMusic.Stop();
			asBGMusic.Play();
		}
		
		public void SetEnableBGMusic(bool e) {
			if ( asBGMusic == null ) {
				return;
			}
			asBGMusic.mute = !e;
			if ( e ) { // Play only if true
				asBGMusic.Play();
			}
			
			// Stored as 0 for enabled and 1 for muted, matching the default of 0 read in
			// IsBGMusicEnabled.
			int res = (e == true ? 0 : 1);
			GameMgr.GetUDM().SetInt("BGMusicMute", res);
		}
		
		public bool IsBGMusicEnabled() {
			int res = GameMgr.GetUDM().GetInt("BGMusicMute", 0);
			return (res == 0 ? true : false);
		}
		
		/// <summary>
		/// Saves the effect preference and also sets NGUI's global sound volume to 1 or 0 so UI
		/// sounds follow it.
		/// </summary>
		public void SetEnableSfx(bool e) {
            int res = (e == true ? 0 : 1);
            PlayerPrefs.SetInt("SFXMute", res);
            if (e) {
                NGUITools.soundVolume = 1.0f;
            } else {
                NGUITools.soundVolume = 0.0f;
            }
		}
		
		public bool IsSfxEnabled() {
			int res = PlayerPrefs.GetInt("SFXMute", 0);
			return (res == 0 ? true : false);
		}
		
		public void PlaySting(AudioClip clip) {
			if ( asSting == null ) {
				return;
			}
			// Repeating the clip already loaded is ignored, so the same sting only plays again
			// after a different one.
			if ( asSting.clip == clip ) {
				return;
			}
			
			asSting.loop = false;
			asSting.clip = clip;
			asSting.Play();

			// Ducks the music to silence over 0.75 s, then starts raising it back 0.75 s before
			// the sting ends; for a 3 s sting the rise starts at 2.25 s and finishes at 3 s.
			Fade(goBGMusic, origVolBGMusic, true, 0.75f, 0.00f, string.Empty);
			Fade(goBGMusic, origVolBGMusic, false, 0.75f, clip.length - 0.75f, string.Empty);
		}
		
		void Fade (GameObject go, float origVolume, bool isFadeOut=true, float duration=1.00f, float delay=0.00f, string OnDoneFunc="") {
			if ( go == null ) {
				return;			
			}
			Hashtable ht = new Hashtable();
			ht.Add("volume", (isFadeOut==true?0.0f:origVolume));
			ht.Add("time", duration);
            ht.Add("delay", delay);
			
            iTween.AudioTo(go, ht);			
		}

        public void PlayLevelBarSFX() {
            if (coinClip == null) {
                return;
            }
            if ( IsSfxEnabled() == false ) {
                return;
            }

            float deltaTime = Time.time - coinLastPlayed;
            if (deltaTime < coinMinDeltaTime) {
                return;
            }
            coinLastPlayed = Time.time;
            coinLastIdx = (coinLastIdx + 1) % coinCount;
            if (coinSet[coinLastIdx] == null) {
                return;
            }

            // Level-bar ticks use a fixed 0.9 pitch and leave coinPitch unchanged, though they
            // still refresh coinLastPlayed.
            coinSet[coinLastIdx].pitch = 0.90f;
            coinSet[coinLastIdx].PlayOneShot(coinClip, 1.0f);
        }

        public void PlayCoinCollect() {
            if (coinClip == null) {
                return;
            }
            if ( IsSfxEnabled() == false ) {
                return;
            }

            float deltaTime = Time.time - coinLastPlayed;
            if (deltaTime < coinMinDeltaTime) {
                return;
            }
            // With delta 0.1 and max 2.0, collections 0.2 s apart play at 1.0, 1.1, 1.2 and so on
            // up to 2.0; a pause over 0.5 s starts again at 1.0.
            if (deltaTime > coinMaxDeltaTime) {
                coinPitch = 1.0f;
            } else {
                coinPitch += coinPitchDelta;
                if (coinPitch > coinPitchMax) {
                    coinPitch = coinPitchMax;
                }
            }

            coinLastPlayed = Time.time;
            coinLastIdx = (coinLastIdx + 1) % coinCount;
            AudioSource asCoin = coinSet[coinLastIdx];
            if (asCoin == null) {
                return;
            }

            asCoin.pitch = coinPitch;
            asCoin.PlayOneShot(coinClip, 1.0f);
        }

		public void PlaySFX(AudioClip clip) {
            PlaySFX(clip, 1.0f);
		}

        public void PlaySFX(InfoClip infoClip) {
            if (infoClip != null && infoClip.clip != null) {
                PlaySFX(infoClip.clip, infoClip.volume);
            }
        }

        public void PlaySFX(AudioClip clip, float volume) {
            if (IsSfxEnabled() == false) {
                return;
            }

            sfxLastIdx = (sfxLastIdx + 1) % SFX_C;
            AudioSource asSfx = sfxSet[sfxLastIdx];
            if (asSfx == null) {
                return;
            }

            // Clamps volume to 0..1, so 1.5 plays at 1.
            if (volume < 0.0f) {
                volume = 0.0f;
            } else if (volume > 1.0f) {
                volume = 1.0f;
            }
            asSfx.PlayOneShot(clip, volume);
        }
		#endregion
	}
}
