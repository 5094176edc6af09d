/// <summary>
/// Constants for real-time messaging: package and message reliability, room status and participant
/// status.
/// </summary>
public enum GP_RTM_PackageType  {

	RELIABLE   = 0,
	UNRELIABLE = 1
}

public enum GP_RTM_RoomStatus  {

	/// <summary>
	/// ROOM_VARIANT_DEFAULT is the only negative value, sitting below the room statuses that start
	/// at 0.
	/// </summary>
	ROOM_VARIANT_DEFAULT   = -1,
	ROOM_STATUS_INVITING      = 0,
	ROOM_STATUS_AUTO_MATCHING = 1,
	ROOM_STATUS_CONNECTING    = 2,
	ROOM_STATUS_ACTIVE        = 3
}

public enum GP_RTM_ParticipantStatus  {
	
	STATUS_NOT_INVITED_YET = 0,
	STATUS_INVITED         = 1,
	STATUS_JOINED          = 2,
	STATUS_DECLINED        = 3,
	STATUS_LEFT            = 4,
	STATUS_FINISHED        = 5,
	STATUS_UNRESPONSIVE    = 6
}

public enum GP_RTM_MessageType {

	Reliable   = 0,
	Unreliable = 1
}
