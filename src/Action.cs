/*
 * Base for one step a game character can perform: each subclass implements Execute, and the
 * constructor copies the executor's scene references, components and session services into
 * protected fields so Execute can use them directly.
 */
using UnityEngine;

public abstract class Action
{
    protected GameCharacter mExecutor;
    protected SessionManager sessionManager;
    protected Item[] inventory;
    protected GameCharacter targetCharacter;
    protected Transform transform;
    protected GameObject shotCheckPosition;
    protected GameObject shotLaunchPosition;
    protected PoolingSystem pool;
    protected Animator animator;
    protected AudioSource audioSource;
    protected StageManager stageManager;
    protected DungeonTerrain dungeonTerrain;
    protected Statistics statistics;

    /// <summary>
    /// The references are read once here; if the executor's target or components are reassigned
    /// after the action is built, this action keeps the old ones.
    /// </summary>
    public Action(GameCharacter executor)
    {
        mExecutor = executor;
        sessionManager = mExecutor.sessionManager;
        statistics = sessionManager.statistics;
        inventory = mExecutor.inventory;
        targetCharacter = mExecutor.targetCharacter;
        transform = mExecutor.transform;
        shotCheckPosition = mExecutor.shotCheckPosition;
        shotLaunchPosition = mExecutor.shotLaunchPosition;
        pool = mExecutor.pool;
        animator = mExecutor.animator;
        audioSource = mExecutor.audioSource;
        stageManager = mExecutor.stageManager;
        dungeonTerrain = mExecutor.dungeonTerrain;
    }

    /// <summary>
    /// Static and writable, so a single value is shared by every action instead of one per
    /// subclass.
    /// </summary>
    public static int mCost = 100;

    public const int MELEE_ATTACK = 111;
    public const int MAGIC_ATTACK = 222;
    public const int RANGED_ATTACK = 333;

    public abstract void Execute();
}
