/*
 * Tests the cards and collectibles screens. The constructor builds two cards whose models carry a
 * "face" child and marks the second card as the player's. The tests then open each screen through
 * button_click and detect a shown model by the "face" path.
 */
using UnityEngine;
using Xunit;

public class CardsTests : RunnerScene
{
	game_data gd;

	public CardsTests()
	{
		// Two cards, each with its model (marked by a "face" child); the second is the player's.
		arthur_shop_items items = run.prefab_parameters.GetComponent<arthur_shop_items>();
		arthur_card second = prefab("card_b").AddComponent<arthur_card>();
		items.cards = new[] { items.cards[0], second.transform };
		foreach (Transform c in items.cards)
			make("face", c.GetComponent<arthur_card>().model_prefab = prefab("model_" + c.name).transform);
		Host.start();
		frames(5);
		gd = game_data.Instance();
	}

	[Fact]
	public void the_cards_screen_shows_a_card_not_won_on_its_stand_and_a_won_card_with_its_model()
	{
		gd.plr_data.obtain_card(1);
		game.SendMessage("button_click", new[] { (int)GameState.CardsShop, 0 });
		frames(20);
		Assert.Equal(GameState.CardsShop, run.get_state());
		cards_shop screen = GameObject.Find("CARDS").GetComponent<cards_shop>();
		// The first card is not won, so only its stand shows. After the drag moves to the won
		// second card, its face appears.
		Assert.Null(GameObject.Find("CARDS/_man_/object/face"));

		screen.camera.transform.position = new Vector3(0.2f, 0, -2);
		drag(-0.06f);
		Assert.NotNull(GameObject.Find("CARDS/_man_/object/face"));

		Input.keys_down.Add(KeyCode.Escape);
		frames(20);
		Assert.Equal(GameState.FrontEnd, run.get_state());
	}

	[Fact]
	public void a_card_without_a_model_shows_its_stand_and_a_drag_leaving_the_strip_still_snaps_to_the_next_card()
	{
		arthur_shop_items items = run.prefab_parameters.GetComponent<arthur_shop_items>();
		// When the first card has no model, the "_man_/object" stand is still found.
		items.cards[0].GetComponent<arthur_card>().model_prefab = null;
		gd.plr_data.obtain_card(1);
		game.SendMessage("button_click", new[] { (int)GameState.CardsShop, 0 });
		frames(20);
		Assert.NotNull(GameObject.Find("CARDS/_man_/object"));

		// The finger leaves the strip upwards while it drags, and lifts there.
		GameObject.Find("CARDS").GetComponent<cards_shop>().camera.transform.position = new Vector3(0.2f, 0, -2);
		drag(-0.06f, 0.4f);
		Assert.NotNull(GameObject.Find("CARDS/_man_/object/face"));
	}

	/// <summary>The texts of the collectibles screen's counters, wherever they sit on it.</summary>
	static string[] counters()
	{
		return System.Array.ConvertAll(System.Array.FindAll(GameObject.Find("COLLECTIBLES").GetComponentsInChildren<Transform>(), t => t.name == "counter_prefab(Clone)"),
			t => t.FindChild("panel").FindChild("txt").GetComponent<UnityEngine.UI.Text>().text);
	}

	/// <summary>
	/// The counts of the first three collectibles in order. Comparing them with counters() requires
	/// exactly one counter per kind, in the same order.
	/// </summary>
	string[] held() { return new[] { gd.plr_data.collectibles[0].ToString(), gd.plr_data.collectibles[1].ToString(), gd.plr_data.collectibles[2].ToString() }; }

	[Fact]
	public void the_collectibles_screen_counts_the_collectibles_won_with_one_counter_an_item_on_each_visit()
	{
		// Three kinds of collectible.
		Transform[] kinds = run.bonus_prefabs.collectibles;
		run.bonus_prefabs.collectibles = new[] { kinds[0], prefab("collectible_b").AddComponent<arthur_bonus>().transform, prefab("collectible_c").AddComponent<arthur_bonus>().transform };
		// The second argument 1 banks each bonus into the player's data rather than the run's
		// temporary totals, as the coin case in GameDataTests shows.
		for (int i = 0; i < 4; i++) gd.assign_bonus(gd.choose_bonus(true, 1, true), 1);
		game.SendMessage("button_click", new[] { (int)GameState.Collectibles, 0 });
		frames(20);
		Assert.Equal(GameState.Collectibles, run.get_state());
		Assert.Equal(held(), counters());

		// Two more, and a second visit: one counter an item, with the count now held.
		Input.keys_down.Add(KeyCode.Escape);
		frames(20);
		for (int i = 0; i < 2; i++) gd.assign_bonus(gd.choose_bonus(true, 1, true), 1);
		game.SendMessage("button_click", new[] { (int)GameState.Collectibles, 0 });
		frames(20);
		// On a second visit the counters must not be duplicated, or the arrays would differ in
		// length.
		Assert.Equal(held(), counters());
	}
}
