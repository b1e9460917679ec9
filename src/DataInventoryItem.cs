/*
 * Wraps a store resource entry for the inventory, keeping its IAP ID, its type and a selection
 * flag.
 */
using UnityEngine;

namespace LORVINEX
{
    public class DataInventoryItem
    {
        public bool isSelected;

        private string iapID;
        private ResourcesStore.Info resourceInfo;
        private ResourcesStore.Type type;

        /// <summary>
        /// A null entry throws UnityException, so every instance holds resource info, the IAP ID
        /// and type taken from it, and an isSelected flag that starts false.
        /// </summary>
        public DataInventoryItem(ResourcesStore.Info res)
        {
            if (res != null)
            {
                resourceInfo = res;
                iapID = res.idIAP;
                type = res.type;
                isSelected = false;
            }
            else
                throw new UnityException();
        }

        public string GetIAPID()
        {
            if (iapID != null)
                return iapID;

            return (null);
        }

        public ResourcesStore.Info GetItemInfo()
        {
            if (resourceInfo != null)
                return resourceInfo;

            return (null);
        }

        public ResourcesStore.Type GetItemType()
        {
            return type;
        }

        public bool IsCurrentlySelected()
        {
            return isSelected;
        }
    }
}
