/*
 * Drives the garage store through its buttons: category tabs, left and right, Buy, and Play.Card
 * to step to an item. The tests check coin and item balances, PlayerPrefs keys, and the Buy
 * button's text. The prices come from the labels and the balances: ship 4 costs 1,500, ship 3
 * costs 3,000, extra fuel 175 and the shield 15. The invariant culture set by Launch gives the
 * comma in 1,500.
 */
using Soomla.Store;
using UnityEngine;
using Xunit;

public class StoreTests : GameTests
{
    [Fact]
    public void AShipBoughtWithCoinsBecomesTheShipInUse_TheCoinsLabelEndsOnTheNewestBalance()
    {
        Play.Garage(coins: 2000);
        Play.Card(StoreAsset.SHIP4_GOOD);
        Assert.True(Play.Shows("[btn_Buy] 1,500 CS"));
        Session.Tap("btn_Buy");
        Session.Seconds(1);
        // Worked: 2000 - 1500 = 500 left, and ship 4 becomes the ship in use.
        Assert.Equal(500, StoreAsset.COINS_CURRENCY.GetBalance());
        Assert.Equal(1, StoreAsset.SHIP4_GOOD.GetBalance());
        Assert.Equal(4, PlayerPrefs.GetInt("shipType"));
        // The ship in use shows Active on an inactive button.
        Assert.True(Play.Shows("[btn_Buy] (inactive) Active"));
        Assert.True(Play.Shows("coins: 500"));

        // A big change counts in ten steps, a small one in fewer: the second ends first.
        StoreAsset.COINS_CURRENCY.Give(1000);
        StoreAsset.COINS_CURRENCY.Give(5);
        Session.Seconds(1);
        Assert.True(Play.Shows("coins: 1505"));
    }

    [Fact]
    public void BrowsingSortsByPriceWrapsAroundAndShowsPricesAndStates()
    {
        Play.Garage();
        Assert.Same(StoreAsset.SHIP1_GOOD, StoreItem.Instance.ActiveItem);
        // Left from the first card wraps to the last one, ship 3, the dearest. Two steps right
        // pass ship 1 and reach ship 4, the next by price.
        Session.Tap("btn_Left");
        Assert.Same(StoreAsset.SHIP3_GOOD, StoreItem.Instance.ActiveItem);
        Assert.True(Play.Shows("[btn_Buy] 3,000 CS"));
        Session.Tap("btn_Right");
        Session.Tap("btn_Right");
        Assert.Same(StoreAsset.SHIP4_GOOD, StoreItem.Instance.ActiveItem);

        Session.Tap("category(Clone)#3");
        Assert.Same(StoreAsset.COINS_FREE_PACK, StoreItem.Instance.ActiveItem);
        Assert.True(Play.Shows("[btn_Buy] Free"));
        Session.Tap("btn_Right");
        Assert.True(Play.Shows("[btn_Buy] $0.99"));

        Session.Tap("category(Clone)#2");
        // In the power-ups category, no shield is owned yet.
        Assert.True(Play.Shows("Currently active: 0"));
    }

    [Fact]
    public void WithoutEnoughCoinsNothingIsTakenAndTheFirstCoveringPackIsShown()
    {
        Play.Garage(coins: 200);
        Play.Card(StoreAsset.SHIP4_GOOD);
        Session.Tap("btn_Buy");
        Assert.Equal(200, StoreAsset.COINS_CURRENCY.GetBalance());
        Assert.Equal(0, StoreAsset.SHIP4_GOOD.GetBalance());
        // 200 coins do not cover 1,500, so nothing is taken and the card moves to the 2500-coin
        // pack.
        Assert.Same(StoreAsset.COINS_2500_PACK, StoreItem.Instance.ActiveItem);
    }

    [Fact]
    public void APowerUpCanBeBoughtAgainAndAgain_ExtraFuelCountsThreeBarrels()
    {
        Play.Garage(coins: 500);
        Session.Tap("category(Clone)#2");
        Assert.Same(StoreAsset.EXTRAFUEL_GOOD, StoreItem.Instance.ActiveItem);
        Session.Tap("btn_Buy");
        Session.Tap("btn_Buy");
        // Each purchase adds three barrels: 2 × 3 = 6.
        Assert.Equal(6, PlayerPrefs.GetInt("extraFuel_val"));
        Session.Tap("btn_Right");
        Assert.Same(StoreAsset.BONUS_SHIELD_GOOD, StoreItem.Instance.ActiveItem);
        Session.Tap("btn_Buy");
        Assert.Equal(1, GameExtensions.GetPowerUpItemAmount(StoreAsset.BONUS_SHIELD_GOOD.ItemId));
        Assert.True(Play.Shows("Currently active: 1"));
        // Worked: 500 - 350 - 15 = 135.
        Assert.Equal(500 - 2 * 175 - 15, StoreAsset.COINS_CURRENCY.GetBalance());
    }

    [Fact]
    public void ARealMoneyItemIsNotPaidSoNothingIsGiven()
    {
        Play.Garage();
        Session.Tap("category(Clone)#3");
        Session.Tap("btn_Right");
        // This pack is one of the priced real-money items. Its purchase is never paid, so it gives
        // nothing, and neither does the fourth category's no-ads item.
        Assert.Same(StoreAsset.COINS_1000_PACK, StoreItem.Instance.ActiveItem);
        Session.Tap("btn_Buy");
        Session.Tap("category(Clone)#4");
        Session.Tap("btn_Buy");
        Assert.Equal(0, StoreAsset.COINS_CURRENCY.GetBalance());
        Assert.Equal(0, StoreAsset.NO_ADS_LTVG.GetBalance());
    }

    [Fact]
    public void AnOwnedShipNotInUseShowsUse_TappingItMakesItTheShipInUse()
    {
        // Exactly ship 4's price. After the purchase, left returns to ship 1, which is owned but
        // not in use, so its button reads Use.
        Play.Garage(coins: 1500);
        Play.Card(StoreAsset.SHIP4_GOOD);
        Session.Tap("btn_Buy");
        Session.Tap("btn_Left");
        Assert.Same(StoreAsset.SHIP1_GOOD, StoreItem.Instance.ActiveItem);
        Assert.True(Play.Shows("[btn_Buy] Use"));
        Session.Tap("btn_Buy");
        Assert.Equal(1, PlayerPrefs.GetInt("shipType"));
        Assert.True(Play.Shows("[btn_Buy] (inactive) Active"));
    }

    [Fact]
    public void AfterThreeStartsIgnoringPowerUpsWithCoinsTheReminderOpensInstead()
    {
        Play.Garage(coins: 100);
        // Each start with coins and no power-up enters the run. The relaunch keeps the prefs,
        // which carry the count of ignored power-ups.
        for (int start = 1; start <= 3; start++)
        {
            Session.Tap("btn_Start");
            Assert.Equal(2, Session.Scene);
            Play.Launch(keepPrefs: true);
            Session.Tap("btn_Play");
            Session.Seconds(1);
        }
        Session.Tap("btn_Start");
        // The fourth start stays in the garage, and the reminder opens instead. Its PowerUps
        // button closes the reminder, opens the power-ups category and resets the count to 0.
        Assert.Equal(1, Session.Scene);
        Session.Seconds(1);
        Session.Tap("btn_PowerUps");
        Session.Seconds(1);
        Assert.Null(Object.FindObjectOfType<UIPowerupsWindow>());
        Assert.Same(StoreAsset.PowerUps_Category, CategoryController.activeCategory);
        Assert.Equal(0, PlayerPrefs.GetInt("bonusesignored"));
    }
}
