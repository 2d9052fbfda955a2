/// <summary>
/// Which axes, if any, a random move may vary: none, one of three pairs, or all three.
/// </summary>
public enum RandomMoveCoordinates {
	None,
	XY,
	XZ,
    YZ,
	XYZ
}
