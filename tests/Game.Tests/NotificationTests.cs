/*
 * Checks notification handling. Startup replaces pending reminders with one 24-hour return
 * reminder. A OneSignal payload books its prize and discounts the offer whose skudisc_id matches.
 * A discount gets its own reminder.
 */
using UnityEngine;
using Xunit;

public class NotificationTests : RunnerScene
{
	/// <summary>
	/// Its skudisc_id 7 is the disc value in the payload and the id given to add_discount.
	/// </summary>
	shop_item_descriptor offer = new shop_item_descriptor { sku = "coins_1", skudisc_id = 7 };

	public NotificationTests()
	{
		run.prefab_parameters.GetComponent<arthur_shop_items>().store = new[] { offer };
	}

	[Fact]
	public void a_payload_books_a_prize_and_a_discount_one_without_changes_nothing_and_reminders_are_renewed()
	{
		AndroidNotificationManager nm = SA_Singleton<AndroidNotificationManager>.instance;
		nm.ScheduleLocalNotification("Hello", "an old reminder", 60);
		Host.start();
		frames(20);
		// The old "Hello" reminder is gone; only the return reminder is left.
		Assert.Equal(new[] { "Come back and run!" }, nm.notifications.ConvertAll(n => n.message).ToArray());
		Assert.Equal(24 * 3600, nm.notifications[0].seconds);

		game_data gd = game_data.Instance();
		// prz arrives as the string "2" and is booked as the number 2; forty frames later one
		// prize has been granted and the booking cleared.
		OneSignal.receive("{\"message\":\"A gift\",\"additionalData\":{\"prz\":\"2\",\"disc\":7},\"isActive\":true}");
		Assert.Equal(2, gd.book_prize);
		Assert.True(offer.discounted);
		frames(40);
		Assert.Equal(1, (int)gd.plr_data.prizes);
		Assert.Equal(0, gd.book_prize);

		// A payload with no additionalData leaves the prize count and the discount as they were.
		OneSignal.receive("{\"message\":\"Hello\",\"isActive\":false}");
		frames(40);
		Assert.Equal(1, (int)gd.plr_data.prizes);
		Assert.True(offer.discounted);
	}

	[Fact]
	public void a_discount_is_reminded_an_hour_before_it_ends()
	{
		game_data.Instance().add_discount(7);
		Host.start();
		frames(2);
		AndroidNotificationManager.scheduled n = SA_Singleton<AndroidNotificationManager>.instance.notifications.Find(x => x.message.Contains("discount"));
		Assert.InRange(n.seconds, 23 * 3600 - 5, 23 * 3600);
	}
}
