/// <summary>
/// Named integer codes for gameplay: area and bonus kinds, capture methods, collectibles, game
/// states, counters, player actions, quests, screen anchors and tutorial steps. No logic or shared
/// state lives here. Casts and stored integers map to each member's explicit number.
/// </summary>
public enum AreaType
{
	Normal = 0,
	Horse = 1,
	Boat = 2,
	Swim = 3,
}

public enum BonusType
{
	None = 0,
	Coins = 1,
	Ammos = 2,
	Shields = 3,
	Owls = 4,
	Wings = 5,
	Armour = 6,
	Potions = 7,
	Collectible = 8,
	QuestCollectible = 9,
	DoubleCoins = 10,
	DoubleScore = 11,
	Magnet = 12,
	Carpet = 13,
	Chest = 14,
	Crystal = 15,
	BossKey = 16,
	/// <summary>
	/// Max is 17, one above every other member's value.
	/// </summary>
	Max = 17,
}

public enum CaptureMethod
{
	AppCapture_Asynch = 0,
	AppCapture_Synch = 1,
	ReadPixels_Asynch = 2,
	ReadPixels_Synch = 3,
	RenderToTex_Asynch = 4,
	RenderToTex_Synch = 5,
}

public enum CollectibleType
{
	Book = 0,
	Crown = 1,
	Egg = 2,
	Crystal = 3,
	Lamp = 4,
	Lantern = 5,
	NeckLace = 6,
	Ring = 7,
	Glass = 8,
	GoldenEgg = 9,
	LionHead = 10,
	OrdinaryLamp = 11,
	OrdinaryBook = 12,
	PotionBlue = 13,
	RingGreen = 14,
	RingRed = 15,
	Serpent = 16,
	AncientRuin = 17,
	Bag = 18,
	Bonsai = 19,
	BookSkull = 20,
	BroccaSkull = 21,
	Cage = 22,
	Chandel = 23,
	CrystalRed = 24,
}

public enum GameState
{
	Play = 0,
	Die = 1,
	Scores = 2,
	Start = 3,
	Quit = 4,
	Pause = 5,
	Restart = 6,
	Hiscore = 7,
	FrontEnd = 8,
	Options = 9,
	Legenda = 10,
	StartGame = 11,
	Intro = 12,
	Resurrect = 13,
	Record = 14,
	ExitFrontend = 15,
	Tutorial = 16,
	Shop = 17,
	Map = 18,
	Tip = 19,
	CardsShop = 20,
	Collectibles = 21,
	Chests = 22,
	Daily = 23,
	Results = 24,
	Store = 25,
	Death = 26,
	ExitArea = 27,
	/// <summary>
	/// Null is the highest value, 28, not zero. default(GameState) is Play.
	/// </summary>
	Null = 28,
}

public enum ItemCounter
{
	slot_changes = 0,
	lost_armors = 1,
	recovered_armors = 2,
	rolls = 3,
	jumps = 4,
	double_jumps = 5,
	coins_collected = 6,
	killed_enemies = 7,
	killed_dragons = 8,
	ammo_used = 9,
	magnets_used = 10,
	shields_used = 11,
	jars_crashed = 12,
	chests_crashed = 13,
	chests_opened = 14,
	max_speed_time = 15,
	continues = 16,
	owls_used = 17,
	carpets_used = 18,
	reach_score = 19,
	collectibles = 20,
}

/// <summary>
/// Each value is a distinct power of two, so actions can be combined with bitwise OR: Roll | Jump |
/// Shield gives 2 + 4 + 64 = 70. No member has value 0, so default(PlayerAction) names no action.
/// </summary>
public enum PlayerAction
{
	Swipe = 1,
	Roll = 2,
	Jump = 4,
	DoubleJump = 8,
	Weapon = 16,
	Owl = 32,
	Shield = 64,
	WearWeapon = 128,
	WearShield = 256,
}

public enum QuestPrizeType
{
	Coins = 0,
	Potions = 1,
	Wings = 2,
	Shields = 3,
	Ammos = 4,
}

public enum QuestType
{
	Kill = 0,
	Dash = 1,
	Crash = 2,
	Collect = 3,
	Run = 4,
	/// <summary>
	/// None is 5, after the real types, so default(QuestType) is Kill, not None.
	/// </summary>
	None = 5,
}

public enum ScreenPosition
{
	UpperLeft = 0,
	UpperMiddle = 1,
	UpperRight = 2,
	Left = 3,
	Middle = 4,
	Right = 5,
	LowerLeft = 6,
	LowerMiddle = 7,
	LowerRight = 8,
}

public enum TutorialStep
{
	/// <summary>
	/// Starting is -1, so it sorts before RollObstacleJar at 0. The default value 0 is
	/// RollObstacleJar, not Starting.
	/// </summary>
	Starting = -1,
	RollObstacleJar = 0,
	Weapon = 1,
	Shield = 2,
	NakedRecover = 3,
	ShieldLoose = 4,
	WeaponLoose = 5,
	Swipe = 6,
	Chest = 7,
	Jump = 8,
	DoubleJump = 9,
	Owl = 10,
	StartDash = 11,
	StartChest = 12,
	StartJump = 13,
}
