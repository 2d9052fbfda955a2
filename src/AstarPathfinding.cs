/*
 * Finds grid routes for PathfindingAI units on the dungeon terrain and answers occupancy questions
 * for them. FindPath searches backward. It seeds the open list with a node at the target position,
 * aims the heuristic at the unit's current node, and expands same-level neighbours from
 * GetReachableNodes2D until a node at the unit's cell is closed. Each node's parentNode is the
 * node it was reached from, so the returned start node's chain leads from the unit to the target.
 * The open and closed lists live in the PathRequest, so each search needs a fresh request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AstarPathfinding : MonoBehaviour
{
    public DungeonTerrain terrain;

    public DungeonGeneratorV2 dungeonGenerator;
    public SessionManager sessionManager;
    public RoomSet set;
    /// <summary>
    /// Cap on FindPath loop passes; the counter is checked before it is raised, so up to 51 nodes
    /// are closed before the search gives up.
    /// </summary>
    private int maxSearchCount = 50;
    public int characterHeight = 2;
    public int groundHeight = 1;

    /// <summary>
    /// Input and working state of one search; the open and closed lists start empty and FindPath
    /// fills them.
    /// </summary>
    public class PathRequest
    {
        private PathfindingAI unit;
        private Vector3 targetPosition;
        private List<Node> openNodes;
        private List<Node> closedNodes;
        private List<Node> avoidNodes;
        public bool stopInFrontOfTarget;
        public bool ignoreDoorOnTargetBlock;

        public PathRequest(Vector3 targetPosition, PathfindingAI unit, List<Node> avoidNodes = null, bool stopInFrontOfTarget = false, bool ignoreDoorOnTargetBlock = false)
        {
            this.unit = unit;
            this.targetPosition = targetPosition;
            this.avoidNodes = avoidNodes;
            this.openNodes = new List<Node>();
            this.closedNodes = new List<Node>();
            this.stopInFrontOfTarget = stopInFrontOfTarget;
            this.ignoreDoorOnTargetBlock = ignoreDoorOnTargetBlock;
        }
        public PathfindingAI GetUnit()
        {
            return unit;
        }

        public Vector3 GetTargetPosition()
        {
            return targetPosition;
        }

        public List<Node> GetAvoidNodes()
        {
            return avoidNodes;
        }

        public List<Node> GetOpenNodes()
        {
            return openNodes;
        }

        public List<Node> GetClosedNodes()
        {
            return closedNodes;
        }
    }

    public AIPath FindPath(PathRequest request)
    {
        Vector3 tP = request.GetTargetPosition();
        // Targets higher than groundHeight plus characterHeight are rejected at once;
        // characterHeight here still holds the value from the previous call or the inspector.
        if (tP.y > (groundHeight + characterHeight)) return null;
        PathfindingAI unit = request.GetUnit();
        List<Node> openNodes = request.GetOpenNodes();
        List<Node> closedNodes = request.GetClosedNodes();

        // A unit without a node gets one from a downward ray of length 4, placed at the hit point
        // plus half the surface normal. Over flat ground that is half a unit up, which floors into
        // the cell above the surface. If the ray misses, the start stays null, no node can match
        // it, and the search ends with null.
        if (unit.currentNode == null)
        {
            RaycastHit hit;
            if (Physics.Raycast(unit.transform.position, Vector3.down, out hit, 4))
            {
                Vector3 pos = hit.point + hit.normal / 2;
                unit.currentNode = new Node(pos.x, pos.y, pos.z, null, null, 0);


            }
        }

        Node startNode = unit.currentNode;

        characterHeight = unit.characterHeight;
        Vector3 targetPos = request.GetTargetPosition();
        // The search begins at the target, with H aimed at the unit's node and G of zero.
        Node endNode = new Node(targetPos.x, targetPos.y, targetPos.z, null, startNode, 0);
        List<Node> avoidNodes = request.GetAvoidNodes();
        bool avoid = false;
        if (avoidNodes != null)
        {
            // Contains uses Node.Equals, which compares grid cells only, so a new node at the same
            // cell matches.
            avoid = avoidNodes.Contains(new Node(endNode.x_pos, endNode.y_pos, endNode.z_pos, null, null, 0));
        }
        if (!avoid && IsBlockWalkable(endNode.x_pos, endNode.y_pos, endNode.z_pos))
        {
            openNodes.Add(endNode);
        }else{
            return null;
        }
        int counter = 0;
        // True only while the target node itself is expanded; with ignoreDoorOnTargetBlock set,
        // steps out of the target cell skip the door test.
        bool ignoreDoor = true;

        while (openNodes.Count > 0 && counter <= maxSearchCount)
        {
            counter++;
            Node currentNode = null;
            // Linear scan for the lowest F; on a tie the earlier node in the list wins.
            foreach (Node node in openNodes)
            {
                if (currentNode == null)
                {
                    currentNode = node;
                }
                else if (node.F < currentNode.F)
                {
                    currentNode = node;
                }
            }

            closedNodes.Add(currentNode);
            openNodes.Remove(currentNode);
            if (currentNode.parentNode != null)
            {
                Debug.DrawLine(currentNode.GetTargetPosition(), currentNode.parentNode.GetTargetPosition(), Color.red, 3);
            }

            // Reaching the unit's cell ends the search; the parent chain of this closed node runs
            // back to endNode.
            if (currentNode.SamePositionAs(startNode))
            {
                // The route is cut by one node so the unit stops next to the target; if start and
                // target share a cell, that single node is both ends.
                if (request.stopInFrontOfTarget)
                {
                    Node beforeNode = FindNodeBeforeTargetNode(currentNode);
                    return new AIPath(currentNode, beforeNode);
                }
                return new AIPath(currentNode, endNode);
            }
            else
            {
                // The zero offset returns the node's own cell as a neighbour, and the closed-list
                // check below discards it.
                List<Node> reachableNodes = GetReachableNodes2D(currentNode, startNode);
                
                foreach (Node node in reachableNodes)
                {
                    bool alreadyContained = false;
                    if (closedNodes != null) alreadyContained = closedNodes.Contains(new Node(node.x_pos, node.y_pos, node.z_pos, null, null, 0));
                    bool avoidNode = false;
                    if (avoidNodes != null) avoidNode = avoidNodes.Contains(new Node(node.x_pos, node.y_pos, node.z_pos, null, null, 0));
                    if (!alreadyContained && !avoidNode)
                    {

                        // Apart from that first-expansion exemption, a step is kept only when no
                        // closed door lies between the two cells' rooms.
                        if ((request.ignoreDoorOnTargetBlock && ignoreDoor) || IsNoClosedDoorBetween(currentNode.GetTargetPosition(), node.GetTargetPosition()))
                        {
                            Node newNode = openNodes.Find(x => x.x_pos == node.x_pos && x.y_pos == node.y_pos && x.z_pos == node.z_pos);
                            if (newNode != null)
                            {
                                // For a cell already open, the entry keeps whichever parent gives
                                // it the lower G, and Refresh recomputes G with the entry's own
                                // gMin.
                                newNode.parentNode = (newNode.G > node.G ? node.parentNode : newNode.parentNode);
                                newNode.Refresh();
                            }
                            else
                            {
                                openNodes.Add(node);
                            }
                        }
                    }

                }
                ignoreDoor = false;
            }
        }

        return null;
    }

    /// <summary>
    /// Walks to the end of the parent chain and returns the node just before it, cut off so the
    /// route ends there; a node without a parent is returned itself.
    /// </summary>
    public Node FindNodeBeforeTargetNode(Node currentNode)
    {
        Node previousNode = currentNode;
        while (currentNode.parentNode != null)
        {
            previousNode = currentNode;
            currentNode = currentNode.parentNode;
        }
        // For a chain A to B to C this stops with previousNode B, cuts B's link to C and returns
        // B.
        previousNode.parentNode = null;
        return previousNode;
    }

    public List<Node> GetReachableNodes(Node node, Node targetNode)
    {
        List<Node> reachableNodes = new List<Node>();
        // Visits all 27 cells of the surrounding 3×3×3 block, the node's own cell included; cost
        // depends only on the x and z offsets (15 diagonal, 10 otherwise), and the corner test
        // looks only at the node's own level.
        for (int x_off = -1; x_off <= 1; x_off++)
        {
            for (int y_off = -1; y_off <= 1; y_off++)
            {
                for (int z_off = -1; z_off <= 1; z_off++)
                {
                    if (IsBlockWalkable(node.x_pos + x_off, node.y_pos + y_off, node.z_pos + z_off) && !IsBlockBehindBlockedCorner(node, x_off, z_off))
                    {
                        float gMin = (Mathf.Abs(x_off) > 0 && Mathf.Abs(z_off) > 0 ? 15 : 10);
                        reachableNodes.Add(new Node(node.x_pos + x_off, node.y_pos + y_off, node.z_pos + z_off, node, targetNode, gMin));
                    }
                }
            }
        }
        return reachableNodes;
    }

    public List<Node> GetReachableNodes2D(Node node, Node targetNode)
    {
        List<Node> reachableNodes = new List<Node>();
        for (int x_off = -1; x_off <= 1; x_off++)
        {

            for (int z_off = -1; z_off <= 1; z_off++)
            {
                if (IsBlockWalkable(node.x_pos + x_off, node.y_pos, node.z_pos + z_off) && !IsBlockBehindBlockedCorner(node, x_off, z_off))
                {
                    // Straight steps cost 10 and diagonal ones 11, while Node.GetH charges 12.5
                    // per unit of distance, so the heuristic can exceed the remaining cost and the
                    // search favours nodes nearer the goal over the cheapest ones.
                    float gMin = (Mathf.Abs(x_off) > 0 && Mathf.Abs(z_off) > 0 ? 11 : 10);
                    reachableNodes.Add(new Node(node.x_pos + x_off, node.y_pos, node.z_pos + z_off, node, targetNode, gMin));
                }
            }
        }
        return reachableNodes;
    }


    
    public bool IsBlockWalkable(int x_pos, int y_pos, int z_pos)
    {
        //checks one block below the current plane and the blocks above it that must be free
        Chunk chunk = terrain.GetChunk(x_pos, y_pos, z_pos+1);
        
        Chunk chunkStairs = terrain.GetNonWalkableChunk(x_pos, y_pos, z_pos+1);
        
        // With groundHeight 1 the loop covers heights 0 to 2: the block at y - 3 must be solid,
        // and the blocks at y + 1 and y + 2 must be empty in both the terrain chunk and the
        // non-walkable chunk.
        for (int height = groundHeight-1; height <= groundHeight+1; height++)
        {
            if (chunk == null || chunkStairs == null)
            {
                return false   ;
            }
            if (height < groundHeight)
            {
                if (chunk.IsBlockEmpty(x_pos, y_pos + height - 3, z_pos + 1 ))
                {
                    return false;
                }
            }
            else if (!chunk.IsBlockEmpty(x_pos, y_pos + height, z_pos + 1 ) || !chunkStairs.IsBlockEmpty(x_pos, y_pos + height, z_pos + 1))
            {
                return false;
            }
        }
        return true;
    }

	private bool IsBlockBehindBlockedCorner(Node node, int x_off, int z_off)
	{
		// A diagonal step is refused if either straight cell sharing its corner is unwalkable, so
		// units don't cut corners; straight steps always pass.
		if (Mathf.Abs (x_off) == 1 && Mathf.Abs (z_off) == 1) {
			return !IsBlockWalkable (node.x_pos, node.y_pos, node.z_pos + z_off) || !IsBlockWalkable (node.x_pos + x_off, node.y_pos, node.z_pos);
		}
		return false;
	}

    private bool IsNoClosedDoorBetween(Vector3 nodePos, Vector3 newNodePos)
    {
        AbstractRoom currentRoom = dungeonGenerator.getRoomForPosition(new Vector3(nodePos.x, nodePos.y, nodePos.z + 1));
        AbstractRoom nextRoom = dungeonGenerator.getRoomForPosition(new Vector3(newNodePos.x, newNodePos.y, newNodePos.z + 1));

        if (nextRoom.x == currentRoom.x && nextRoom.y == currentRoom.y)
        {
            return true;
        }
        // For rooms in the same column, the higher-y room's bottom door and the other's top door
        // must both be open; for the same row, the higher-x room's left door and the other's right
        // door.
        if (currentRoom.x == nextRoom.x)
        {
            if (currentRoom.y > nextRoom.y)
            {
                if (dungeonGenerator.BottomDoorOpen(currentRoom) && dungeonGenerator.TopDoorOpen(nextRoom))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (dungeonGenerator.BottomDoorOpen(nextRoom) && dungeonGenerator.TopDoorOpen(currentRoom))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        else if (currentRoom.y == nextRoom.y)
        {
            if (currentRoom.x > nextRoom.x)
            {
                if (dungeonGenerator.LeftDoorOpen(currentRoom) && dungeonGenerator.RightDoorOpen(nextRoom))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (dungeonGenerator.LeftDoorOpen(nextRoom) && dungeonGenerator.RightDoorOpen(currentRoom))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        // Rooms that differ in both x and y, as on a diagonal step across a room corner, pass
        // without a door check.
        return true;
    }

    public bool IsNodeFree(Node node, GameCharacter ownCharacter)
    {

        // A cell counts as taken if another character stands on it or it holds a chest, a room's
        // trader or either staircase; a null node counts as taken, and ownCharacter is skipped by
        // reference.
        if (node != null)
        {
            foreach (GameCharacter character in sessionManager.characters)
            {
                if (character != ownCharacter)
                {
                    if(character.getCharacterNode() != null && character.getCharacterNode().SamePositionAs(node))
                    {
                        return false;
                    }
                }
            }
            foreach (AbstractRoom room in terrain.abstractRooms)
            {
                foreach (Chest chest in room.chests)
                {
                    if (node.SamePositionAs(new Node(chest.position.x, chest.position.y, chest.position.z, null, null, 0)))
                    {
                        return false;
                    }
                }

                if (room.trader != null)
                {
                    if (room.trader.currentNode.SamePositionAs(node))
                    {
                        return false;
                    }
                }
            }
            if (terrain.upStairs != null)
            {
                if (node.SamePositionAs(new Node(terrain.upStairs.position.x, terrain.upStairs.position.y, terrain.upStairs.position.z, null, null, 0)))
                {
                    return false;
                }
            }
            if (terrain.downStairs != null)
            {
                if (node.SamePositionAs(new Node(terrain.downStairs.position.x, terrain.downStairs.position.y, terrain.downStairs.position.z, null, null, 0)))
                {
                    return false;
                }
            }
        }
        else
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Gathers the current nodes of characters within radius of currentNode, measured between cell
    /// centres, and skips any on currentNode's own cell, the caller's included. With radius 2, a
    /// character two cells away along x is included. The list holds the characters' own Node
    /// objects.
    /// </summary>
    public List<Node> GetCloseAvoidNodes(int radius, Node currentNode)
    {
        List<Node> closeAvoidNodes = new List<Node>();
        foreach (GameCharacter enemy in sessionManager.characters)
        {
            if (enemy.pathAI.currentNode != null)
            {
                if (!enemy.pathAI.currentNode.SamePositionAs(currentNode))
                {
                    float distance = Vector3.Distance(currentNode.GetTargetPosition(), enemy.pathAI.currentNode.GetTargetPosition());
                    if (distance <= radius)
                    {
                        closeAvoidNodes.Add(enemy.pathAI.currentNode);
                    }
                }
            }
        }
        return closeAvoidNodes;
    }
}
