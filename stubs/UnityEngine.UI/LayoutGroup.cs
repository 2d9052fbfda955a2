// Stand-in for the Unity engine: UI layout groups (src only uses them as the parent of list items).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour { }

    public class GridLayoutGroup : LayoutGroup { }
}
