// Stand-in for the Unity engine: Camera (a camera looking straight down on the map: screen x, y is world x, z).
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        /// <summary>The first enabled camera on an active object, in creation order (the host makes the game camera first).</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.AllGameObjects)
                {
                    if (go == null || !go.activeInHierarchy) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        /// <summary>A ray from high above the screen point's tile, (x, 1000, y), straight down.</summary>
        public Ray ScreenPointToRay(Vector3 pos) => new Ray(new Vector3(pos.x, 1000f, pos.y), Vector3.down);
    }
}
