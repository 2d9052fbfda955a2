/// <summary>
/// Holds both ends of a route from FindPath; following parentNode links from the start node leads
/// toward the target node.
/// </summary>
public class AIPath
{
    private Node startNode;
    public Node targetNode;

    public AIPath(Node startNode, Node targetNode)
    {
        this.startNode = startNode;
        this.targetNode = targetNode;
    }

    public Node GetStartNode()
    {
        return startNode;
    }

    public Node GetTargetNode()
    {
        return targetNode;
    }
}
