/// <summary>
/// Enum constants for leaderboard time span and collection, month, connection state, activity
/// results and log level.
/// </summary>
public enum GPBoardTimeSpan {
	
	ALL_TIME = 2,
	WEEK = 1,
	TODAY = 0
}

public enum GPCollectionType {

	GLOBAL = 0,
	FRIENDS = 1
}

/// <summary>
/// Months are zero-based: JANUARY is 0 and DECEMBER is 11.
/// </summary>
public enum AndroidMonth {
	
	JANUARY = 0,
	FEBRUARY = 1,
	MARCH = 2,
	APRIL = 3,
	MAY = 4,
	JUNE = 5,
	JULY = 6,
	AUGUST = 7,
	SEPTEMBER = 8,
	OCTOBER = 9,
	NOVEMBER = 10,
	DECEMBER = 11
}

/// <summary>
/// Members without explicit values number from 0 in declaration order, so STATE_CONNECTED is 3.
/// </summary>
public enum GPConnectionState {
	
	STATE_UNCONFIGURED,
	STATE_DISCONNECTED,
	STATE_CONNECTING,
	STATE_CONNECTED,
}

public enum GP_GamesActivityResultCodes {

	RESULT_OK = -1,
	RESULT_CANCELED = 0,
	RESULT_FIRST_USER = 1,
	RESULT_RECONNECT_REQUIRED = 10001,
	RESULT_SIGN_IN_FAILED = 10002,
	RESULT_LICENSE_FAILED = 10003,
	RESULT_APP_MISCONFIGURED = 10004,
	RESULT_LEFT_ROOM = 10005,
	RESULT_NETWORK_FAILURE = 10006,
	RESULT_SEND_REQUEST_FAILED = 10007,
	RESULT_INVALID_ROOM = 10008
}

public enum GPLogLevel {

	VERBOSE,
	INFO,
	WARNING,   
	ERROR   
}
