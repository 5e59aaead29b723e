/// <summary>
/// The equipment shop's page numbers, also the numbers its page buttons send, and the other
/// buttons and icon offsets the shop uses. The pages index arrays of six entries.
/// </summary>
public static class ARTHUR_PAGES {
	public const int chars = 0;
	public const int wings = 1;
	public const int shields = 2;
	public const int weapons = 3;
	public const int owls = 4;

	public const int INFO_FN = 5;
	// Same number as the game's back button.
	public const int EXIT_FN = 99;

	// The page icons start at these offsets in the shop's and the shop panel's icon lists.
	public const int ICON_ITEMS_SET_AT = 0;
	public const int ICON_SET_GUI_SET = 0;
}
