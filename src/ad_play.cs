using System.Collections.Generic;
using ChartboostSDK;
using UnionAssets.FLE;
using UnityEngine;

/// <summary>
/// The game's side of the store, the interstitials and Play services, on the runner's object: it
/// answers the runner's messages by calling the plug-ins and reports their results back to the
/// runner by message.
/// </summary>
public class ad_play : MonoBehaviour {

	/// <summary>The leaderboard spans in the order score_table numbers them.</summary>
	static GPBoardTimeSpan[] spans = { GPBoardTimeSpan.ALL_TIME, GPBoardTimeSpan.WEEK, GPBoardTimeSpan.TODAY };

	AndroidInAppPurchaseManager billing;
	// Bought through purchase_consumable: consumed before they are granted.
	List<string> consumables = new List<string>();

	void Awake() {
		billing = SA_Singleton<AndroidInAppPurchaseManager>.instance;
		billing.addEventListener(AndroidInAppPurchaseManager.ON_BILLING_SETUP_FINISHED, on_billing_setup);
		billing.addEventListener(AndroidInAppPurchaseManager.ON_RETRIEVE_PRODUC_FINISHED, on_products);
		billing.addEventListener(AndroidInAppPurchaseManager.ON_PRODUCT_PURCHASED, on_purchased);
		billing.addEventListener(AndroidInAppPurchaseManager.ON_PRODUCT_CONSUMED, on_consumed);
		SA_Singleton<GooglePlayConnection>.instance.addEventListener(GooglePlayConnection.PLAYER_CONNECTED, e => gameObject.SendMessage("play_service_connected"));
		SA_Singleton<GooglePlayConnection>.instance.addEventListener(GooglePlayConnection.PLAYER_DISCONNECTED, e => gameObject.SendMessage("play_service_disconnected"));
		SA_Singleton<GooglePlayManager>.instance.addEventListener(GooglePlayManager.LEADERBOARDS_LOADED, on_leaderboard);
		Chartboost.didCacheInterstitial = l => gameObject.SendMessage("interstitial_cached");
		Chartboost.didFailToLoadInterstitial = l => gameObject.SendMessage("interstitial_ended");
		Chartboost.didCloseInterstitial = l => gameObject.SendMessage("interstitial_ended");
	}

	void init_store(string key) { billing.loadStore(key); }
	void purchase(string sku) { billing.purchase(sku); }
	void purchase_consumable(string sku) { consumables.Add(sku); billing.purchase(sku); }
	void consume(string sku) { billing.consume(sku); }
	void is_purchased(string sku) { gameObject.SendMessage(billing.IsProductPurchased(sku) ? "purchased_true" : "purchased_false", sku); }

	void on_billing_setup(CEvent e) {
		if (((BillingResult)e.data).isSuccess) billing.retrieveProducDetails();
		else gameObject.SendMessage("store_failed");
	}

	/// <summary>The products come with the purchases owned, which restores them.</summary>
	void on_products(CEvent e) {
		if (((BillingResult)e.data).isSuccess) {
			gameObject.SendMessage("store_loaded", billing.products);
			gameObject.SendMessage("restore_done");
		}
		else gameObject.SendMessage("restore_failed");
	}

	void on_purchased(CEvent e) {
		BillingResult r = (BillingResult)e.data;
		bool consumable = consumables.Remove(r.SKU);
		if (!r.isSuccess) gameObject.SendMessage("purchase_failed");
		else if (consumable) billing.consume(r.SKU);
		else gameObject.SendMessage("purchased", r.SKU);
	}

	/// <summary>A consumed product is granted.</summary>
	void on_consumed(CEvent e) {
		BillingResult r = (BillingResult)e.data;
		if (r.isSuccess) gameObject.SendMessage("purchased", r.SKU);
		else gameObject.SendMessage("purchase_failed");
	}

	void load_chartboost_interstitial() { Chartboost.cacheInterstitial(CBLocation.Default); }
	void show_chartboost_interstitial() { Chartboost.showInterstitial(CBLocation.Default); }

	public void connect() { SA_Singleton<GooglePlayConnection>.instance.connect(); }

	/// <summary>values: the board id, the span (0 all time, 1 week, 2 today), the ranks (0 global, 1 friends).</summary>
	void load_leaderboard(string[] values) {
		SA_Singleton<GooglePlayManager>.instance.LoadTopScores(values[0], spans[int.Parse(values[1])], (GPCollectionType)int.Parse(values[2]), 50);
	}

	/// <summary>A board that can't be loaded means the player is signed out.</summary>
	void on_leaderboard(CEvent e) { gameObject.SendMessage(e.data != null ? "leaderboard_loaded" : "play_service_disconnected"); }

	/// <summary>param: the board id, its name, the score as text.</summary>
	void submit_score(string[] param) { SA_Singleton<GooglePlayManager>.instance.SubmitScoreById(param[0], long.Parse(param[2])); }
}
