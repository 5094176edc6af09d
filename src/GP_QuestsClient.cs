/// <summary>
/// Quest sort orders, quest states and quest selection filters.
/// </summary>
public enum GP_QuestSortOrder {

	SORT_ORDER_RECENTLY_UPDATED_FIRST = 0,
	SORT_ORDER_ENDING_SOON_FIRST = 1
}

public enum GP_QuestState {
	
	STATE_UPCOMING = 1, 
	STATE_OPEN = 2, 
	STATE_ACCEPTED = 3, 
	STATE_COMPLETED = 4, 
	STATE_EXPIRED = 5, 
	STATE_FAILED = 6
}

public enum GP_QuestsSelect {
	
	/// <summary>
	/// Selection values 1 to 6 equal the matching quest states; the last two, 101 and 102, have no
	/// state counterpart.
	/// </summary>
	SELECT_UPCOMING =  1, 
	SELECT_OPEN = 2, 
	SELECT_ACCEPTED = 3, 
	SELECT_COMPLETED = 4, 
	SELECT_EXPIRED = 5, 
	SELECT_FAILED = 6, 
	SELECT_COMPLETED_UNCLAIMED = 101, 
	SELECT_ENDING_SOON = 102
}
