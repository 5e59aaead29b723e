/*
 * Checks the tip screen and the legend. A key press from the menu opens a random tip from the pack
 * with a loading bar; once the bar fills, the map opens. The legend slides its items in, each item
 * reaching the same end depth.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TipTests : RunnerScene
{
	[Fact]
	public void a_tip_shows_a_tip_of_the_pack_while_its_bar_fills_then_the_map_opens()
	{
		Host.start();
		frames(20);
		Input.keys_down.Add(KeyCode.Space);
		frames(20);
		Assert.Equal(GameState.Tip, run.get_state());
		Transform canvas = GameObject.Find("TIP").transform.FindChild("canvas");
		Assert.Equal("Tip", canvas.FindChild("tip").FindChild("title").GetComponent<Text>().text);
		Assert.Contains(canvas.FindChild("tip").FindChild("text").GetComponent<Text>().text, tips());
		Assert.False(canvas.FindChild("tip").FindChild("btn_close").gameObject.activeSelf);
		// After 5 simulated seconds the tip still shows with the bar half to four-fifths full. 70
		// more frames reach the map.
		frames(50);
		Assert.Equal(GameState.Tip, run.get_state());
		Assert.InRange(canvas.FindChild("loading_bar").FindChild("full").localScale.x, 0.5f, 0.8f);
		frames(70);
		Assert.Equal(GameState.Map, run.get_state());
	}

	static string[] tips()
	{
		// Builds every tip from its two-digit key, str_tip_00 up to num_tips - 1, so the shown
		// text can be checked against the whole pack.
		string[] t = new string[game_data.Instance().num_tips];
		for (int i = 0; i < t.Length; i++) t[i] = game_data.Instance().get_string(string.Format("str_tip_{0:00}", i));
		return t;
	}

	[Fact]
	public void the_legend_slides_its_items_in()
	{
		legenda l = GameObject.Find("LEGENDA").GetComponent<legenda>();
		l.items = new[] { make("item_0", l.transform).transform, make("item_1", l.transform).transform };
		Host.start();
		frames(5);
		game.SendMessage("button_click", new[] { (int)GameState.Legenda, 0 });
		frames(10);
		Assert.Equal(GameState.Legenda, run.get_state());
		// The second item comes in more slowly.
		Assert.InRange(l.items[0].localPosition.z, 4.1f, 7.9f);
		Assert.True(l.items[1].localPosition.z < l.items[0].localPosition.z);
		frames(30);
		// After 40 frames in all, the slower second item has also reached its end depth of 8.
		Assert.Equal(8f, l.items[1].localPosition.z);
	}
}
