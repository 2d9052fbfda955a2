/*
 * Moves a transform from a start point towards a target along a parabola in a coroutine. It turns
 * the transform to face the target and steps it each frame until the computed flight time has
 * passed, then clears its rotation. The caller has to run it with StartCoroutine.
 */
using System.Collections;
using UnityEngine;

public class PhysicsUtils : MonoBehaviour
{
    public static IEnumerator SimulateProjectile(float firingAngle, float gravity, Transform projectile, Vector3 startPosition, Vector3 targetPosition)
    {
        projectile.position = startPosition + new Vector3(0, 0, 0);

        float targetDistance = Vector3.Distance(projectile.position, targetPosition);

        // This is d·g/sin(2θ), the squared launch speed for range d; for example, d = 10, g = 80
        // and θ = 45 give 800, so vX = vY = 20 and the flight lasts 0.5 s.
        float projectileVelocity = targetDistance / (Mathf.Sin(2 * firingAngle * Mathf.Deg2Rad) / gravity);

        float vX = Mathf.Sqrt(projectileVelocity) * Mathf.Cos(firingAngle * Mathf.Deg2Rad);
        float vY = Mathf.Sqrt(projectileVelocity) * Mathf.Sin(firingAngle * Mathf.Deg2Rad);

        float flightDuration = targetDistance / vX;

        projectile.rotation = Quaternion.LookRotation(targetPosition - projectile.position);

        float elapsedTime = 0;

        while (elapsedTime < flightDuration)
        {
            // Moves in local space, so z points at the target after the LookRotation and y rises
            // by vY − g·t, each scaled by the frame time.
            projectile.Translate(0, (vY - (gravity * elapsedTime)) * Time.deltaTime, vX * Time.deltaTime);

            elapsedTime += Time.deltaTime;

            yield return null;
        }

        projectile.rotation = Quaternion.identity;
    }
}
