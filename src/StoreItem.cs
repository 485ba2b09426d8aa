/*
 * Shows a purchasable store item's picture, name and description in this object's children, adds
 * the current amount when the power-ups category is active, and passes the item to ButtonBuy.
 * Awake makes the most recently awakened StoreItem the static Instance.
 */
using UnityEngine;
using Soomla.Store;
using UnityEngine.UI;

public class StoreItem : MonoBehaviour
{
    public static StoreItem Instance;

    public Image ItemImageObject { get; private set; }

    public Text ItemNameObject { get; private set; }

    public Text ItemDescriptionObject { get; private set; }

    public VirtualItem ActiveItem { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    public void LoadItemData(PurchasableVirtualItem item)
    {
        ActiveItem = item;
        ItemImageObject = GetComponentInChildren<Image>();
        // The first Text found in the children is the name and the second is the description, so
        // at least two are needed.
        ItemNameObject = GetComponentsInChildren<Text>()[0];
        ItemDescriptionObject = GetComponentsInChildren<Text>()[1];

        ItemImageObject.sprite = item.ItemPicture;
        ItemNameObject.text = item.Name;
        ItemDescriptionObject.text = item.Description;

        if(CategoryController.activeCategory.Name == StoreAsset.PowerUps_Category.Name)
        {
            ItemDescriptionObject.text += "\nCurrently active: " + GameExtensions.GetPowerUpItemAmount(item.ItemId);
        }

        ButtonBuy.Instance.SetItemToBuy(item);

        return;
    }
}
