// Stand-in for the Unity engine: GridLayoutGroup (src only uses it as the parent of list items).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GridLayoutGroup : UIBehaviour { }
}
