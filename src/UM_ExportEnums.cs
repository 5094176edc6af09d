/// <summary>
/// Data send type, leaderboard time span and collection, and orientation constants.
/// </summary>
public enum GameCenterDataSendType {
	
	RELIABLE = 0,
	UNRELIABLE = 1
}

public enum GCBoardTimeSpan {

	ALL_TIME = 2,
	WEEK = 1,
	TODAY = 0
}

public enum GCCollectionType {

	/// <summary>
	/// Reversed from GPCollectionType, where GLOBAL is 0.
	/// </summary>
	GLOBAL = 1,
	FRIENDS = 0
}

public enum GameOrientation {
	
	Up = 0,
	Down = 1,
	Left = 2,
	Right = 3
}
