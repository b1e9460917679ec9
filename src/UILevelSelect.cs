/*
 * Shows the equipped IAP_Char hero and its vehicle on the level-select screen, and opens the
 * character store when the hero is clicked. UpdateHeroIconData registers one HeroUpdated listener
 * and redraws from the inventory. OnChangeCharacter, run by that notification, also resolves the
 * button, sprite and label components before redrawing. ChangeCharacterIcon draws nothing until
 * those components have been resolved once. OnDestroy removes the listener if it was added.
 */
using UnityEngine;

namespace LORVINEX
{
    public class UILevelSelect : ALTBehaviour
    {
        //character display
        public GameObject heroSpriteObject;
        public GameObject heroLabelObject;
        //Vehicle
        public UIButton vehButton;
        public UILabel vehLabel;
        public UISprite vehicleSprite;
        /// <summary>
        /// Ensures a single HeroUpdated registration per instance and tells OnDestroy whether to
        /// remove it.
        /// </summary>
        private bool hasAddedListener = false;

        private DataInventoryItem currentHero;
        private UIButton heroButton;
        private UISprite heroSprite;
        private UILabel heroLabel;
        
        /// <summary>
        /// Before any HeroUpdated notification the hero components are unresolved, so
        /// ChangeCharacterIcon returns false and only the listener registration takes effect.
        /// </summary>
        public void UpdateHeroIconData()
        {
            InventoryMgr im = GameMgr.Instance.GetInventoryMgr();
            NotifyMgr nm = GameMgr.Instance.GetNotifyMgr();

            if (im == null)
            {
                return;
            }
            if (nm == null)
            {
                return;
            }
            // Registered only once per instance; it is removed at destroy.
            if (!hasAddedListener)
            {
                nm.AddListener(NotifyType.HeroUpdated, OnChangeCharacter);
                hasAddedListener = true;
            }

            currentHero = im.GetCurrentlyUsedItem(ResourcesStore.Type.IAP_Char);
            if (currentHero == null)
            {
                return;
            }
            ChangeCharacterIcon(currentHero);
        }

        //click the character to go to store
        public void OnCharacterClick()
        {
            // Data is refreshed before the store opens.
            UIMgr uim = GetUIMgr();
            if (uim == null)
            {
                return;
            }
            UpdateHeroIconData();
            uim.ShowUI("UIStoreCharacter");
        }

        private void OnChangeCharacter(Notify n)
        {
            InventoryMgr im = GameMgr.Instance.GetInventoryMgr();
            if (im == null)
            {
                return;
            }

            // This local shadows the currentHero field, which only UpdateHeroIconData sets.
            DataInventoryItem currentHero = im.GetCurrentlyUsedItem(ResourcesStore.Type.IAP_Char);
            if (currentHero == null)
            {
                return;
            }
            if (heroSpriteObject == null)
            {
                return;
            }
            if (heroLabelObject == null)
            {
                return;
            }
            // Components are resolved again on every notification, and any missing one stops the
            // redraw.
            heroButton = heroSpriteObject.GetComponent<UIButton>();
            heroSprite = heroSpriteObject.GetComponent<UISprite>();
            heroLabel = heroLabelObject.GetComponent<UILabel>();
            if(heroButton == null)
            {
                return;
            }
            if (heroSprite == null)
            {
                return;
            }
            if (heroLabel == null)
            {
                return;
            }
            ChangeCharacterIcon(currentHero);
        }

        /// <summary>
        /// Returns true only after a full redraw. It needs the resolved sprite and button plus an
        /// icon name, product name and icon atlas, and returns false on anything missing.
        /// </summary>
        private bool ChangeCharacterIcon(DataInventoryItem heroItem)
        {
            if(heroItem == null)
            {
                return false;
            }
            if(heroSprite == null)
            {
                return false;
            }
            if(heroButton == null)
            {
                return false;
            }

            ResourcesStore.Info info = heroItem.GetItemInfo();
            if(info == null)
            {
                return false;
            }
            if(string.IsNullOrEmpty(info.iconName))
            {
                return false;
            }
            if(string.IsNullOrEmpty(info.productName))
            {
                return false;
            }
            if(info.iconAtlas == null)
            {
                return false;
            }
            heroSprite.atlas = info.iconAtlas;
            heroSprite.spriteName = info.iconName;
            // The button's normal sprite is set too, so its state changes show the new icon rather
            // than the old one.
            heroButton.normalSprite = info.iconName;

            //Change the vehicle
            if (vehicleSprite != null)
            {
                // Only the vehicle sprite name changes; it keeps its own atlas, so the name must
                // exist there.
                vehicleSprite.spriteName = info.iconVehicleName;
                vehButton.normalSprite = info.iconVehicleName;
            }
            if (vehLabel != null)
            {
                vehLabel.text = info.vehicleName;
            }


            heroLabel.text = heroItem.GetItemInfo().productName;
            return true;
        }

        void OnDestroy()
        {
            NotifyMgr nm = GetNotifyMgr();
            // Removes only a listener this instance added.
            if (hasAddedListener && nm != null)
            {
                nm.RemoveListener(NotifyType.HeroUpdated, OnChangeCharacter);
            }
        }
    }
}
