// Placeholder for the billing plug-in's product (written by another helper): only so that
// game_data builds; deleted at merge.
public class GoogleProductTemplate { public string SKU; public string price; public long priceAmountMicros; }
