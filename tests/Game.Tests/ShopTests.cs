/*
 * Checks the shield page of the shop. It covers buying refills with coins, sending the player to
 * the store when coins run short, buying and equipping shields, and the snap of the item carousel.
 * The constructor adds a second shield priced at 300 coins and a refill of 3 shields for 100. It
 * must do this before Host.start, because the shop reads its items when the game starts. open_shop
 * opens the page and hooks the mini panel to the shop.
 */
using UnityEngine;
using Xunit;

public class ShopTests : RunnerScene
{
	arthur_shop_items items;
	game_data gd;

	public ShopTests()
	{
		items = run.prefab_parameters.GetComponent<arthur_shop_items>();
		// A second shield that costs coins, and refills of three shields for 100 coins.
		Transform priced = item<arthur_shield>("shield_b", 5);
		// The 300-coin price is what the buy test subtracts: 400 - 300 = 100.
		priced.GetComponent<arthur_shield>().shop_item.coins_price = 300;
		items.shields = new[] { items.shields[0], priced };
		items.shop_shields_recharge = new item_recharge { charges = new[] { new item_recharge_single { cost = 100, units = 3 } } };
		Host.start();
		frames(5);
		gd = game_data.Instance();
	}

	shop open_shop()
	{
		game.SendMessage("button_click", new[] { (int)GameState.Shop, 0 });
		frames(20);
		shop s = GameObject.Find("SHOP").GetComponent<shop>();
		// The page's mini panel sends its buttons to the shop, as set in the scene.
		GameObject.Find("SHOP/canvas/shop_mini").GetComponent<short_shop_item>().receiver = s.transform;
		return s;
	}

	[Fact]
	public void shields_page_refills_with_coins_and_without_enough_sends_to_the_store()
	{
		gd.plr_data.coins = 150;
		shop s = open_shop();
		Assert.Equal(GameState.Shop, run.get_state());
		s.button_click(new[] { ARTHUR_PAGES.shields, 0 });
		frames(2);
		// The page's items only, each with its shadow and gray mark, beside the selection.
		Transform items_row = s.transform.FindChild("items");
		var row = new System.Collections.Generic.List<string>();
		for (int i = 0; i < items_row.childCount; i++) row.Add(items_row.GetChild(i).name);
		Assert.Equal(new[] { "selected", "shield(Clone)", "item_shadow_prefab(Clone)", "item_current_gray_prefab(Clone)",
			"shield_b(Clone)", "item_shadow_prefab(Clone)", "item_current_gray_prefab(Clone)" }, row);
		short_shop_item mini = GameObject.Find("SHOP/canvas/shop_mini").GetComponent<short_shop_item>();
		int shields = gd.plr_data.shields;

		// One refill costs 100 of the 150 coins, leaving 50 and adding the 3 units.
		mini.button_click(new[] { 200, 0 });
		Assert.Equal(50, (int)gd.plr_data.coins);
		Assert.Equal(shields + 3, (int)gd.plr_data.shields);

		// With 50 coins, less than the 100 price, the second click changes neither coins nor
		// shields and moves the game to the store.
		mini.button_click(new[] { 200, 0 });
		frames(20);
		Assert.Equal(50, (int)gd.plr_data.coins);
		Assert.Equal(GameState.Store, run.get_state());
	}

	[Fact]
	public void an_item_is_bought_with_coins_and_an_owned_one_equipped()
	{
		gd.plr_data.coins = 400;
		shop s = open_shop();
		s.camera.transform.position = new Vector3(0.2f, 0, -2);
		s.button_click(new[] { ARTHUR_PAGES.shields, 0 });
		frames(2);
		shop_item panel = GameObject.Find("SHOP/canvas/prefab_shop_item(Clone)").GetComponent<shop_item>();

		// A small drag to the left snaps the panel to item 1, the priced shield.
		drag(-0.06f);
		Assert.Equal(1, panel._id);
		Assert.Equal(300f, panel.descriptor.coins_price);
		// Button 101 buys the item and equips it: 400 - 300 leaves 100 coins, id 5 is marked
		// bought and shield 1 becomes current.
		panel.button_click(new[] { 101, 0 });
		Assert.Equal(100, (int)gd.plr_data.coins);
		Assert.True(gd.plr_data.check_bought(5));
		Assert.Equal(1, (int)gd.plr_data.current_shield);

		drag(0.06f);
		Assert.Equal(0, panel._id);
		// Item 0 is already owned, so button 102 only equips it and takes no coins.
		panel.button_click(new[] { 102, 0 });
		Assert.Equal(0, (int)gd.plr_data.current_shield);
	}

	[Fact]
	public void a_drag_whose_finger_leaves_the_row_still_snaps_to_the_next_item()
	{
		shop s = open_shop();
		s.camera.transform.position = new Vector3(0.2f, 0, -2);
		s.button_click(new[] { ARTHUR_PAGES.shields, 0 });
		frames(2);

		// The finger leaves the row upwards while it drags, and lifts there.
		shop_item panel = GameObject.Find("SHOP/canvas/prefab_shop_item(Clone)").GetComponent<shop_item>();
		drag(-0.06f, 0.4f);
		Assert.Equal(1, panel._id);
	}

	[Fact]
	public void the_refills_panel_opens_to_its_full_height()
	{
		open_shop();
		short_shop_item mini = GameObject.Find("SHOP/canvas/shop_mini").GetComponent<short_shop_item>();
		mini.button_click(new[] { 0, 0 });
		frames(3);
		// Three frames are enough for the refills panel to reach its full 240-unit height.
		Assert.Equal(240f, mini.GetComponent<RectTransform>().sizeDelta.y);
	}
}
