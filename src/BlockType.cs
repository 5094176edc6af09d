/*
 * Block colours; None is 0, so a default-initialised value reads as None.
 */
using UnityEngine;

public enum BlockType {
	
	None,
	Red,
	Blue,
	Green,
	Yellow,
	Purple
}
