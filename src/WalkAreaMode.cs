using UnityEngine;

/// <summary>
/// Editor tool of the walk-area window: ObjectPlacementMode's clicks, painting the terrain's
/// walk-area chunk. AstarPathfinding treats a cell as blocked when the two cells above the one a
/// character stands in are not empty, so each mark fills that cell and the two above it.
/// </summary>
public class WalkAreaMode : ObjectPlacementMode {

	public const byte NON_WALKABLE = 1;

	protected override Chunk TargetChunk () {
		return terrain.walkAreaChunk;
	}

	protected override int MarkHeight () {
		return 3;
	}
}
