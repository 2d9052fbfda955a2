/*
 * Spawns and moves the game's short-lived objects: loot thrown out of chests, crossbow bolts,
 * thrown weapons, bombs, magic projectiles and one-off particle effects. Every flight uses one
 * ballistic model: a launch speed from distance, gravity and angle, then a local Translate each
 * frame towards a target faced with LookRotation. The caller starts each flight coroutine; on
 * arrival the projectile is destroyed and control goes back through one of the three delegate
 * types. Those that return IEnumerator are started as coroutines. Prefabs come from the ammo
 * fields and ParticleEffects, and scene data comes from SessionManager and DungeonGeneratorV2.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PoolingSystem : MonoBehaviour
{

    /// <summary>
    /// Ammo prefabs chosen by name in GetAmmoModel; ShootCrossBow and ThrowBomb also spawn
    /// crossbowAmmo and bombAmmo directly.
    /// </summary>
    public GameObject crossbowAmmo;
    public GameObject shurikenAmmo;
    public GameObject bearTrapAmmo;
    public GameObject magicTrapAmmo;
    public GameObject bombAmmo;

    public SessionManager sessionManager;
    public DungeonGeneratorV2 dungeonGenerator;
    public ParticleEffects particleEffects;
    public Sound sound;

    /// <summary>
    /// Names that GetAmmoModel compares against. As public serialized fields, their values can be
    /// changed per instance in the Inspector, and any name not matching the current value gets no
    /// model.
    /// </summary>
    public string CROSSBOW_AMMO_NAME = "Bolt";
    public string SHURIKEN_AMMO_NAME = "Shuriken";
    public string BEAR_TRAP_AMMO_NAME = "Bear Trap";
    public string MAGIC_TRAP_AMMO_NAME = "Magic Trap";
    public string BOMB_AMMO_NAME = "Bomb";


    /// <summary>
    /// Case-sensitive ordinal match against the five name fields in this order, where the first hit
    /// wins; an unknown name returns null, and a null ammoName throws because Equals is called on
    /// it.
    /// </summary>
    public GameObject GetAmmoModel(string ammoName)
    {
        if (ammoName.Equals(CROSSBOW_AMMO_NAME))
        {
            return crossbowAmmo;
        }

        if (ammoName.Equals(SHURIKEN_AMMO_NAME))
        {
            return shurikenAmmo;
        }

        if (ammoName.Equals(BOMB_AMMO_NAME))
        {
            return bombAmmo;
        }

        if (ammoName.Equals(BEAR_TRAP_AMMO_NAME))
        {
            return bearTrapAmmo;
        }

        if (ammoName.Equals(MAGIC_TRAP_AMMO_NAME))
        {
            return magicTrapAmmo;
        }

        return null;
    }

    /// <summary>
    /// Spawns the item's loot model at the chest, links model, target position and room to the item
    /// before the flight, and then lobs the model to targetPos on a 45-degree arc. Other code
    /// therefore sees the item at its destination while the model is still in the air.
    /// </summary>
    public IEnumerator dropContentFromChest(Item item, Vector3 chestPos, Vector3 targetPos)
    {

        GameObject lootModel = Instantiate(item.GetLootModel(), chestPos, Quaternion.identity) as GameObject;
        // Potions are coloured by giving the root MeshRenderer the interior generator's potion
        // material; if the root has no MeshRenderer, the model keeps its own look.
        if (item.itemType == Item.CONSUMABLE && item.specialType == Item.POTION)
        {
            MeshRenderer renderer = lootModel.GetComponent("MeshRenderer") as MeshRenderer;
            if (!ReferenceEquals(renderer, null))
            {
                renderer.sharedMaterial = sessionManager.dungeonTerrain.interiourGenerator.GetPotionMaterial(item.potionColor);
            }
        }
        // The scale is forced to 1 whatever the prefab's scale is, and the model gets a collider.
        lootModel.transform.localScale = Vector3.one;
        lootModel.AddComponent<BoxCollider>();

        item.position = targetPos;
        item.itemModel = lootModel;

        // From the next physics step LootRotation rewrites the model's rotation, and the Translate
        // in the loop below moves along whatever local axes are current; after the loop the
        // position is set outright.
        lootModel.AddComponent<LootRotation>();

        // The special effect is spawned at the chest, has no parent, so it does not follow the
        // flight, and is kept on the item.
        if (item.hasSpecialEffect)
        {
            item.specialEffect = sessionManager.pool.ShowSpecialLootEffect(lootModel.transform.position);
        }

        // The room is found from the chest position because the model has not moved yet; if no
        // room contains it, no room's loot list gets the item and item.room is left as it was.
        AbstractRoom targetRoom = dungeonGenerator.getRoomForPosition(lootModel.transform.position);
        if (targetRoom != null)
        {
            targetRoom.loot.Add(item);
            item.room = targetRoom;
        }

        // For a 5-unit throw, the squared speed is 5·80/sin 90 = 400, so vX = vY ≈ 14.14 and the
        // flight lasts about 0.35 s.
        float firingAngle = 45f;
        float gravity = 80f;
        lootModel.transform.rotation = Quaternion.LookRotation(targetPos - lootModel.transform.position);

        float targetDistance = Vector3.Distance(lootModel.transform.position, targetPos);
        float projectileVelocity = targetDistance / (Mathf.Sin(2 * firingAngle * Mathf.Deg2Rad) / gravity);
        float vX = Mathf.Sqrt(projectileVelocity) * Mathf.Cos(firingAngle * Mathf.Deg2Rad);
        float vY = Mathf.Sqrt(projectileVelocity) * Mathf.Sin(firingAngle * Mathf.Deg2Rad);
        float flightDuration = targetDistance / vX;
        float elapsedTime = 0;

        while (elapsedTime < flightDuration)
        {

            lootModel.transform.Translate(0, (vY - (gravity * elapsedTime)) * Time.deltaTime, vX * Time.deltaTime);

            elapsedTime += Time.deltaTime;

            yield return null;
        }
        // Snaps to the exact target, since the frame-stepped flight stops a little off it.
        item.itemModel.transform.position = targetPos;
    }

    /// <summary>
    /// Run as a coroutine once a bolt or thrown weapon lands; the shot methods pass their own
    /// arguments straight through to it.
    /// </summary>
    public delegate IEnumerator ShotCompletedCallback(bool miss, bool destroyAmmo, Vector3 targetPosition, Item dropItem, GameCharacter hitCharacter);
    /// <summary>
    /// Receives the value DamageNearbyEnemies returns for the bomb; it is called directly, not as a
    /// coroutine.
    /// </summary>
    public delegate void BombExplodedCallback(float exp);
    /// <summary>
    /// Run as a coroutine when a magic projectile arrives, and given the gravity its flight used: 1
    /// for ShootMagicProjectile, 2 for shootChainingProjectile.
    /// </summary>
    public delegate IEnumerator MagicShotArrivedCallback(GameCharacter hitCharacter, Item wand, float gravity);

    /// <summary>
    /// Indices 0 to 8 are the nine tiles around and on the centre; any other index gives Vector3.zero.
    /// </summary>
    public Vector3 GetDropOffset(int index)
    {
        // Every listed offset lifts the drop by 0.2 with x and z each -1, 0 or 1, so index 6 gives
        // (1, 0.2, 1), while an out-of-range index stays on the centre with no lift.
        switch (index)
        {
            case 0:
                return new Vector3(0, 0.2f, 0);
            case 1:
                return new Vector3(1f, 0.2f, 0); ;
            case 2:
                return new Vector3(-1f, 0.2f, 0);
            case 3:
                return new Vector3(-1f, 0.2f, 1f);
            case 4:
                return new Vector3(0, 0.2f, 1f);
            case 5:
                return new Vector3(0, 0.2f, -1f);
            case 6:
                return new Vector3(1f, 0.2f, 1f);
            case 7:
                return new Vector3(1f, 0.2f, -1f);
            case 8:
                return new Vector3(-1f, 0.2f, -1f);
            default:
                return Vector3.zero;
        }
    }

    /// <summary>
    /// Flies a bolt on a flat 10-degree arc with gravity 200, then destroys it and starts the
    /// callback. miss, destroyArrow, dropItem and hitCharacter are only passed through and never
    /// read here.
    /// </summary>
    public IEnumerator ShootCrossBow(Vector3 startPosition, Vector3 targetPosition, ShotCompletedCallback callback,
                                        bool miss, bool destroyArrow, Item dropItem, GameCharacter hitCharacter)
    {

        GameObject arrow = Instantiate(crossbowAmmo, startPosition, Quaternion.identity) as GameObject;
        arrow.transform.localScale = Vector3.one * 8;


        float targetDistance = Vector3.Distance(arrow.transform.position, targetPosition);

        float firingAngle = 10f;
        float gravity = 200f;

        float projectileVelocity = targetDistance / (Mathf.Sin(2 * firingAngle * Mathf.Deg2Rad) / gravity);

        float vX = Mathf.Sqrt(projectileVelocity) * Mathf.Cos(firingAngle * Mathf.Deg2Rad);
        float vY = Mathf.Sqrt(projectileVelocity) * Mathf.Sin(firingAngle * Mathf.Deg2Rad);

        arrow.transform.rotation = Quaternion.LookRotation(targetPosition - arrow.transform.position);

        float elapsedTime = 0;

        // The bolt stays at its start for 0.2 s, and elapsedTime is still 0 when it begins to
        // move.
        yield return new WaitForSeconds(0.2f);

        // Stops within 1 unit of the target, or once the bolt is more than the start-to-target
        // distance minus 1 from the start; the second test ends flights whose frame steps jump
        // past the target, and a target under 1 unit away skips the loop.
        while (Vector3.Distance(arrow.transform.position, targetPosition) > 1 && Vector3.Distance(arrow.transform.position, startPosition) < targetDistance - 1)
        {
            arrow.transform.Translate(0, (vY - (gravity * elapsedTime)) * Time.deltaTime, vX * Time.deltaTime);

            elapsedTime += Time.deltaTime;

            yield return null;
        }
        // A short pause keeps the landed bolt visible before it is destroyed and the callback
        // starts.
        yield return new WaitForSeconds(0.1f);
        Destroy(arrow.gameObject);
        StartCoroutine(callback(miss, destroyArrow, targetPosition, dropItem, hitCharacter));
    }

    /// <summary>
    /// Lobs a bomb on a 30-degree arc and plays the throw sound. On landing it spawns the
    /// explosion, damages nearby enemies and reports through callback, then removes the explosion
    /// 1.5 s later.
    /// </summary>
    public IEnumerator ThrowBomb(Vector3 startPosition, Vector3 targetPosition, GameCharacter requestor, Item bombItem, BombExplodedCallback callback)
    {

        GameObject bomb = Instantiate(bombAmmo, startPosition, Quaternion.identity) as GameObject;
        bomb.transform.localScale = Vector3.one * 7;

        float targetDistance = Vector3.Distance(bomb.transform.position, targetPosition);

        float firingAngle = 30f;
        float gravity = 80f;

        float projectileVelocity = targetDistance / (Mathf.Sin(2 * firingAngle * Mathf.Deg2Rad) / gravity);

        float vX = Mathf.Sqrt(projectileVelocity) * Mathf.Cos(firingAngle * Mathf.Deg2Rad);
        float vY = Mathf.Sqrt(projectileVelocity) * Mathf.Sin(firingAngle * Mathf.Deg2Rad);

        bomb.transform.rotation = Quaternion.LookRotation(targetPosition - bomb.transform.position);
        // Plays through the AudioSource on this same GameObject.
        sound.PlaySound(this.GetComponent<AudioSource>(), sound.throwBombSound);

        float elapsedTime = 0;

        while (Vector3.Distance(bomb.transform.position, targetPosition) > 1 && Vector3.Distance(bomb.transform.position, startPosition) < targetDistance - 1)
        {
            bomb.transform.Translate(0, (vY - (gravity * elapsedTime)) * Time.deltaTime, vX * Time.deltaTime);

            elapsedTime += Time.deltaTime;

            yield return null;
        }

        // The bomb's transform is still read below, which works because Destroy only takes effect
        // at the end of the frame.
        Destroy(bomb.gameObject);
        // The explosion uses the landing x and z but sits one unit above the room set's walkable
        // height rather than at the bomb's height.
        GameObject explosion = Instantiate(particleEffects.bombExplosion, new Vector3(bomb.transform.position.x, sessionManager.stageManager.currentRoomSet.walkableHeight + 1, bomb.transform.position.z), Quaternion.identity) as GameObject;

        // Damage is centred on the landing point and uses the item's radius and maxDamage; the
        // result goes unchanged to the callback.
        float exp = sessionManager.DamageNearbyEnemies(bomb.transform.position, bombItem.radius, bombItem.maxDamage);
        // The callback runs before the 1.5 s wait, so the caller goes on while the explosion still
        // shows.
        callback(exp);
        yield return new WaitForSeconds(1.5f);
        Destroy(explosion.gameObject);
    }

    /// <summary>
    /// Same stop rules as ShootCrossBow, but with the given model at scale 10, a 30-degree arc with
    /// gravity 80, a 0.05 s delay before the distance is measured, and no pause after landing.
    /// </summary>
    public IEnumerator ThrowWeapon(Vector3 startPosition, Vector3 targetPosition, GameObject weaponModel, ShotCompletedCallback callback,
                                    bool miss, bool destroyArrow, Item dropItem, GameCharacter hitCharacter)
    {


        GameObject arrow = Instantiate(weaponModel, startPosition, Quaternion.identity) as GameObject;
        arrow.transform.localScale = Vector3.one * 10;

        yield return new WaitForSeconds(0.05f);

        float targetDistance = Vector3.Distance(arrow.transform.position, targetPosition);

        float firingAngle = 30f;
        float gravity = 80f;

        float projectileVelocity = targetDistance / (Mathf.Sin(2 * firingAngle * Mathf.Deg2Rad) / gravity);

        float vX = Mathf.Sqrt(projectileVelocity) * Mathf.Cos(firingAngle * Mathf.Deg2Rad);
        float vY = Mathf.Sqrt(projectileVelocity) * Mathf.Sin(firingAngle * Mathf.Deg2Rad);

        arrow.transform.rotation = Quaternion.LookRotation(targetPosition - arrow.transform.position);

        float elapsedTime = 0;

        while (Vector3.Distance(arrow.transform.position, targetPosition) > 1 && Vector3.Distance(arrow.transform.position, startPosition) < targetDistance - 1)
        {
            arrow.transform.Translate(0, (vY - (gravity * elapsedTime)) * Time.deltaTime, vX * Time.deltaTime);

            elapsedTime += Time.deltaTime;

            yield return null;
        }
        Destroy(arrow.gameObject);
        StartCoroutine(callback(miss, destroyArrow, targetPosition, dropItem, hitCharacter));
    }

    /// <summary>
    /// Flies a magic effect on a nearly flat 1-degree arc with gravity 1 and runs for the computed
    /// flight time, not until it is near the target. It then spawns the explosion where the
    /// projectile stopped, starts the callback and removes the explosion after 1.5 s.
    /// </summary>
    public IEnumerator ShootMagicProjectile(Vector3 startPosition, Vector3 targetPosition, GameObject projectileEffect, GameObject explosionEffect, MagicShotArrivedCallback callback, GameCharacter targetCharacter, Item wand)
    {

        GameObject arrow = Instantiate(projectileEffect, startPosition, Quaternion.identity) as GameObject;
        arrow.transform.localScale = Vector3.one * 7;

        float targetDistance = Vector3.Distance(arrow.transform.position, targetPosition);

        float gravity = 1;
        float firingAngle = 1;

        // With θ = 1 and g = 1, for d = 10 sin 2° ≈ 0.0349, so the squared speed is about 286.5,
        // vX ≈ 16.9, vY ≈ 0.30 and the flight lasts about 0.59 s.
        float projectileVelocity = targetDistance / (Mathf.Sin(2 * firingAngle * Mathf.Deg2Rad) / gravity);

        float vX = Mathf.Sqrt(projectileVelocity) * Mathf.Cos(firingAngle * Mathf.Deg2Rad);
        float vY = Mathf.Sqrt(projectileVelocity) * Mathf.Sin(firingAngle * Mathf.Deg2Rad);

        float flightDuration = targetDistance / vX;

        arrow.transform.rotation = Quaternion.LookRotation(targetPosition - arrow.transform.position);

        float elapsedTime = 0;

        while (elapsedTime < flightDuration)
        {

            arrow.transform.Translate(0, (vY - (gravity * elapsedTime)) * Time.deltaTime, vX * Time.deltaTime);

            elapsedTime += Time.deltaTime;

            yield return null;
        }
        Destroy(arrow.gameObject);

        // Reads the destroyed projectile's position, which stays readable until the end of the
        // frame.
        GameObject explosion = Instantiate(explosionEffect, arrow.transform.position, Quaternion.identity) as GameObject;
        StartCoroutine(callback(targetCharacter, wand, gravity));
        yield return new WaitForSeconds(1.5f);
        Destroy(explosion.gameObject);
    }

    /// <summary>
    /// Same flight as ShootMagicProjectile, but always with the lightning ball and lightning
    /// explosion, gravity 2 and a 1.3 s explosion.
    /// </summary>
    public IEnumerator shootChainingProjectile(Vector3 startPosition, Vector3 targetPosition, MagicShotArrivedCallback callback, GameCharacter targetCharacter, Item wand)
    {

        GameObject arrow = Instantiate(particleEffects.lightningBall, startPosition, Quaternion.identity) as GameObject;
        arrow.transform.localScale = Vector3.one * 7;

        float targetDistance = Vector3.Distance(arrow.transform.position, targetPosition);

        float gravity = 2;
        float firingAngle = 1;

        // With g = 2 the squared speed doubles, so for d = 10 vX ≈ 23.9 and the flight takes about
        // 0.42 s.
        float projectileVelocity = targetDistance / (Mathf.Sin(2 * firingAngle * Mathf.Deg2Rad) / gravity);

        float vX = Mathf.Sqrt(projectileVelocity) * Mathf.Cos(firingAngle * Mathf.Deg2Rad);
        float vY = Mathf.Sqrt(projectileVelocity) * Mathf.Sin(firingAngle * Mathf.Deg2Rad);

        float flightDuration = targetDistance / vX;

        arrow.transform.rotation = Quaternion.LookRotation(targetPosition - arrow.transform.position);

        float elapsedTime = 0;

        while (elapsedTime < flightDuration)
        {

            arrow.transform.Translate(0, (vY - (gravity * elapsedTime)) * Time.deltaTime, vX * Time.deltaTime);

            elapsedTime += Time.deltaTime;

            yield return null;
        }
        Destroy(arrow.gameObject);

        GameObject explosion = Instantiate(particleEffects.lightningExplosion, arrow.transform.position, Quaternion.identity) as GameObject;
        StartCoroutine(callback(targetCharacter, wand, gravity));
        yield return new WaitForSeconds(1.3f);
        Destroy(explosion.gameObject);
    }

    /// <summary>
    /// Places an ice block at the character's x and z, one unit above the walkable height,
    /// stretched to 1.3 × 2 × 1.3. It plays "appear" on the first Animation found in the block or
    /// its children, if there is one, and the block is returned so the caller can remove it.
    /// </summary>
    public GameObject spawnFreezeBlock(GameCharacter targetCharacter)
    {
        GameObject freezeblock = Instantiate(particleEffects.iceBlock, new Vector3(targetCharacter.transform.position.x,
            sessionManager.stageManager.currentRoomSet.walkableHeight + 1, targetCharacter.transform.position.z), Quaternion.identity) as GameObject;
        freezeblock.transform.localScale = new Vector3(1.3f, 2f, 1.3f);
        Animation[] anims = freezeblock.GetComponentsInChildren<Animation>();
        if (anims.Length > 0)
        {
            anims[0].Play("appear");
        }
        return freezeblock;
    }

    /// <summary>
    /// Each Show method instantiates its ParticleEffects prefab at the point with no rotation and
    /// returns it; nothing here removes it, so the caller keeps it for ReturnEffect.
    /// </summary>
    public GameObject ShowTeleportEffect(Vector3 targetPosition)
    {
        return Instantiate(particleEffects.teleportEffect, targetPosition, Quaternion.identity) as GameObject;
    }

    public GameObject ShowBloodEffect(Vector3 position)
    {
        return Instantiate(particleEffects.bloodEffect, position, Quaternion.identity) as GameObject;
    }

    public GameObject ShowAbsorbedEffect(Vector3 position)
    {
        return Instantiate(particleEffects.absorbedEffect, position, Quaternion.identity) as GameObject;
    }

    public GameObject ShowDeathEffect(Vector3 position)
    {
        return Instantiate(particleEffects.deathEffect, position, Quaternion.identity) as GameObject;
    }

    /// <summary>
    /// Uses poisonedEffect, not the poisonEffect that ParticleEffects.GetPoisonEffect returns.
    /// </summary>
    public GameObject ShowPoisonEffect(Vector3 position)
    {
        return Instantiate(particleEffects.poisonedEffect, position, Quaternion.identity) as GameObject;
    }

    public GameObject ShowFireEffect(Vector3 position)
    {
        return Instantiate(particleEffects.fireExplosion, position, Quaternion.identity) as GameObject;
    }

    public GameObject ShowSpecialLootEffect(Vector3 position)
    {
        return Instantiate(particleEffects.specialLootEffect, position, Quaternion.identity) as GameObject;
    }

    /// <summary>
    /// Destroys the effect outright; nothing is kept for reuse.
    /// </summary>
    public void ReturnEffect(GameObject effect)
    {
        Destroy(effect);
    }

}
