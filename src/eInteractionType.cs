/*
 * Hint kinds with explicit integer values; InvalidHint is -1.
 */
using UnityEngine;

public enum eInteractionType {
	DragHint = 0,
	TapHint = 2,
	TurnHint = 3,
	SwipeHint = 1,
	InvalidHint = -1,
}
