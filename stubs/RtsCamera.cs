// Stand-in for RtsCamera, a third-party camera script: keeps its camera inside MinBounds..MaxBounds.
using UnityEngine;

public class RtsCamera : MonoBehaviour
{
    public Vector3 MinBounds;
    public Vector3 MaxBounds;

    void Update()
    {
        Vector3 p = transform.position;
        transform.position = new Vector3(Mathf.Clamp(p.x, MinBounds.x, MaxBounds.x), Mathf.Clamp(p.y, MinBounds.y, MaxBounds.y), Mathf.Clamp(p.z, MinBounds.z, MaxBounds.z));
    }
}
