/*
 * Drives the store's single action button. It shows a price, "Use" or "Active" for the item picked
 * in the store. When pressed, it buys that item, activates it, or jumps to a currency pack that
 * covers the missing coins. SetItemToBuy has to run before Buy, because Buy acts on the
 * SelectedItem and ButtonState that it sets. Buy ends by reloading the item view through
 * StoreItem. Other classes reach the button through the static Instance set in Awake, and
 * StoreController uses it to change the state after balance events.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using Soomla;
using Soomla.Store;

public class ButtonBuy : MonoBehaviour {

	public static ButtonBuy Instance;


	public Sprite ButtonIdleSprite;
	public Sprite ButtonPressedSprite;

	public Sprite ButtonUseSprite;
	public Sprite ButtonUsePressedSprite;

	public Sprite ButtonDisabledSprite;

	public PurchasableVirtualItem SelectedItem {
		get;
		private set;
	}

	public enum ButtonBuyStates {
		buy,
		use,
		disabled
	};

	ButtonBuyStates _buttonState;

	/// <summary>
	/// Each state swaps the sprites and interactivity. The buy branch leaves the label alone
	/// because SetItemToBuy has already written the price into it.
	/// </summary>
	public ButtonBuyStates ButtonState {
		get {
			return _buttonState;
		}
		set {
			_buttonState = value;

			if(value == ButtonBuyStates.buy) {
				GetComponent<Button>().interactable = true;
				SetButtonSprites(ButtonIdleSprite, ButtonPressedSprite);
			}else if (value == ButtonBuyStates.use) {
				GetComponent<Button>().interactable = true;
				SetButtonSprites(ButtonUseSprite, ButtonUsePressedSprite);
				GetComponentInChildren<Text>().text = "Use";
			}else if(value == ButtonBuyStates.disabled) {
				GetComponent<Button>().interactable = false;
				GetComponent<Image>().sprite = ButtonDisabledSprite;
				GetComponentInChildren<Text>().text = "Active";
			}
		}
	}

	private void SetButtonSprites(Sprite ButtonIdle, Sprite ButtonPressed)
	{
		// A new SpriteState leaves the highlighted and disabled sprites unset, so only the pressed
		// sprite is swapped in.
		SpriteState spriteState = new SpriteState();

		GetComponent<Image>().sprite = ButtonIdle;
		spriteState.pressedSprite = ButtonPressed;
		GetComponent<Button>().spriteState = spriteState;
	}

	void Awake()
	{
		Instance = this;
	}

	public void SetItemToBuy(PurchasableVirtualItem item)
	{
		// In the ships category, the ship already stored as the player's gets a disabled "Active"
		// button, and SelectedItem keeps its old value.
		if (CategoryController.activeCategory.Name == StoreAsset.Ships_Category.Name && GameExtensions.GetShipType(item.ItemId) == GameExtensions.GetShipType())
		{
			ButtonState = ButtonBuyStates.disabled;
			return;
		}

		SelectedItem = item;
		bool buyWithReal = false;

		if (item.PurchaseType is PurchaseWithMarket)
		{
			buyWithReal = true;
		}

		string priceString = StoreAsset.GetItemPrice(item);
		// GetItemPrice returns a string, so both "0" and "0.0" count as free.
		if ((priceString == "0")||(priceString == "0.0")) {
			GetComponentInChildren<Text> ().text = "Free";
		} else {
			// Market items show a dollar price. Virtual items show the coin cost with group
			// separators, e.g. 1500 gives "1,500 CS" in a culture that uses commas.
			GetComponentInChildren<Text> ().text = (buyWithReal) ? "$" + priceString : StoreAsset.GetVirtualPrice (item).ToString ("N0") + " CS";
		}

		if (item.GetType () == typeof(VirtualCurrencyPack)) 
		{
			ButtonState = ButtonBuyStates.buy;
			return;
		} 
			

		// A good with a balance above zero can be used, except single-use goods, which stay
		// buyable.
		if (item.GetBalance () > 0 && item.GetType () != typeof(SingleUseVG)) {
			ButtonState = ButtonBuyStates.use;
		} else {
			ButtonState = ButtonBuyStates.buy;
		}

	}

	public void Buy()
	{
		if (ButtonState == ButtonBuyStates.buy)
		{
			BuyItem(SelectedItem);
		}
		else if (ButtonState == ButtonBuyStates.use)
		{
			UseItem(SelectedItem);
		}

		StoreItem.Instance.LoadItemData(SelectedItem);
	}

	void BuyItem(PurchasableVirtualItem item)
	{
		if (item != null)
		{
			if (item.PurchaseType is PurchaseWithMarket || (item.PurchaseType is PurchaseWithVirtualItem && item.CanAfford()))
			{
				if (item.ItemId == StoreAsset.COINS_FREE_PACK.ItemId)
				{
					if (!FB.IsLoggedIn) {
						GameStaticExtensions.Spawn(FBHolder.instance.LoginWindowPrefab, true);
					} else {
						StoreController.instance.GiveFreePoints();
					}
				}else{
					item.Buy(item.ItemId + ":purchased");
				}
			}
			else if (item.PurchaseType is PurchaseWithVirtualItem && !item.CanAfford()){
				Debug.Log("Not enough coins");
					
				CategoryController.ChangeCategory(StoreAsset.CurrencyPacks_Category);
				// Picks the first pack that covers the shortfall. For example, a price of 500 with
				// 320 coins needs 180, so the first pack with at least 180 is chosen.
				VirtualCurrencyPack pack =
					new StoreAsset().GetCurrencyPacks()
					.Where(cp => cp.CurrencyAmount >= (StoreAsset.GetVirtualPrice(item) - PlayerCoinsAmount.GetPlayerCoinsAmount()))
					.FirstOrDefault();
					
				CategoryController.ChangeCategory(StoreAsset.CurrencyPacks_Category);
				StoreController.instance.SelectItem(
					StoreAsset.CurrencyPacks_Category,
					StoreAsset.GetCategoryItems(StoreAsset.CurrencyPacks_Category).FindIndex(p => p.ItemId == pack.ItemId));
					
				AudioSource.PlayClipAtPoint(GameExtensions.instance.ClickSound, Vector3.zero);
			}
		}else{
			Debug.Log("Item you are trying to buy is null.");
		}
	}

	void UseItem(PurchasableVirtualItem item)
	{
		AudioSource.PlayClipAtPoint(GameExtensions.instance.ItemSelectedClickSound, Vector3.zero);
		if (item.GetBalance () > 0) {
			StoreController.instance.ActivateGood (item as VirtualGood);
		} 
	}
}
