/*
 * Grid cell for the A* search. Coordinates are floored to whole cells, G adds the step cost gMin
 * to the parent's G, H is the distance to the target, and F is their sum. Equality and hashing use
 * the cell alone, so list lookups match nodes regardless of costs or parent.
 */
using UnityEngine;

public class Node
{
    public int x_pos, y_pos, z_pos;
    public float gMin;
    public float  G, H, F;
    public Node parentNode;


    public Node(float x, float y, float z, Node parent, Node target, float gMin)
    {
        // Flooring maps (3.7, 0.2, -1.5) to cell (3, 0, -2).
        x_pos = Mathf.FloorToInt(x);
        y_pos = Mathf.FloorToInt(y);
        z_pos = Mathf.FloorToInt(z);
        this.gMin = gMin;
        H = GetH(target);
        this.parentNode = parent;
        G = gMin + (parentNode != null ? parentNode.G : 0);
        F = G + H;
    }
    public float GetH(Node target)
    {
        if(target != null)
        {
            // Distance between cell centres times 12.5; three cells apart in a line gives 37.5.
            return Mathf.Abs((target.GetTargetPosition() - GetTargetPosition()).magnitude) * 12.5f; //1.25 * 10
        }
        return 0;
    }

    public bool SamePositionAs(Node node)
    {
        if(node != null && node.x_pos == x_pos && node.y_pos == y_pos && node.z_pos == z_pos)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// G and F are cached, so this must run after parentNode changes.
    /// </summary>
    public void Refresh()
    {
        G = gMin + (parentNode != null ? parentNode.G : 0);
        F = G + H;
    }

    public Vector3 GetTargetPosition()
    {
        return new Vector3(x_pos + 0.5f, y_pos, z_pos + 0.5f);
    }

    public Vector3 GetAimPosition()
    {
        return new Vector3(x_pos + 0.5f, 2f, z_pos + 0.5f);
    }

    public Vector3 GetNodePosition()
    {
        return new Vector3(x_pos, y_pos, z_pos);
    }

    /// <summary>
    /// The lowercase name means this is not the ToString override, so string concatenation doesn't
    /// use it.
    /// </summary>
    public string toString()
    {
        return "(" + x_pos + "," + y_pos + "," + z_pos + ")";
    }

    public override bool Equals(object obj)
    {
        bool equal = false;
        if (obj is Node)
        {
            equal = ((Node)obj).GetNodePosition() == GetNodePosition();
        }
        return equal;
    }

    public override int GetHashCode()
    {
        return GetNodePosition().GetHashCode();
    }
}
