/*
 * A comic selection button that posts a ComicSelected notification on click, but only when it
 * holds comic info and has been unlocked. SetLock toggles the lock overlay and the button's
 * enabled flag. It also dims the thumbnail to dark grey, or restores the tint captured in Start
 * when unlocked.
 */
using UnityEngine;
using System.Collections;

namespace LORVINEX
{
    public class DataComicBtn : ALTBehaviour
    {
        public GameObject selectedGO;
        public GameObject lockedGO;
        public GameObject thumbnailSprite;
        public DataComics.Info info;

        private bool isUnlocked = false;
        private Color darkGrey = new Color(0.25f, 0.25f, 0.25f, 1f);
        private Color originalColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        private void Start()
        {
            UISprite sprite = thumbnailSprite.GetComponent<UISprite>();
            if (sprite != null)
            {
                // Saves the inspector tint so that unlocking can restore it instead of forcing
                // white.
                originalColor = sprite.color;
            }
        }

        public void OnClick()
        {
            if (GetNotifyMgr() == null || info == null || !isUnlocked) return;

            Hashtable ht = new Hashtable();
            GetNotifyMgr().PostNotify(NotifyType.ComicSelected, this, ht);
        }

        public void SetLock(bool isUnlocked)
        {
            this.isUnlocked = isUnlocked;

            if (lockedGO != null)
            {
                lockedGO.SetActive(!isUnlocked);
            }

            // Without a UIButton the method stops here, so the thumbnail tint is left unchanged.
            UIButton ui = gameObject.GetComponent<UIButton>();
            if (ui == null) return;
            ui.isEnabled = isUnlocked;

            if (thumbnailSprite == null) return;
            UISprite uiSprite = thumbnailSprite.GetComponent<UISprite>();
            if (uiSprite == null) return;
            if (isUnlocked)
            {
                uiSprite.color = originalColor;
            }
            else
            {
                uiSprite.color = darkGrey;
            }
        }
    }
}
