/*
 * Moves a character along a route one node at a time by following parentNode links. SetPath adopts
 * a path from AstarPathfinding. SelectNextWaypoint takes the next node if it is free, or else
 * requests a detour around it. giveSteps grants a number of node moves along with a callback.
 * Update then walks toward the waypoint each frame, and on arrival it spends a step, moves
 * currentNode forward and calls the callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PathfindingAI : MonoBehaviour
{
    public float heightOffset;
    public delegate void Callback();

    /// <summary>
    /// Limit on localAvoidNodes entries for detour searches; the list persists across calls until a
    /// free step or TargetReached clears it.
    /// </summary>
    private const int MAX_AVOID_NODES = 5;

    public Node currentTargetNode;
    private Vector3 targetPosition;
    public Node currentNode;
    public Node destinationNode;
    public int characterHeight = 2;
    public AstarPathfinding organizer;
    public List<Node> localAvoidNodes = new List<Node>();
    public float speed = 9f;
    private int remainingSteps;
    protected Callback callback;
    public bool idle = true;


    public GameCharacter selfCharacter;
	
	void Update () {
	    if(!idle && remainingSteps > 0 && currentTargetNode != null)
        {
            // After LookAt this forward is toward the waypoint, covering speed units per second, 9
            // by default.
            Vector3 translation = Vector3.forward * speed * Time.deltaTime;

            float distance1 = Vector3.Distance(transform.position, targetPosition);
            float distance2 = Vector3.Distance(transform.position, transform.position + translation);
            // Arrival is taken when this frame's move would overshoot the waypoint; the position
            // is not snapped onto it.
            if (distance2 <= distance1)
            {
                transform.LookAt(targetPosition);
                transform.Translate(translation);
            }
            else 
            {
                remainingSteps--; 
                currentNode = currentTargetNode;
                // The route ends at a node without a parent, or one node early when the next node
                // is the destination and something else occupies it.
                bool fin = currentNode.parentNode == null || (currentNode.parentNode == destinationNode && !organizer.IsNodeFree(currentNode.parentNode, selfCharacter));
                if (fin)
                {
                    TargetReached();
                }
                callback();
            }
        }
	}

    public bool SelectNextWaypoint()
    {
        if (organizer.IsNodeFree(currentNode.parentNode, selfCharacter))
        {
            if (localAvoidNodes.Count > 0)
            {
                localAvoidNodes.Clear();
            }
            currentTargetNode = currentNode.parentNode;
            targetPosition = currentTargetNode.GetTargetPosition();
            targetPosition = new Vector3(targetPosition.x, targetPosition.y + heightOffset, targetPosition.z);
            SetIdle(false);
            return true;
        }
        else
        {
            // Each try adds the blocked next node to the avoid list and asks for a new path from
            // the current node to the destination; it stops when a path is accepted or the list
            // holds five entries.
            while(localAvoidNodes.Count < MAX_AVOID_NODES)
            {
                localAvoidNodes.Add(currentNode.parentNode);
                targetPosition = destinationNode.GetTargetPosition();
                AIPath newPath = organizer.FindPath(new AstarPathfinding.PathRequest(targetPosition, this, localAvoidNodes, false, false));
                if(newPath != null)
                {
                    if (SetPath(newPath))
                    {
                        return true;
                    }
                }
            }

        }
        return false;
    }

    public bool giveSteps(int steps, Callback callback)
    {
        if (SelectNextWaypoint())
        {
            remainingSteps = steps;
            this.callback = callback;
            if (selfCharacter.animator != null) selfCharacter.animator.SetFloat("Speed", 1);
            return true;
        }
        return false;
    }

    public bool SetPath(AIPath path)
    {
        // A path whose target is the cell the unit already occupies is refused.
        if (currentNode.GetNodePosition() != path.GetTargetNode().GetNodePosition())
        {
            currentNode = path.GetStartNode();
            destinationNode = path.GetTargetNode();
            return (SelectNextWaypoint());
        }
        Debug.Log("Cannot set path");
        return false;
    }

    public void TargetReached()
    {
        currentTargetNode = null;
        localAvoidNodes.Clear();
        SetIdle(true);
    }

    public Vector3 GetCurrentNode()
    {
        // Rounds to the nearest cell, unlike Node, which floors: x 2.6 gives 3 here but cell 2 in
        // a Node.
        return new Vector3(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.y), Mathf.RoundToInt(transform.position.z));
    }

    public void StandOrthogonal()
    {
        Quaternion rotation = new Quaternion(0, transform.rotation.y, 0, transform.rotation.w);
        transform.rotation = rotation;
    }

    public bool IsIdle()
    {
        return idle;
    }

    public void SetIdle(bool idle)
    {
        this.idle = idle;
        // The waypoint is cleared only when an animator is assigned.
        if(selfCharacter.animator != null)
        {
            if(idle && idle)
            {
                currentTargetNode = null;
            }
        }
    }
}
