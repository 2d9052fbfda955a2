/// <summary>
/// Seven fade options: in, out or both, either plain or tied to a collision.
/// </summary>
public enum FadeInOutStatus {
	In,
	Out,
	InOut,
	In_OutAfterCollision,
	InAfterCollision,
	OutAfterCollision,
	InOutAfterCollision
}
