// Stand-in for the Unity engine: RectTransformUtility (screen points to a UI rectangle's local space).
namespace UnityEngine
{
    public sealed class RectTransformUtility
    {
        /// <summary>Where the screen point's ray (cam's, or with no camera the overlay's: straight into the screen) meets the
        /// rect's plane, in the rect's local space; false when the ray runs along the plane.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Ray ray = cam != null ? cam.ScreenPointToRay(screenPoint) : new Ray(new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward);
            Vector3 n = rect.rotation * Vector3.back;
            float denom = Vector3.Dot(ray.direction, n);
            if (Mathf.Abs(denom) < 1e-6f) return false;
            Vector3 hit = ray.GetPoint(Vector3.Dot(rect.position - ray.origin, n) / denom);
            localPoint = rect.InverseTransformPoint(hit);
            return true;
        }
    }
}
