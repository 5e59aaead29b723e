/*
 * Tests game_data's bookkeeping and persistence: coins, saves, the score table, discounts with
 * their reminder, localized strings, lives and bonus assignment. new_start simulates a restart.
 * Values checked after it show what save, prefs_save or save_scores wrote.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameDataTests : Scene
{
	[Fact]
	public void coins_earned_and_spent_are_counted()
	{
		game_data data = game_data.Instance();
		int start = data.plr_data.coins;
		data.earn_coins(500);
		data.consume_coins(200);
		// 500 earned minus 200 spent gives a net of +300, while earned and spent are also counted
		// separately.
		Assert.Equal(start + 300, (int)data.plr_data.coins);
		Assert.Equal(500, (int)data.plr_data.earned_coins);
		Assert.Equal(200, (int)data.plr_data.spent_coins);
	}

	[Fact]
	public void a_save_is_read_back_on_a_new_start()
	{
		game_data data = game_data.Instance();
		// real_first_boot is 1 on a fresh start and 0 once a save exists.
		Assert.Equal(1, data.real_first_boot);
		data.earn_coins(1234);
		data.plr_data.obtain_card(5);
		data.plr_data.initial_patterns[0] = 7;
		data.plr_data.x2coins = true;
		data.count_jumps();
		data.save();
		data.set_sounds(0);
		// The sound setting is written by prefs_save, separately from save().
		data.prefs_save();

		new_start();
		data = game_data.Instance();
		Assert.Equal(0, data.real_first_boot);
		Assert.Equal(1234, (int)data.plr_data.coins);
		Assert.True(data.owned_card(5));
		Assert.Equal(7, (byte)data.plr_data.initial_patterns[0]);
		Assert.True((bool)data.plr_data.x2coins);
		Assert.Equal(1f, data.counters[(int)ItemCounter.jumps]);

		// The sound setting read back mutes an object's sound.
		GameObject g = make("sfx");
		AudioSource src = g.AddComponent<AudioSource>();
		g.AddComponent<sound_opt_check>();
		Host.start();
		frames(1);
		// After the restart, sound_opt_check reads the stored setting of 0 and disables the
		// AudioSource.
		Assert.False(src.enabled);
	}

	[Fact]
	public void a_score_goes_to_its_place_in_the_table()
	{
		game_data data = game_data.Instance();
		hiscore_item[] table = data.get_hiscores(0);
		Assert.True(data.insert_score("a", 300, 1, false, table));
		Assert.True(data.insert_score("b", 100, 2, false, table));
		Assert.True(data.insert_score("Me", 200, 0, true, table));
		// The table keeps scores in descending order, so "Me" with 200 lands at index 1. The score
		// of 0 is rejected with false.
		Assert.Equal(new[] { 300, 200, 100 }, new[] { table[0].score, table[1].score, table[2].score });
		Assert.Equal(1, data.get_player_score_pos(table));
		Assert.False(data.insert_score("c", 0, 0, false, table));
		// Scores persist through save_scores, not save().
		data.save_scores();

		new_start();
		Assert.Equal("Me", game_data.Instance().get_hiscores(0)[1].name);
	}

	[Fact]
	public void a_discount_is_added_matched_and_ends_after_a_day()
	{
		game_data data = game_data.Instance();
		data.add_discount(7);
		data.add_discount(9);
		// Dating discount 9 two days back makes check_discounts drop it, while 7 stays.
		data.discounts[Array.IndexOf(data.discounts_items, 9)] = DateTime.Now.AddDays(-2);
		data.check_discounts();
		Assert.Contains(7, data.discounts_items);
		Assert.DoesNotContain(9, data.discounts_items);

		data.schedule_discounts_reminder();
		AndroidNotificationManager n = SA_Singleton<AndroidNotificationManager>.instance;
		// The reminder is scheduled between 22 and 23 hours ahead. set_notifies(0) clears every
		// scheduled notification.
		Assert.Contains(n.notifications, x => x.seconds > 22 * 3600 && x.seconds <= 23 * 3600);
		data.set_notifies(0);
		Assert.Empty(n.notifications);

		new_start();
		// Discount 7 survives the restart even though the test makes no save() call.
		Assert.Contains(7, game_data.Instance().discounts_items);
	}

	[Fact]
	public void the_language_pack_fills_the_strings_and_a_missing_one_keeps_its_key()
	{
		game_data data = game_data.Instance();
		make("language").AddComponent<language>();
		Text found = make("found", null, true).AddComponent<Text>();
		found.text = "str_legal";
		found.gameObject.AddComponent<localized_text>();
		Text missing = make("missing", null, true).AddComponent<Text>();
		missing.text = "str_none";
		missing.gameObject.AddComponent<localized_text>();
		Host.start();
		frames(1);
		Assert.Equal("All rights reserved.", found.text);
		Assert.Equal("str_none", missing.text);
		// localized_text leaves a missing key's text unchanged, while get_string returns "----"
		// for it.
		Assert.Equal("----", data.get_string("str_none"));
		Assert.Equal(10, data.num_tips);
	}

	[Fact]
	public void lives_are_consumed_and_the_refill_timer_is_kept()
	{
		game_data data = game_data.Instance();
		int lives = data.plr_data.lives;
		data.consume_lives();
		data.save_lives_time_now();
		data.save();
		// lives_time is captured after save_lives_time_now and must come back unchanged after the
		// restart.
		DateTime t = data.lives_time;

		new_start();
		data = game_data.Instance();
		Assert.Equal(lives - 1, (int)data.plr_data.lives);
		Assert.Equal(t, data.lives_time);
	}

	[Fact]
	public void a_bonus_is_given_by_type_and_raises_its_callback()
	{
		game_data data = game_data.Instance();
		bonus_data got = null;
		game_data.OnAssignBonusCoins = b => got = b;
		bonus_data coins = new bonus_data { type = BonusType.Coins, units = 20 };
		data.assign_bonus(coins, 0);
		// Mode 0 puts coins into temp_coins, mode 1 into the player's coins. A collectible raises
		// the count at its subtype index.
		Assert.Equal(20, data.temp_coins);
		Assert.Same(coins, got);
		int owned = data.plr_data.coins;
		data.assign_bonus(coins, 1);
		Assert.Equal(owned + 20, (int)data.plr_data.coins);
		data.assign_bonus(new bonus_data { type = BonusType.Collectible, subtype = 3 }, 0);
		Assert.Equal(1, (int)data.plr_data.collectibles[3]);
		// The static callback is cleared so it does not carry into other tests.
		game_data.OnAssignBonusCoins = null;
	}
}
