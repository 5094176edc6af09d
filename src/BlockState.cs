/*
 * States a block can be in; None, the first member, equals 0.
 */
using UnityEngine;

public enum BlockState {
	
	None,
	Moving,
	Stopped,
	Destroyed
}
