/*
 * Spawns enemy characters at pathfinding nodes. GetEnemyBase creates every enemy: it instantiates
 * a prefab at a node, copies the shared services from sessionManager into it, and sets its level,
 * health and experience value from the current stage. The private race-and-role helpers build on
 * that base by setting scale, skinColor, hair and, for the mage role, a wand. The four public role
 * methods choose the race from the level, add level-scaled skill points, call RefreshAttributes
 * and only then refill health.
 */
using UnityEngine;

public class EnemyFactory : MonoBehaviour {
    /// <summary>
    /// Provides the stage manager, pool, terrain and pathfinding objects that GetEnemyBase hands to
    /// every spawned enemy, so it must be assigned before any Get method runs.
    /// </summary>
    public SessionManager sessionManager;

    /// <summary>
    /// Prefabs cloned by GetEnemyBase; each public race getter and boss getter reads exactly one of
    /// these.
    /// </summary>
    public Enemy orcEnemyPrefab;
    public Enemy orcBossPrefab;
    public Enemy skeletonEnemyPrefab;
    public Enemy skeletonBossPrefab;
    public Enemy beastEnemyPrefab;
    public Enemy vampireEnemyPrefab;
    public Enemy mageEnemyPrefab;

    /// <summary>
    /// Levels 1 to 4 pick orc, skeleton, beast or vampire, and any other level, including 0 or
    /// negatives, falls to the mage race; the same level then scales the skill bonus below.
    /// </summary>
    public Enemy GetRougeEnemy(Node targetNode, int level)
    {
        Enemy enemy = null;
        switch (level)
        {
            case 1:
                enemy = GetOrcRouge(targetNode);
                break;
            case 2:
                enemy = GetSkeletonRouge(targetNode);
                break;
            case 3:
                enemy = GetBeastRouge(targetNode);
                break;
            case 4:
                enemy = GetVampireRouge(targetNode);
                break;
            default:
                enemy = GetMageRouge(targetNode);
                break;
        }

        // Each of the four skills gains level * 2, so level 3 (a beast) gets +6 on each, while
        // level 0 adds nothing and a negative level subtracts.
        enemy.healthIncreaseSkill += level * 2;
        enemy.armorEfficiencySkill += level * 2;
        enemy.rangedDamageSkill += level * 2;
        enemy.rangedHitCHanceSkill += level * 2;
        // Skills are raised first so the refresh can derive attributes from them, and health is
        // set afterwards so the enemy starts at the maxHealth as it stands after the refresh, not
        // at the value GetEnemyBase gave it.
        enemy.RefreshAttributes();
        enemy.health = enemy.maxHealth;
        return enemy;
    }

    /// <summary>
    /// This two-argument overload is the role builder; the one-argument GetMageEnemy further down
    /// only clones the mage prefab and is what the mage-race helpers call.
    /// </summary>
    public Enemy GetMageEnemy(Node targetNode, int level)
    {
        Enemy enemy = null;
        switch (level)
        {
            case 1:
                enemy = GetOrcMage(targetNode);
                break;
            case 2:
                enemy = GetSkeletonMage(targetNode);
                break;
            case 3:
                enemy = GetBeastMage(targetNode);
                break;
            case 4:
                enemy = GetVampireMage(targetNode);
                break;
            default:
                enemy = GetMageMage(targetNode);
                break;
        }

        // Five skills each gain level * 2; level 2 (a skeleton) gets +4 health increase, armor
        // efficiency, magic damage, melee hit chance and melee damage.
        enemy.healthIncreaseSkill += level * 2;
        enemy.armorEfficiencySkill += level * 2;
        enemy.magicDamageSkill += level * 2;
        enemy.meleeHitChanceSkill += level * 2;
        enemy.meleeDamageSkill += level * 2;
        enemy.RefreshAttributes();
        enemy.health = enemy.maxHealth;
        return enemy;
    }

    public Enemy GetBerserkEnemy(Node targetNode, int level)
    {
        Enemy enemy = null;
        switch (level)
        {
            case 1:
                enemy = GetOrcBerserk(targetNode);
                break;
            case 2:
                enemy = GetSkeletonBerserk(targetNode);
                break;
            case 3:
                enemy = GetBeastBerserk(targetNode);
                break;
            case 4:
                enemy = GetVampireBerserk(targetNode);
                break;
            default:
                enemy = GetMageBerserk(targetNode);
                break;
        }

        // Armor gains level * 2 while both melee skills gain (level + 1) * 2, so level 2 gives +4
        // armor and +6 to each melee skill.
        enemy.armorEfficiencySkill += level * 2;
        enemy.meleeHitChanceSkill += (level + 1) * 2;
        enemy.meleeDamageSkill += (level + 1) * 2;
        enemy.RefreshAttributes();
        enemy.health = enemy.maxHealth;
        return enemy;
    }

    public Enemy GetTankEnemy(Node targetNode, int level)
    {
        Enemy enemy = null;
        switch (level)
        {
            case 1:
                enemy = GetOrcTank(targetNode);
                break;
            case 2:
                enemy = GetSkeletonTank(targetNode);
                break;
            case 3:
                enemy = GetBeastTank(targetNode);
                break;
            case 4:
                enemy = GetVampireTank(targetNode);
                break;
            default:
                enemy = GetMageTank(targetNode);
                break;
        }

        // Health and armor take the larger (level + 1) * 2 step and melee damage the smaller level
        // * 2; level 1 gives +4, +4 and +2.
        enemy.healthIncreaseSkill += (level + 1) * 2;
        enemy.armorEfficiencySkill += (level + 1) * 2;
        enemy.meleeDamageSkill += level * 2;
        enemy.RefreshAttributes();
        enemy.health = enemy.maxHealth;
        return enemy;
    }

    /// <summary>
    /// Every role helper below starts from a race getter, then sets the 1.3 scale and its look; the
    /// race getters alone leave the prefab's own scale.
    /// </summary>
    private Enemy GetOrcRouge(Node targetNode)
    {
        var orc = GetOrcEnemy(targetNode);
        orc.skinColor = 5;
        orc.hasHair = true;
        orc.transform.localScale = Vector3.one * 1.3f;

        // This is the only role helper that gives an item other than a wand.
        orc.AddToInventory(ItemFactory.GetShuriken(1, 1));
        return orc;
    }

    private Enemy GetOrcMage(Node targetNode)
    {
        var orc = GetOrcEnemy(targetNode);
        orc.skinColor = 6;
        orc.transform.localScale = Vector3.one * 1.3f;
        orc.hasHair = false;

        // The wand goes into the inventory even when its model can't be shown, so the mage keeps
        // the item either way.
        var wand = ItemFactory.GetRandomEnemyWand();
        orc.AddToInventory(wand);

        var weaponObject = ResourceUtils.LoadModel(wand.attachObjectRightModel);
        // Only a non-null loaded model is attached to the right hand; with a null load the wand
        // stays in the inventory with nothing shown.
        if (!object.ReferenceEquals(weaponObject, null))
        {
            orc.equipmentController.equipRightHand(weaponObject, 5);
        }

        return orc;
    }

    private Enemy GetOrcBerserk(Node targetNode)
    {
        var orc = GetOrcEnemy(targetNode);
        orc.skinColor = 5;
        orc.hasHair = false;
        orc.transform.localScale = Vector3.one * 1.3f;
        return orc;
    }

    private Enemy GetOrcTank(Node targetNode)
    {
        var orc = GetOrcEnemy(targetNode);
        orc.skinColor = 6;
        orc.hasHair = true;
        orc.transform.localScale = Vector3.one * 1.3f;
        return orc;
    }

    /// <summary>
    /// Skeleton variants differ only in skinColor and hair, and the berserk and tank ones set the
    /// same values.
    /// </summary>
    private Enemy GetSkeletonRouge(Node targetNode)
    {
        var skeleton = GetSkeletonEnemy(targetNode);
        skeleton.transform.localScale = Vector3.one * 1.3f;
        skeleton.skinColor = 13;
        skeleton.hasHair = true;
        return skeleton;
    }

    private Enemy GetSkeletonMage(Node targetNode)
    {
        var skeleton = GetSkeletonEnemy(targetNode);
        skeleton.transform.localScale = Vector3.one * 1.3f;
        skeleton.skinColor = 12;
        skeleton.hasHair = true;

        var wand = ItemFactory.GetRandomEnemyWand();
        skeleton.AddToInventory(wand);
        var weaponObject = ResourceUtils.LoadModel(wand.attachObjectRightModel);
        if (!object.ReferenceEquals(weaponObject, null))
        {
            skeleton.equipmentController.equipRightHand(weaponObject, 5);
        }
        return skeleton;
    }

    private Enemy GetSkeletonBerserk(Node targetNode)
    {
        var skeleton = GetSkeletonEnemy(targetNode);
        skeleton.hasHair = false;
        skeleton.transform.localScale = Vector3.one * 1.3f;
        skeleton.skinColor = 13;
        return skeleton;
    }

    private Enemy GetSkeletonTank(Node targetNode)
    {
        var skeleton = GetSkeletonEnemy(targetNode);
        skeleton.hasHair = false;
        skeleton.transform.localScale = Vector3.one * 1.3f;
        skeleton.skinColor = 13;
        return skeleton;
    }

    /// <summary>
    /// Beast helpers leave hasHair as the prefab has it; they set only scale, skinColor and, for
    /// the mage, the wand.
    /// </summary>
    private Enemy GetBeastRouge(Node targetNode)
    {
        var beast = GetBeastEnemy(targetNode);
        beast.transform.localScale = Vector3.one * 1.3f;
        beast.skinColor = 7;
        return beast;
    }

    private Enemy GetBeastMage(Node targetNode)
    {
        var beast = GetBeastEnemy(targetNode);
        beast.transform.localScale = Vector3.one * 1.3f;
        beast.skinColor = 8;
        var wand = ItemFactory.GetRandomEnemyWand();
        beast.AddToInventory(wand);

        var weaponObject = ResourceUtils.LoadModel(wand.attachObjectRightModel);
        if (!object.ReferenceEquals(weaponObject, null))
        {
            beast.equipmentController.equipRightHand(weaponObject, 5);
        }
        return beast;
    }

    private Enemy GetBeastBerserk(Node targetNode)
    {
        var beast = GetBeastEnemy(targetNode);
        beast.transform.localScale = Vector3.one * 1.3f;
        beast.skinColor = 7;
        return beast;
    }

    private Enemy GetBeastTank(Node targetNode)
    {
        var beast = GetBeastEnemy(targetNode);
        beast.transform.localScale = Vector3.one * 1.3f;
        beast.skinColor = 8;
        return beast;
    }

    /// <summary>
    /// Vampire rogue and mage share one skinColor, and berserk and tank share another.
    /// </summary>
    private Enemy GetVampireRouge(Node targetNode)
    {
        var vampire = GetVampireEnemy(targetNode);
        vampire.transform.localScale = Vector3.one * 1.3f;
        vampire.skinColor = 15;
        return vampire;
    }

    private Enemy GetVampireMage(Node targetNode)
    {
        var vampire = GetVampireEnemy(targetNode);
        vampire.transform.localScale = Vector3.one * 1.3f;
        vampire.skinColor = 15;
        var wand = ItemFactory.GetRandomEnemyWand();
        vampire.AddToInventory(wand);

        var weaponObject = ResourceUtils.LoadModel(wand.attachObjectRightModel);
        if (!object.ReferenceEquals(weaponObject, null))
        {
            vampire.equipmentController.equipRightHand(weaponObject, 5);
        }
        return vampire;
    }

    private Enemy GetVampireBerserk(Node targetNode)
    {
        var vampire = GetVampireEnemy(targetNode);
        vampire.transform.localScale = Vector3.one * 1.3f;
        vampire.skinColor = 14;
        return vampire;
    }

    private Enemy GetVampireTank(Node targetNode)
    {
        var vampire = GetVampireEnemy(targetNode);
        vampire.transform.localScale = Vector3.one * 1.3f;
        vampire.skinColor = 14;
        return vampire;
    }

    private Enemy GetMageRouge(Node targetNode)
    {
        // Calls the one-argument GetMageEnemy, which resolves to the plain prefab clone and not to
        // the level-based role builder.
        var mage = GetMageEnemy(targetNode);
        mage.transform.localScale = Vector3.one * 1.3f;
        mage.skinColor = 9;
        return mage;
    }

    private Enemy GetMageMage(Node targetNode)
    {
        var mage = GetMageEnemy(targetNode);
        mage.transform.localScale = Vector3.one * 1.3f;
        mage.skinColor = 10;
        var wand = ItemFactory.GetRandomEnemyWand();
        mage.AddToInventory(wand);

        var weaponObject = ResourceUtils.LoadModel(wand.attachObjectRightModel);
        if (!object.ReferenceEquals(weaponObject, null))
        {
            mage.equipmentController.equipRightHand(weaponObject, 5);
        }

        return mage;
    }

    private Enemy GetMageBerserk(Node targetNode)
    {
        var mage = GetMageEnemy(targetNode);
        mage.transform.localScale = Vector3.one * 1.3f;
        mage.skinColor = 9;
        return mage;
    }

    private Enemy GetMageTank(Node targetNode)
    {
        var mage = GetMageEnemy(targetNode);
        mage.transform.localScale = Vector3.one * 1.3f;
        mage.skinColor = 11;
        return mage;
    }

    public Enemy GetOrcEnemy(Node targetNode)
    {
        return GetEnemyBase(orcEnemyPrefab, targetNode);
    }

    /// <summary>
    /// These fixed values overwrite the stage-based health GetEnemyBase set, and with no
    /// RefreshAttributes call they stay as written.
    /// </summary>
    public Enemy GetOrcEndBoss(Node targetNode)
    {
        var enemy = GetEnemyBase(orcBossPrefab, targetNode);
        enemy.health = 90;
        enemy.maxHealth = 90;
        // The skeleton end boss below uses the same numbers with its own prefab.
        enemy.openDoorDistance = 3;
        enemy.speed = 75;
        enemy.armor = 7;
        return enemy;
    }

    public Enemy GetSkeletonEndBoss(Node targetNode)
    {
        var enemy = GetEnemyBase(skeletonBossPrefab, targetNode);
        enemy.health = 90;
        enemy.maxHealth = 90;
        enemy.openDoorDistance = 3;
        enemy.speed = 75;
        enemy.armor = 7;
        return enemy;
    }

    /// <summary>
    /// Returns the orc tank look without GetTankEnemy's skill bonus or health refill, so it keeps
    /// the stage-based stats from GetEnemyBase.
    /// </summary>
    public Enemy GetOrcSmallBoss(Node targetNode)
    {
        return GetOrcTank(targetNode);
    }

    public Enemy GetSkeletonEnemy(Node targetNode)
    {
        return GetEnemyBase(skeletonEnemyPrefab, targetNode);
    }

    public Enemy GetBeastEnemy(Node targetNode)
    {
        return GetEnemyBase(beastEnemyPrefab, targetNode);
    }

    public Enemy GetVampireEnemy(Node targetNode)
    {
        return GetEnemyBase(vampireEnemyPrefab, targetNode);
    }

    public Enemy GetMageEnemy(Node targetNode)
    {
        return GetEnemyBase(mageEnemyPrefab, targetNode);
    }

    /// <summary>
    /// Shared by every getter: clones the prefab at the node's target position with no rotation and
    /// gives it the session's services, which makes sessionManager and its members a precondition.
    /// </summary>
    private Enemy GetEnemyBase(Enemy prefab, Node targetNode)
    {
        // The stage is read once here so the level and the experience value below come from the
        // same stage.
        int stage = StageManager.currentStage;

        var enemy = (Enemy)Instantiate(prefab, targetNode.GetTargetPosition(), Quaternion.identity);
        enemy.sessionManager = sessionManager;
        enemy.stageManager = sessionManager.stageManager;
        enemy.pool = sessionManager.pool;
        enemy.dungeonTerrain = sessionManager.dungeonTerrain;
        enemy.pathfinding = sessionManager.pathFinding;
        // The path AI starts from the spawn node and is told which character it moves, so
        // pathfinding begins where the enemy was placed.
        enemy.pathAI.organizer = sessionManager.pathFinding;
        enemy.pathAI.currentNode = targetNode;
        enemy.pathAI.selfCharacter = enemy;

        // The level comes from the stage, and maxHealth from that level, so a later stage can
        // raise both.
        enemy.level = Balancing.GetEnemyLevel(stage);

        enemy.maxHealth = Balancing.GetEnemyHealth(enemy.level);
        // Starts at full health; the role methods set health again after their refresh.
        enemy.health = enemy.maxHealth;

        // Experience is one more than the stage, so stage 0 gives 1 and stage 4 gives 5.
        enemy.expValue = stage + 1;

        return enemy;
    }
}
