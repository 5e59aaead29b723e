using UnityEngine;
using Xunit;

public class StoreTests : RunnerScene
{
	AndroidInAppPurchaseManager billing;
	/// <summary>
	/// skudisc_id 7 ties this pack to gd.add_discount(7); the units value 500 is the coin grant
	/// each test checks.
	/// </summary>
	shop_item_descriptor coins = new shop_item_descriptor { sku = "sku_coins_a", units = 500, title = "coins", skudisc_id = 7 };
	game_data gd;

	public StoreTests()
	{
		billing = AndroidInAppPurchaseManager.instance;
		// The store's console lists the pack and its discounted twin; the store screen sells the pack.
		billing.products.Add(new GoogleProductTemplate { SKU = "sku_coins_a", price = "$2", priceAmountMicros = "2000000" });
		// The "_discount" twin costs 1000000 micros against 2000000. Half the price is why the
		// store shows "$1" and "-50%".
		billing.products.Add(new GoogleProductTemplate { SKU = "sku_coins_a_discount", price = "$1", priceAmountMicros = "1000000" });
		run.prefab_parameters.GetComponent<arthur_shop_items>().store = new[] { coins };
		gd = game_data.Instance();
	}

	/// <summary>Opens the store from the menu; its one row is the coins pack.</summary>
	shop_item open_store()
	{
		Host.start();
		frames(5);
		game.SendMessage("button_click", new[] { (int)GameState.Store, 0 });
		frames(20);
		Assert.Equal(GameState.Store, run.get_state());
		return GameObject.Find("STORE/canvas_shop").GetComponentInChildren<shop_item>();
	}

	[Fact]
	public void a_pack_fails_unpaid_and_once_paid_grants_its_coins()
	{
		shop_item row = open_store();
		Assert.Equal("$2", row.descriptor.price);
		int before = gd.plr_data.coins;

		// Without the SKU in paying, the purchase waits at once. It then fails within 3 frames,
		// restores time scale 1 and grants nothing.
		row.button_click(new[] { 101, 0 });
		Assert.True(gd.purchase_wait);
		frames(3);
		Assert.False(gd.purchase_wait);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(before, (int)gd.plr_data.coins);

		billing.paying.Add("sku_coins_a");
		row.button_click(new[] { 101, 0 });
		frames(3);
		Assert.Equal(before + 500, (int)gd.plr_data.coins);
		// The granted pack is consumed, so nothing stays in owned to be granted again.
		Assert.Empty(billing.owned);
	}

	[Fact]
	public void a_discounted_pack_sells_at_its_discount_price_once_then_the_discount_is_gone()
	{
		gd.add_discount(7);
		shop_item row = open_store();
		Assert.True(coins.discounted);
		Assert.Equal("$1", coins.price);
		Assert.Equal("-50%", coins.discount_amount);

		billing.paying.Add("sku_coins_a_discount");
		row.button_click(new[] { 101, 0 });
		frames(3);
		Assert.False(coins.discounted);
		Assert.DoesNotContain(7, gd.discounts_items);
		Assert.Equal(500, (int)gd.plr_data.coins);
	}

	[Fact]
	public void a_pack_priced_in_the_thousands_of_its_currency_shows_its_price()
	{
		// 30000000000 micros is 30000 in the currency. The store must show the console's price
		// string as it is.
		billing.products[0] = new GoogleProductTemplate { SKU = "sku_coins_a", price = "Rp 30.000", priceAmountMicros = "30000000000" };
		open_store();
		Assert.Equal("Rp 30.000", coins.price);
	}

	[Fact]
	public void a_discount_a_day_old_is_over_when_the_store_opens()
	{
		gd.add_discount(7);
		// Moving the discount's time a day back must end it when the store opens, with the normal
		// price and no discount entry.
		gd.discounts[0] = System.DateTime.Now.AddDays(-1);
		open_store();
		Assert.False(coins.discounted);
		Assert.Equal("$2", coins.price);
		Assert.DoesNotContain(7, gd.discounts_items);
	}

	[Fact]
	public void a_pack_paid_but_not_yet_granted_is_granted_when_the_store_loads()
	{
		// An SKU already owned at start is granted on load without a click, and it is then
		// consumed.
		billing.owned.Add("sku_coins_a");
		Host.start();
		frames(5);
		Assert.Equal(500, (int)gd.plr_data.coins);
		Assert.Empty(billing.owned);
	}

	[Fact]
	public void a_list_that_fits_its_clip_stays_at_its_start_when_dragged()
	{
		GameObject.Find("STORE").transform.FindChild("canvas_shop").FindChild("clip").GetComponent<RectTransform>().sizeDelta = new Vector2(0, 1000);
		open_store();
		arthur_shop list = GameObject.Find("STORE/canvas_shop").GetComponent<arthur_shop>();
		Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		Input.mouse_buttons[0] = true;
		frames(1);
		Input.mousePosition += new Vector3(0, 0.2f * Screen.height, 0);
		frames(1);
		// The 1000-unit clip fits the list, so a drag of a fifth of the screen leaves the offset
		// at 0.
		Assert.Equal(0f, list.offset);
	}
}
