/// <summary>
/// Named integer codes for iOS-side services: banner sizes and in-app resolutions, leaderboard
/// collection, match, invite, photo, player and turn-based status codes, picker modes, dialog,
/// purchase and share results, and music playback. The types carry no logic. A cast maps to each
/// member's explicit number.
/// </summary>
public enum GADBannerSize
{
	BANNER = 1,
	SMART_BANNER = 2,
	FULL_BANNER = 3,
	LEADERBOARD = 4,
	MEDIUM_RECTANGLE = 5,
}

public enum GADInAppResolution
{
	RESOLUTION_SUCCESS = 0,
	RESOLUTION_FAILURE = 1,
	RESOLUTION_INVALID_PRODUCT = 2,
	RESOLUTION_CANCELLED = 3,
}

/// <summary>
/// GLOBAL is 1 and FRIENDS is 0, the reverse of GPCollectionType, so an integer cast between the
/// two enums swaps them.
/// </summary>
public enum GK_CollectionType
{
	GLOBAL = 1,
	FRIENDS = 0,
}

public enum GK_InviteRecipientResponse
{
	Accepted = 0,
	Declined = 1,
	Failed = 2,
	Incompatible = 3,
	UnableToConnect = 4,
	NoAnswer = 5,
}

public enum GK_MatchSendDataMode
{
	RELIABLE = 0,
	UNRELIABLE = 1,
}

public enum GK_MatchType
{
	TurnBased = 0,
	RealTime = 1,
}

public enum GK_PhotoSize
{
	GKPhotoSizeSmall = 0,
	GKPhotoSizeNormal = 1,
}

public enum GK_PlayerConnectionState
{
	Unknown = 0,
	Connected = 1,
	Disconnected = 2,
}

public enum GK_TimeSpan
{
	ALL_TIME = 2,
	WEEK = 1,
	TODAY = 0,
}

public enum GK_TurnBasedMatchStatus
{
	Unknown = 0,
	Open = 1,
	Ended = 2,
	Matching = 3,
}

public enum GK_TurnBasedParticipantStatus
{
	Unknown = 0,
	Invited = 1,
	Declined = 2,
	Matching = 3,
	Active = 4,
	Done = 5,
}

/// <summary>
/// Values start at 1, so 0 matches no picker mode.
/// </summary>
public enum IOSDateTimePickerMode
{
	Time = 1,
	Date = 2,
	DateAndTime = 3,
	CountdownTimer = 4,
}

/// <summary>
/// Uses the same numbers as AndroidDialogResult for YES through DECLINED, but has no CLOSED.
/// </summary>
public enum IOSDialogResult
{
	YES = 0,
	NO = 1,
	RATED = 2,
	REMIND = 3,
	DECLINED = 4,
}

public enum IOSGalleryLoadImageFormat
{
	PNG = 0,
	JPEG = 1,
}

public enum InAppPurchaseState
{
	Purchased = 0,
	Failed = 1,
	Deferred = 2,
	Restored = 3,
}

public enum InstagramPostResult
{
	RESULT_OK = 0,
	NO_APPLICATION_INSTALLED = 1,
	USER_CANCELLED = 2,
	SYSTEM_VERSION_ERROR = 3,
	INTERNAL_EXCEPTION = 4,
}

public enum MP_MusicPlaybackState
{
	Stopped = 0,
	Playing = 1,
	Paused = 2,
	MPMInterrupted = 3,
	SeekingForward = 4,
	SeekingBackward = 5,
}

public enum MP_MusicRepeatMode
{
	Default = 0,
	None = 1,
	One = 2,
	All = 3,
}

public enum MP_MusicShuffleMode
{
	Default = 0,
	Off = 1,
	Songs = 2,
	Albums = 3,
}

public enum iAdGravity
{
	TOP = 0,
	BOTTOM = 1,
}
