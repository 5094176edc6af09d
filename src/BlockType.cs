using UnityEngine;

/// <summary>
/// None is 0, so an unset block has no colour.
/// </summary>
public enum BlockType {
	
	None,
	Red,
	Blue,
	Green,
	Yellow,
	Purple,
	NONE = None,
	Type_1 = Red,
	Type_2 = Blue,
	Type_3 = Green,
	Type_4 = Yellow,
	Type_5 = Purple
}
