/*
 * Holds the visual-effect prefabs as public serialized fields and hands them back unchanged
 * through getters; nothing is instantiated or changed here. PoolingSystem reads several fields
 * directly, including ones with no getter, and instantiates its own copies. Whoever spawns a copy
 * also removes it, so these references stay the shared prefabs.
 */
using UnityEngine;
public class ParticleEffects : MonoBehaviour
{

    public GameObject bombExplosion;
    public GameObject teleportEffect;
    /// <summary>
    /// fireExplosion is also the prefab PoolingSystem.ShowFireEffect spawns.
    /// </summary>
    public GameObject fireball;
    public GameObject fireExplosion;
    public GameObject lightningBall;
    public GameObject lightningExplosion;
    public GameObject iceBall;
    public GameObject iceExplosion;
    public GameObject iceBlock;

    /// <summary>
    /// poisonEffect is what GetPoisonEffect returns, while the separate poisonedEffect is the one
    /// PoolingSystem.ShowPoisonEffect spawns.
    /// </summary>
    public GameObject poisonEffect;
    public GameObject weaknessEffect;
    public GameObject poisonedEffect;
    public GameObject weakenedEffect;

    public GameObject levelUpEffect;
    public GameObject bloodEffect;

    /// <summary>
    /// absorbedEffect, deathEffect and specialLootEffect have no getter and are read straight from
    /// the fields by PoolingSystem.
    /// </summary>
    public GameObject absorbedEffect;

    public GameObject deathEffect;

    public GameObject specialLootEffect;

    public GameObject GetBloodEffect()
    {
        return bloodEffect;
    }

    public GameObject GetLevelupEffect()
    {
        return levelUpEffect;
    }

    public GameObject GetWeaknessEffect()
    {
        return weaknessEffect;
    }

    public GameObject GetPoisonEffect()
    {
        return poisonEffect;
    }

    public GameObject GetIceBallEffect()
    {
        return iceBall;
    }

    public GameObject GetIceBlockEffect()
    {
        return iceBlock;
    }

    public GameObject GetIceExplosionEffect()
    {
        return iceExplosion;
    }

    public GameObject GetLightningBallEffect()
    {
        return lightningBall;
    }

    public GameObject GetLightningExplosionEffect()
    {
        return lightningExplosion;
    }

    public GameObject GetFireBallEffect()
    {
        return fireball;
    }

    public GameObject GetFireExplosionEffect()
    {
        return fireExplosion;
    }

    public GameObject GetTeleportEffect()
    {
        return teleportEffect;
    }

    public GameObject GetBombExplosionEffect()
    {
        return bombExplosion;
    }

}
