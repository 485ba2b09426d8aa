using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The powerups prompt; its button closes this window and opens the store's powerups category.
/// </summary>
public class UIPowerupsWindow : MonoBehaviour
{
    // opens the page with all powerups
    public void OpenPowerUpsPage()
    {
        GetComponent<PopupWindow>().CloseWindow(); //closes the current window
        CategoryController.ChangeCategory(StoreAsset.PowerUps_Category); //opens a powerup category in store
    }
}
