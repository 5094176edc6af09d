/// <summary>
/// Achievement state, achievement type and game request type codes.
/// </summary>
public enum GPAchievementState {

	STATE_UNLOCKED = 0,
	STATE_REVEALED = 1,
	STATE_HIDDEN = 2
}

public enum GPAchievementType {

	TYPE_STANDARD = 0,
	TYPE_INCREMENTAL = 1,
}

public enum GPGameRequestType {

	TYPE_GIFT = 1,
	TYPE_WISH = 2
}
