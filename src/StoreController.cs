/*
 * Shows one item at a time from the active category in a spawned frame, moves between items and
 * reacts to store balance events. Start opens the first category and subscribes to the balance
 * events. In the ships category it then steps to the ship stored under "shipType". A change in a
 * good's balance activates that good, and for reusable goods it also switches ButtonBuy to use.
 * PlayerCoinsAmount animates currency changes. The class also sends Facebook invites and gives one
 * free coins pack per accepted invitee.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Soomla;
using Soomla.Store;
using System;

public class StoreController : MonoBehaviour {
	public static StoreController instance;
	public GameObject storeFrameItemPrefab;

	/// <summary>
	/// Gets or sets the current items in selected category. By default, if the ships or points categories are selected, items gets ordered by price
	/// </summary>
	/// <value>The current items.</value>
	private static List<PurchasableVirtualItem> _currentItems;
	public static List<PurchasableVirtualItem> currentItems {
		get {
			return _currentItems;
		}
		set {
			_currentItems = value;

			if (CategoryController.activeCategory == StoreAsset.Ships_Category || CategoryController.activeCategory == StoreAsset.CurrencyPacks_Category) {
				// Ships and currency packs are sorted in place by numeric price, e.g. "0.99"
				// before "4.99". This depends on activeCategory being set first, as ChangeCategory
				// does.
				_currentItems.Sort((item1, item2) => Convert.ToDouble(StoreAsset.GetItemPrice(item1)).CompareTo(Convert.ToDouble(StoreAsset.GetItemPrice(item2))));
			}
		}	
	}

	[HideInInspector]
	public GameObject currentItemFrame;

	void Awake () {

		instance = this;
	}

	void Start () {
		CategoryController.ChangeCategory(new StoreAsset().GetCategories()[0]);

		StartCoroutine(CR_FindShip ());

		StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
		StoreEvents.OnGoodBalanceChanged += onGoodBalanceChanged;
	}

	void OnDestroy()
	{
		StoreEvents.OnCurrencyBalanceChanged -= onCurrencyBalanceChanged;
		StoreEvents.OnGoodBalanceChanged -= onGoodBalanceChanged;
	}
	public void onCurrencyBalanceChanged(VirtualCurrency currency, int balance, int amountAdded)
	{
		PlayerCoinsAmount.Instance.UpdateVisualBalance(balance, amountAdded);
	}

	public void onGoodBalanceChanged(VirtualGood good, int balance, int amountAdded) {
		// Single-use goods and currency packs can be bought again, so they leave the button state
		// as it is.
		if (ButtonBuy.Instance != null && good.GetType () != typeof(Soomla.Store.SingleUseVG) && good.GetType () != typeof(Soomla.Store.VirtualCurrencyPack))
			ButtonBuy.Instance.ButtonState = ButtonBuy.ButtonBuyStates.use;

		ActivateGood (good);
		if(GameObject.FindWithTag("Garage")){
			GameStaticExtensions.Play(ButtonBuy.Instance.GetComponent<AudioSource>().clip, true);
		}
	}

	public void ActivateGood(VirtualGood good)
	{
		if (StoreInfo.GetCategoryForVirtualGood(good.ItemId).Name == StoreAsset.Ships_Category.Name)
		{
			// The ship type stored here is what ButtonBuy and CR_FindShip compare against.
			PlayerPrefs.SetInt("shipType", GameExtensions.GetShipType(good.ItemId));
			ButtonBuy.Instance.ButtonState = ButtonBuy.ButtonBuyStates.disabled;
		}
		else if (StoreInfo.GetCategoryForVirtualGood(good.ItemId).Name == StoreAsset.PowerUps_Category.Name)
		{
			if (good.ItemId == StoreAsset.EXTRAFUEL_GOOD.ItemId)
			{
				// Each extra fuel activation adds 3 to the stored count.
				PlayerPrefs.SetInt("extraFuel_val", PlayerPrefs.GetInt("extraFuel_val") + 3);
			}
			else if(good.ItemId.Substring(0, 5) == "bonus" || good.ItemId == StoreAsset.MONKEY_GOOD.ItemId)
			{
				GameExtensions.AddBonusItem(good.ItemId);
			}	
		}
	}

	public void SelectItem(VirtualCategory category, int itemIndex = 0)
	{
		//Destroy current item
		if(currentItemFrame != null)
		{
			Destroy(currentItemFrame);
		}

		//Create new item
		currentItemFrame = GameStaticExtensions.Spawn (storeFrameItemPrefab, transform);
		currentItems = StoreAsset.GetCategoryItems(category);
		currentItemFrame.GetComponent<StoreItem>().LoadItemData(currentItems[itemIndex]);

		// The index is written only when it differs, because the setter calls SelectItem again
		// whenever the index changes.
		if (CategoryController.activeItemIndex != itemIndex) {
			CategoryController.activeItemIndex = itemIndex;
		}
	}

	public delegate void GarageEventsHandler(int amount);
	public static event GarageEventsHandler OnFriendInvited;

	public void MoveItem(bool moveRight, bool muteClickSound = false)
	{
		// The setter wraps the index and shows the new item through SelectItem, and the animation
		// then slides that new frame in.
		CategoryController.activeItemIndex += (moveRight) ? 1 : -1;
		StartCoroutine(CR_MoveItemAnimation(moveRight));

		if(!muteClickSound)
		{
			GameStaticExtensions.Play(GameExtensions.instance.ClickSound, true);
		}
	}

	private IEnumerator CR_MoveItemAnimation(bool moveRight, float timeout = 0.1F)
	{
		float timer = 0;

		// The frame starts 200 units to the side and slides back. Lerp clamps its fraction at 1,
		// so once the timer passes timeout the frame reaches endPos and the loop ends.
		Vector3 startPos = new Vector3 (currentItemFrame.transform.position.x + ((moveRight) ? 200 : -200), currentItemFrame.transform.position.y, currentItemFrame.transform.position.z);
		Vector3 endPos = new Vector3 (currentItemFrame.transform.position.x, currentItemFrame.transform.position.y, currentItemFrame.transform.position.z);
		currentItemFrame.transform.position = startPos;
		while(currentItemFrame.transform.position != endPos)
		{
			currentItemFrame.transform.position = Vector3.Lerp(startPos, endPos, timer/timeout);
			timer += Time.unscaledDeltaTime;
			yield return null;
		}
	}

	public void MoveItemLeft()
	{
		MoveItem(false);
	}

	public void MoveItemRight()
	{
		MoveItem(true);
	}


	void OnSwipeLeft()
	{
		MoveItemLeft();
	}

	void OnSwipeRight()
	{
		MoveItemRight();
	}

	public void InviteFriends() 
	{
		string message = "This game is really cool! Come and join me. now.";
		string title = "Invite your friends to join your adventures!";
		FB.AppRequest (
			message, 
			null, 
			null, 
			null, 
			string.Empty, 
			title, 
			InviteFriendsCallback
		);
	}

	public void InviteFriendsCallback(FBResult result)
	{
		// A reply without an error is scanned for "cancelled" before it is parsed as JSON with a
		// "to" list.
		if (result.Error == null && result.Text.ToString ().IndexOf ("cancelled") == -1) {
			Dictionary<string, object> d = MiniJSON.Json.Deserialize (result.Text) as Dictionary<string, object>;
			List<object> recipiens = (List<object>)d ["to"];
			int successInvites = 0;
			for (int i = 0; i < recipiens.Count; i++) {
				// Only recipients for which SaveInvitedUserID returns true earn one free coins
				// pack and count toward successInvites.
				if (GameExtensions.SaveInvitedUserID(recipiens[i].ToString())) {
					StoreAsset.COINS_FREE_PACK.Give(1);
					GameStaticExtensions.Play(ButtonBuy.Instance.GetComponent<AudioSource>().clip, true);
					successInvites++;
				}
			}

			if(OnFriendInvited != null)
				OnFriendInvited(successInvites);

			Debug.Log("You have invited " + successInvites + " friends!");
		} else {
			Debug.Log ("You have not invited anyone.");
		}
	}

	private IEnumerator CR_FindShip () {
		if (CategoryController.activeCategory == StoreAsset.Ships_Category) {
			// Moves right one item per frame, without the click sound, until the shown ship's type
			// matches the stored type.
			while (GameExtensions.GetShipType (StoreItem.Instance.ActiveItem.ItemId) != PlayerPrefs.GetInt ("shipType")) {
				MoveItem (true, true);
				yield return null;
			}
		}
		yield return null;
	}

	public void GiveFreePoints()
	{
		// Does nothing while offline. When logged out, it starts a Facebook login instead of
		// sending invites.
		if (GameExtensions.isOnline ()) {
			if (FB.IsLoggedIn) {
				InviteFriends ();
			} else {
				FBHolder.instance.FBLogin (FBHolder.instance.AuthCallback);
			}
		}
	}


}
