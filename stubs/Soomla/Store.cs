// Stand-in for the Soomla store (Soomla.Store, Soomla.Profile): a working virtual economy whose
// balances are kept in PlayerPrefs. Buying with a virtual currency takes the price and gives the
// item; a market (real money) purchase goes to a billing stand-in that answers unpaid.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        int GetVersion();
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
        VirtualCategory[] GetCategories();
    }

    public static class SoomlaStore
    {
        public static bool Initialized { get; private set; }

        /// <summary>
        /// Only keeps the assets and sets Initialized. GetVersion is not used and no
        /// store-initialized event is raised, unlike Soomla.
        /// </summary>
        public static void Initialize(IStoreAssets storeAssets)
        {
            StoreInfo.assets = storeAssets;
            Initialized = true;
        }
    }

    public static class StoreInfo
    {
        internal static IStoreAssets assets;

        public static VirtualCategory GetCategoryForVirtualGood(string goodItemId) =>
            assets?.GetCategories().FirstOrDefault(c => c.GoodItemIds.Contains(goodItemId));

        internal static VirtualItem Find(string itemId) =>
            assets == null ? null : assets.GetCurrencies().Cast<VirtualItem>().Concat(assets.GetGoods()).Concat(assets.GetCurrencyPacks()).FirstOrDefault(i => i.ItemId == itemId);
    }

    public static class StoreEvents
    {
        public static event Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
        public static event Action<VirtualGood, int, int> OnGoodBalanceChanged;

        internal static void BalanceChanged(VirtualItem item, int balance, int amountAdded)
        {
            if (item is VirtualCurrency currency) OnCurrencyBalanceChanged?.Invoke(currency, balance, amountAdded);
            else if (item is VirtualGood good) OnGoodBalanceChanged?.Invoke(good, balance, amountAdded);
        }
    }

    public abstract class VirtualItem
    {
        protected VirtualItem(string name, string description, string itemId)
        {
            Name = name;
            Description = description;
            ItemId = itemId;
        }

        public string Name { get; }
        public string Description { get; }
        public string ItemId { get; }
        public Sprite ItemPicture { get; protected set; }

        public int GetBalance() => PlayerPrefs.GetInt("soomla.balance." + ItemId);

        public virtual int Give(int amount)
        {
            int balance = GetBalance() + amount;
            PlayerPrefs.SetInt("soomla.balance." + ItemId, balance);
            StoreEvents.BalanceChanged(this, balance, amount);
            return balance;
        }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) { }
    }

    public abstract class PurchasableVirtualItem : VirtualItem
    {
        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType, Sprite picture)
            : base(name, description, itemId)
        {
            PurchaseType = purchaseType;
            ItemPicture = picture;
        }

        public PurchaseType PurchaseType { get; }

        public bool CanAfford() => PurchaseType.CanAfford();

        /// <summary>
        /// The payload is ignored and no purchase event is raised. Listeners hear only the balance
        /// changes that Give reports, where Soomla also reports the purchase with its payload.
        /// </summary>
        public void Buy(string payload)
        {
            if (CanBuy()) PurchaseType.Buy(this);
        }

        protected virtual bool CanBuy() => true;
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType, Sprite picture)
            : base(name, description, itemId, purchaseType, picture) { }
    }

    /// <summary>Owned once bought, so it is bought at most once.</summary>
    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType, Sprite picture)
            : base(name, description, itemId, purchaseType, picture) { }

        protected override bool CanBuy() => GetBalance() < 1;

        public override int Give(int amount) => base.Give(Math.Min(amount, 1 - GetBalance()));
    }

    /// <summary>Counts up with each purchase.</summary>
    public class SingleUseVG : VirtualGood
    {
        public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType, Sprite picture)
            : base(name, description, itemId, purchaseType, picture) { }
    }

    /// <summary>Gives its amount of its currency.</summary>
    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        readonly string currencyItemId;

        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType, Sprite picture)
            : base(name, description, itemId, purchaseType, picture)
        {
            CurrencyAmount = currencyAmount;
            this.currencyItemId = currencyItemId;
        }

        public int CurrencyAmount { get; }

        public override int Give(int amount) => StoreInfo.Find(currencyItemId)?.Give(CurrencyAmount * amount) ?? 0;
    }

    public abstract class PurchaseType
    {
        internal abstract bool CanAfford();
        internal abstract void Buy(PurchasableVirtualItem item);
    }

    public class PurchaseWithVirtualItem : PurchaseType
    {
        readonly string targetItemId;

        public PurchaseWithVirtualItem(string targetItemId, int amount)
        {
            this.targetItemId = targetItemId;
            Amount = amount;
        }

        public int Amount { get; }

        internal override bool CanAfford() => (StoreInfo.Find(targetItemId)?.GetBalance() ?? 0) >= Amount;

        internal override void Buy(PurchasableVirtualItem item)
        {
            var currency = StoreInfo.Find(targetItemId);
            // Too little currency logs an error and returns, where Soomla throws
            // InsufficientFundsException for the caller to catch.
            if (currency == null || !CanAfford())
            {
                Debug.LogError("Soomla: not enough " + targetItemId + " to buy " + item.ItemId);
                return;
            }
            currency.Give(-Amount);
            item.Give(1);
        }
    }

    public class MarketItem
    {
        internal MarketItem(string productId, double price)
        {
            ProductId = productId;
            Price = price;
        }

        internal string ProductId { get; }
        public double Price { get; }
    }

    public class PurchaseWithMarket : PurchaseType
    {
        public PurchaseWithMarket(string productId, double price) { MarketItem = new MarketItem(productId, price); }

        public MarketItem MarketItem { get; }

        internal override bool CanAfford() => true;

        // The billing stand-in: the purchase is never paid, so nothing is given.
        internal override void Buy(PurchasableVirtualItem item)
        {
            Debug.LogWarning("Billing: " + MarketItem.ProductId + " was not paid; " + item.ItemId + " is not given.");
        }
    }

    public class VirtualCategory
    {
        public VirtualCategory(string name, List<string> goodItemIds, Sprite categoryImage)
        {
            Name = name;
            GoodItemIds = goodItemIds;
            CategoryImage = categoryImage;
        }

        public string Name { get; }
        public List<string> GoodItemIds { get; }
        public Sprite CategoryImage { get; }
    }
}

namespace Soomla.Profile
{
    public static class SoomlaProfile
    {
        internal static bool initialized;

        /// <summary>
        /// Only sets a flag; no social provider is set up.
        /// </summary>
        public static void Initialize() => initialized = true;
    }
}

namespace Soomla.Levelup
{
    // The scripts only import this namespace.
    public static class SoomlaLevelUp { }
}
