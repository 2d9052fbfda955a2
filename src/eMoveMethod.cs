/// <summary>
/// Eight move patterns: left-right, up-down, or circling in the XY, XZ or YZ plane in either
/// direction.
/// </summary>
public enum eMoveMethod{

	LeftRight,
	UpDown,
	CircularXY_Clockwise,
	CircularXY_CounterClockwise,
	CircularXZ_Clockwise,
	CircularXZ_CounterClockwise,
	CircularYZ_Clockwise,
	CircularYZ_CounterClockwise
}
