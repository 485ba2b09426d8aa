/*
 * Declares the game's store catalog for the Soomla store: one coin currency handed to the store,
 * six coin packs, eight single-use power-ups, seven lifetime ships and a lifetime no-ads item,
 * grouped into four categories. Each item's id and sprite path live in a two-entry string array.
 * The item objects are built once in static initializers, so those declarations must stay in
 * textual order. The instance methods hand these static objects to the store as the catalog. The
 * static helpers rebuild the same arrays to look items up by id, expand a category into items and
 * read prices.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Soomla;
using Soomla.Store;

/// <summary>
/// Implements the store framework's asset interface; every returned item is a shared static
/// instance, so creating a new StoreAsset costs only fresh arrays.
/// </summary>
public class StoreAsset : IStoreAssets {
	public const string Reward_FreePointsID = "FreePointsRewardID";

	public const string COINS_CURRENCY_ID = "coins_currency_ID";
	public const string DIAMONDS_CURRENCY_ID = "diamonds_currency_ID";

	/// <summary>
	/// Each info array holds the item id at index 0 and the Resources path of its sprite at index
	/// 1; the items and category id lists below read both by index, so the order within each array
	/// must not change.
	/// </summary>
	public static string[] COINS_FREE_PACK_INFO 	= { "coins_free_ID", "Images/UI/garage/Categories/category3_content/free"};
	public static string[] COINS_1000_PACK_INFO 	= { "coins_1000_ID", "Images/UI/garage/Categories/category3_content/pack1"};
	public static string[] COINS_2500_PACK_INFO 	= { "coins_2500_ID", "Images/UI/garage/Categories/category3_content/pack2"};
	public static string[] COINS_5000_PACK_INFO 	= { "coins_5000_ID", "Images/UI/garage/Categories/category3_content/pack3"}; 
	public static string[] COINS_10000_PACK_INFO 	= { "coins_10000_ID", "Images/UI/garage/Categories/category3_content/pack4"};
	public static string[] COINS_15000_PACK_INFO 	= { "coins_15000_ID", "Images/UI/garage/Categories/category3_content/pack5"};

	public static string[] MONKEY_GOOD_INFO			= { "monkey_ID", "Images/UI/garage/Categories/category2_content/monkey"};
	public static string[] EXTRAFUEL_GOOD_INFO 		= { "extrafuel_ID", "Images/UI/garage/Categories/category2_content/fuel"};
	public static string[] BONUS_SHIELD_GOOD_INFO 	= { "bonus_shield_ID", "Images/UI/garage/Categories/category2_content/bonus_shield"};
	public static string[] BONUS_SPEED_GOOD_INFO 	= { "bonus_speed_ID", "Images/UI/garage/Categories/category2_content/bonus_speed"};
	public static string[] BONUS_COINMAGNET_GOOD_INFO	= { "bonus_coinMagnet_ID", "Images/UI/garage/Categories/category2_content/bonus_coinMagnet"};
	public static string[] BONUS_NUCLEARBOMB_GOOD_INFO	= { "bonus_nuclearBomb_ID", "Images/UI/garage/Categories/category2_content/bonus_nuclearBomb"};
	public static string[] BONUS_TIMESLOWER_GOOD_INFO	= { "bonus_timeSlower_ID", "Images/UI/garage/Categories/category2_content/bonus_timeSlower"};
	public static string[] BONUS_WHITEHOLE_GOOD_INFO	= { "bonus_whiteHole_ID", "Images/UI/garage/Categories/category2_content/bonus_whiteHole"};

	public static string[] SHIP1_GOOD_INFO 	= { "ship1_ID", "Images/UI/garage/Categories/category1_content/ship1"};
	public static string[] SHIP2_GOOD_INFO 	= { "ship2_ID", "Images/UI/garage/Categories/category1_content/ship2"};
	public static string[] SHIP3_GOOD_INFO 	= { "ship3_ID", "Images/UI/garage/Categories/category1_content/ship3"};
	public static string[] SHIP4_GOOD_INFO 	= { "ship4_ID", "Images/UI/garage/Categories/category1_content/ship4"};
	public static string[] SHIP5_GOOD_INFO 	= { "ship5_ID", "Images/UI/garage/Categories/category1_content/ship5"};
	public static string[] SHIP6_GOOD_INFO 	= { "ship6_ID", "Images/UI/garage/Categories/category1_content/ship6"};
	public static string[] SHIP7_GOOD_INFO 	= { "ship7_ID", "Images/UI/garage/Categories/category1_content/ship7"};

	public static string[] NO_ADS_INFO 	= { "no_ads_ID", "Images/UI/garage/Categories/category4_content/no_ads" };


	// Currency Packs:
	public static VirtualCurrency COINS_CURRENCY 	= new VirtualCurrency("Coins", "In-game currency", COINS_CURRENCY_ID);
	public static VirtualCurrency DIAMONDS_CURRENCY = new VirtualCurrency("Diamonds", "Rare in-game currency", DIAMONDS_CURRENCY_ID);


	/// <summary>
	/// Gives 25 coins for a price of 0 coins, so it needs no market purchase.
	/// </summary>
	public static VirtualCurrencyPack COINS_FREE_PACK 	= new VirtualCurrencyPack("Free Coins", "Invite your friends to get more coins!", COINS_FREE_PACK_INFO[0], 25, COINS_CURRENCY_ID,	purchaseWithCurrency(COINS_CURRENCY, 0), Resources.Load<Sprite>(COINS_FREE_PACK_INFO[1]));
	/// <summary>
	/// Market-bought packs: the first argument to purchaseWithMarket is the store product id and
	/// the second the listed price, e.g. 1000 coins for 0.99, which GetItemPrice returns as text.
	/// </summary>
	public static VirtualCurrencyPack COINS_1000_PACK 	= new VirtualCurrencyPack("1000 Coins", "Get 1000 coins!", COINS_1000_PACK_INFO[0], 1000, COINS_CURRENCY_ID,	purchaseWithMarket("1000coinspack", 0.99), Resources.Load<Sprite>(COINS_1000_PACK_INFO[1]));
	public static VirtualCurrencyPack COINS_2500_PACK 	= new VirtualCurrencyPack("2500 Coins", "Get 2500 coins!", COINS_2500_PACK_INFO[0], 2500, COINS_CURRENCY_ID, purchaseWithMarket("2500coinspack", 1.99), Resources.Load<Sprite>(COINS_2500_PACK_INFO[1]));
	public static VirtualCurrencyPack COINS_5000_PACK 	= new VirtualCurrencyPack("5000 Coins", "Get 5000 coins!", COINS_5000_PACK_INFO[0], 5000, COINS_CURRENCY_ID, purchaseWithMarket("5000coinspack", 3.99), Resources.Load<Sprite>(COINS_5000_PACK_INFO[1]));
	public static VirtualCurrencyPack COINS_10000_PACK 	= new VirtualCurrencyPack("10000 Coins", "Get 10,000 coins!", COINS_10000_PACK_INFO[0], 10000, COINS_CURRENCY_ID, purchaseWithMarket("10000coinspack" , 7.99), Resources.Load<Sprite>(COINS_10000_PACK_INFO[1]));
	public static VirtualCurrencyPack COINS_15000_PACK 	= new VirtualCurrencyPack("15000 Coins", "Get 15,000 coins!", COINS_15000_PACK_INFO[0], 15000, COINS_CURRENCY_ID, purchaseWithMarket("15000coinspack", 9.99), Resources.Load<Sprite>(COINS_15000_PACK_INFO[1]));

	// Goods
	public static VirtualGood MONKEY_GOOD 			= new SingleUseVG("Mr. Monkey", "Extremely destructable unit against large enemies. Helps to pass bosses.", MONKEY_GOOD_INFO[0], purchaseWithCurrency(COINS_CURRENCY, 200), Resources.Load<Sprite>(MONKEY_GOOD_INFO[1]));
	/// <summary>
	/// Single-use goods are bought with coins; e.g. extra fuel costs 175 coins, which
	/// GetVirtualPrice returns as 175.
	/// </summary>
	public static VirtualGood EXTRAFUEL_GOOD 		= new SingleUseVG("XF-30 Extra fuel", "Get 3 barrels of fuel for easy start!", EXTRAFUEL_GOOD_INFO[0], purchaseWithCurrency(COINS_CURRENCY, 175),	Resources.Load<Sprite>(EXTRAFUEL_GOOD_INFO[1]));
	public static VirtualGood BONUS_SHIELD_GOOD 	= new SingleUseVG("AS-140 Energy Shield battery", "Battery for the powerful shield\nthat protects ship from any obstacle.", BONUS_SHIELD_GOOD_INFO[0], purchaseWithCurrency(COINS_CURRENCY, 15),	Resources.Load<Sprite>(BONUS_SHIELD_GOOD_INFO[1]));
	public static VirtualGood BONUS_SPEED_GOOD 		= new SingleUseVG("TF-K3K Nitro fuel", "Special fuel activates hyper speed and energy shield.", BONUS_SPEED_GOOD_INFO[0], purchaseWithCurrency(COINS_CURRENCY, 25), Resources.Load<Sprite>(BONUS_SPEED_GOOD_INFO[1]));
	public static VirtualGood BONUS_COINMAGNET_GOOD = new SingleUseVG("OP-S3S Magnetic module", "Electromagnetic module can help to absorb the coins.", BONUS_COINMAGNET_GOOD_INFO[0], purchaseWithCurrency(COINS_CURRENCY, 10) , Resources.Load<Sprite>(BONUS_COINMAGNET_GOOD_INFO[1]));
	public static VirtualGood BONUS_NUCLEARBOMB_GOOD = new SingleUseVG("WP-M8 Nuclear Bomb", "Massive explosion destroys everything around.\nMay slightly damage the ship.", BONUS_NUCLEARBOMB_GOOD_INFO[0], purchaseWithCurrency(COINS_CURRENCY, 30) , Resources.Load<Sprite>(BONUS_NUCLEARBOMB_GOOD_INFO[1]));
	public static VirtualGood BONUS_TIMESLOWER_GOOD = new SingleUseVG("ZL-1337 Time slower module", "Special module that allows to slow the time around the ship.", BONUS_TIMESLOWER_GOOD_INFO[0], purchaseWithCurrency(COINS_CURRENCY, 10) , Resources.Load<Sprite>(BONUS_TIMESLOWER_GOOD_INFO[1]));
	public static VirtualGood BONUS_WHITEHOLE_GOOD = new SingleUseVG("GR8-B8 Zero-Gravity module", "Protects you from being absorbed by black holes.", BONUS_WHITEHOLE_GOOD_INFO[0], purchaseWithCurrency(COINS_CURRENCY, 100) , Resources.Load<Sprite>(BONUS_WHITEHOLE_GOOD_INFO[1]));

	/// <summary>
	/// Ships are lifetime goods bought with coins; this first ship costs 0 coins.
	/// </summary>
	public static VirtualGood SHIP1_GOOD 			= new LifetimeVG("Martian Saucer Deluxe", "Strength: Basic.\nMust have for martians.",	SHIP1_GOOD_INFO[0],	purchaseWithCurrency(COINS_CURRENCY, 0),		Resources.Load<Sprite>(SHIP1_GOOD_INFO[1]));
	public static VirtualGood SHIP2_GOOD 			= new LifetimeVG("AsteroidsSmasher-5000", "Strength: Medium.\nLooks awesome.\nCool red lights.", SHIP2_GOOD_INFO[0],	purchaseWithCurrency(COINS_CURRENCY, 2500),		Resources.Load<Sprite>(SHIP2_GOOD_INFO[1]));
	public static VirtualGood SHIP3_GOOD 			= new LifetimeVG("Immortal-10000", "Strength: Medium.\n*Ignores black holes.\nAsteroids move a bit faster.", SHIP3_GOOD_INFO[0],	purchaseWithCurrency(COINS_CURRENCY, 3000),		Resources.Load<Sprite>(SHIP3_GOOD_INFO[1]));
	public static VirtualGood SHIP4_GOOD 			= new LifetimeVG("Flying Dutchman", "Strength: Basic.\nToo spooky for you.", SHIP4_GOOD_INFO[0],	purchaseWithCurrency(COINS_CURRENCY, 1500),		Resources.Load<Sprite>(SHIP4_GOOD_INFO[1]));
	public static VirtualGood SHIP5_GOOD 			= new LifetimeVG("Android-1000", "Strength: Basic.\nBe together. Not the same.", SHIP5_GOOD_INFO[0],	purchaseWithCurrency(COINS_CURRENCY, 2000),		Resources.Load<Sprite>(SHIP5_GOOD_INFO[1]));
	public static VirtualGood SHIP6_GOOD 			= new LifetimeVG("Silver Hellhound", "Strength: Low.\nSmall but nimble.", SHIP6_GOOD_INFO[0],	purchaseWithCurrency(COINS_CURRENCY, 1800),		Resources.Load<Sprite>(SHIP6_GOOD_INFO[1]));
	public static VirtualGood SHIP7_GOOD 			= new LifetimeVG("La Guerre Infernale", "Strength: Basic.\nFuture has happened sooner.", SHIP7_GOOD_INFO[0],	purchaseWithCurrency(COINS_CURRENCY, 2500),		Resources.Load<Sprite>(SHIP7_GOOD_INFO[1]));


	/// <summary>
	/// The only good bought through the market rather than with coins, under product id remove_ads
	/// at 0.99.
	/// </summary>
	public static VirtualGood NO_ADS_LTVG = new LifetimeVG("No Ads", "No More Ads!", NO_ADS_INFO[0],	purchaseWithMarket("remove_ads", 0.99), Resources.Load<Sprite>(NO_ADS_INFO[1]));

	// Categories:
	private static List<string> ShipIDs = new List<string> {SHIP1_GOOD_INFO[0], SHIP2_GOOD_INFO[0], SHIP3_GOOD_INFO[0], SHIP4_GOOD_INFO[0], SHIP5_GOOD_INFO[0], SHIP6_GOOD_INFO[0], SHIP7_GOOD_INFO[0]};
	/// <summary>
	/// Categories refer to items by id, taken from index 0 of each info array; ShipIDs must be
	/// declared above this line, because static fields initialize in textual order and the list
	/// would otherwise still be null when passed here.
	/// </summary>
	public static VirtualCategory Ships_Category = new VirtualCategory("Ships", ShipIDs, Resources.Load<Sprite>("images/UI/garage/Categories/category1"));

	/// <summary>
	/// Lists the power-up ids in the order GetCategoryItems returns them, with the monkey last
	/// although it is declared first.
	/// </summary>
	private static List<string> PowerUpIDs = new List<string> {EXTRAFUEL_GOOD_INFO[0], BONUS_SHIELD_GOOD_INFO[0], BONUS_SPEED_GOOD_INFO[0], BONUS_COINMAGNET_GOOD_INFO[0], BONUS_NUCLEARBOMB_GOOD_INFO[0], BONUS_TIMESLOWER_GOOD_INFO[0], BONUS_WHITEHOLE_GOOD_INFO[0], MONKEY_GOOD_INFO[0]};
	public static VirtualCategory PowerUps_Category = new VirtualCategory("Power-ups", PowerUpIDs, Resources.Load<Sprite>("images/UI/garage/Categories/category2"));

	private static List<string> CurrencyPackIDs = new List<string> {COINS_FREE_PACK_INFO[0], COINS_1000_PACK_INFO[0], COINS_2500_PACK_INFO[0], COINS_5000_PACK_INFO[0], COINS_10000_PACK_INFO[0], COINS_15000_PACK_INFO[0]};
	public static VirtualCategory CurrencyPacks_Category = new VirtualCategory("Currencies", CurrencyPackIDs, Resources.Load<Sprite>("images/UI/garage/Categories/category3"));

	private static List<string> NoAdsIDs = new List<string> {NO_ADS_INFO[0]};
	public static VirtualCategory NoAds_Category = new VirtualCategory("Remove Ads category", NoAdsIDs, Resources.Load<Sprite>("images/UI/garage/Categories/category4"));

	/// <summary>
	/// Constant version number reported to the store framework along with this catalog.
	/// </summary>
	public int GetVersion() {
		return 7;
	}
	       		
	/// <summary>
	/// Returns a single currency, coins, which every coin price and pack in this class refers to.
	/// </summary>
	public VirtualCurrency[] GetCurrencies(){
		return new VirtualCurrency[]{ COINS_CURRENCY };
	}
		
	/// <summary>
	/// Returns all sixteen goods: eight single-use, seven ships and the no-ads item;
	/// GetStoreItemById searches this array, so a good left out here cannot be found by id.
	/// </summary>
	public VirtualGood[] GetGoods() {
		return new VirtualGood[]{EXTRAFUEL_GOOD, MONKEY_GOOD, BONUS_SHIELD_GOOD, BONUS_SPEED_GOOD, BONUS_COINMAGNET_GOOD, BONUS_NUCLEARBOMB_GOOD, BONUS_TIMESLOWER_GOOD, BONUS_WHITEHOLE_GOOD, SHIP1_GOOD, SHIP2_GOOD, SHIP3_GOOD, SHIP4_GOOD, SHIP5_GOOD, SHIP6_GOOD, SHIP7_GOOD, NO_ADS_LTVG};
	}
	
	/// <summary>
	/// Returns all six coin packs; these are the second half of the GetStoreItemById search.
	/// </summary>
	public VirtualCurrencyPack[] GetCurrencyPacks() {
		return new VirtualCurrencyPack[] { COINS_FREE_PACK, COINS_1000_PACK, COINS_2500_PACK, COINS_5000_PACK, COINS_10000_PACK, COINS_15000_PACK };
	}

	/// <summary>
	/// Builds a throwaway instance to reach the category array, then compares Name with ordinal
	/// string equality, so "Ships" matches but "ships" does not; returns null when no category has
	/// that name.
	/// </summary>
	public static VirtualCategory GetCategoryByName(string name){
		return new StoreAsset().GetCategories().Where(c => c.Name == name).FirstOrDefault();
	}

	public VirtualCategory[] GetCategories(){
		return new VirtualCategory[] { Ships_Category, PowerUps_Category, CurrencyPacks_Category, NoAds_Category };
	}

	/// <summary>
	/// Maps each id of the category, in its listed order, through GetStoreItemById; an id with no
	/// matching good or pack adds a null entry rather than being skipped, so the result has as many
	/// entries as the category has ids.
	/// </summary>
	public static List<PurchasableVirtualItem> GetCategoryItems(VirtualCategory category){
		List<PurchasableVirtualItem> vi = new List<PurchasableVirtualItem>(category.GoodItemIds.Count);
		for (int i = 0; i < category.GoodItemIds.Count; i++) 
			vi.Add(GetStoreItemById(category.GoodItemIds[i]));
		
		return vi;
	}

	/// <summary>
	/// Market items give their price, e.g. "0.99" for the 1000-coin pack, formatted with the
	/// current culture; everything else is read as a coin price, e.g. "200" for the monkey. A
	/// purchase type that is neither makes the cast null and throws.
	/// </summary>
	public static string GetItemPrice(PurchasableVirtualItem item){
		if (item.PurchaseType is PurchaseWithMarket)
			return (item.PurchaseType as PurchaseWithMarket).MarketItem.Price.ToString();
		else
			return (item.PurchaseType as PurchaseWithVirtualItem).Amount.ToString();
	}
	
	/// <summary>
	/// Assumes a coin purchase: for a market-bought item such as a coin pack the cast yields null
	/// and reading Amount throws a NullReferenceException.
	/// </summary>
	public static int GetVirtualPrice(PurchasableVirtualItem item){
		return (item.PurchaseType as PurchaseWithVirtualItem).Amount;
	}
	
	/// <summary>
	/// Linear search over all goods followed by all currency packs, rebuilt on every call; the loop
	/// does not stop at a match, so if two items shared an id the later one would win, and an
	/// unknown id returns null. Currencies themselves are not searched.
	/// </summary>
	public static PurchasableVirtualItem GetStoreItemById(string id){
		PurchasableVirtualItem pvi = null;
		List<PurchasableVirtualItem> allItems = new List<PurchasableVirtualItem>();
		allItems.AddRange(new StoreAsset().GetGoods());
		allItems.AddRange(new StoreAsset().GetCurrencyPacks());
		for (int i = 0; i < allItems.Count; i++) {
			if (allItems [i].ItemId == id)
				pvi = allItems [i];
		}
		return pvi;
	}

	/// <summary>
	/// Wraps a coin cost as a purchase paid with the currency's item id; static because it runs
	/// inside the static field initializers above.
	/// </summary>
	private static PurchaseWithVirtualItem purchaseWithCurrency(VirtualCurrency currency, int amount){
		 return new PurchaseWithVirtualItem(currency.ItemId, amount);
	}

	/// <summary>
	/// Pairs a market product id with its listed price.
	/// </summary>
	private static PurchaseWithMarket purchaseWithMarket(string MarketItemID, double price){
		return new PurchaseWithMarket(MarketItemID, price);
	}


}
