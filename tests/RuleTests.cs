/*
 * Checks gameplay rules through the shared GameplayTests helpers. Each test builds objects with
 * Arena, advances the engine with Engine.Frame, Run or Shoot, and then asserts on manager state,
 * enemy forces, animator flags or tagged objects. xUnit creates a new instance for each test, so
 * the constructor's Engine.Clear runs before every one.
 */
using UnityEngine;
using Xunit;
using static GameplayTests;

/// <summary>The rules and branches that the gameplay rests on.</summary>
public class RuleTests
{
    public RuleTests() => Engine.Clear();

    [Fact]
    public void SacrificeThresholdProgressAndTwinScore()
    {
        var manager = Arena.Manager(Arena.Totem(new Vector3()));
        Engine.Frame(Step);
        // With no sacrifices stored, using one fails.
        Assert.False(manager.UseSacrifice());
        // Fifteen sacrifices leave it one short of ready, and the sixteenth makes it ready.
        for (int i = 0; i < 15; ++i) manager.AddSacrifice(1);
        Assert.False(manager.IsSacrificeReady());
        manager.AddSacrifice(1);
        Assert.True(manager.IsSacrificeReady());
        // A seventeenth sacrifice still raises the score to 1700, but the count stays at 16.
        manager.AddSacrifice(1);
        Assert.Equal(1700, manager.Score);
        Assert.Equal(16, manager.GetSacrifices());

        Assert.True(manager.UseSacrifice());
        manager.ActivateBuff(SacrificeTotem.TotemType.Twin_Score, true);
        // Under Twin_Score, one more sacrifice adds 200 score (1700 to 1900) and the count reads
        // 2. The expected percent is 2 divided by 17.25, checked to five places.
        manager.AddSacrifice(1);
        Assert.Equal(1900, manager.Score);
        Assert.Equal(2, manager.GetSacrifices());
        Assert.Equal(2f / 17.25f, manager.GetSacrificePercent(), 5);
    }

    [Fact]
    public void PlutoLowersDamageNeptuneStopsAtAHundredAndUnknownBuffsAreOff()
    {
        var manager = Arena.Manager();
        Engine.Frame(Step);
        manager.ActivateBuff(SacrificeTotem.TotemType.Pluto_Damage, true);
        // Under Pluto, one hit leaves 93 of 100 health.
        manager.TakeDamage();
        Assert.Equal(93, manager.Health);
        // Neptune brings health back to 100 and no higher.
        manager.ActivateBuff(SacrificeTotem.TotemType.Neptune_Heal, true);
        manager.ActivateBuff(SacrificeTotem.TotemType.Twin_Score, true);
        Assert.Equal(100, manager.Health);
        // An enum value outside the declared types reports as not active.
        Assert.False(manager.IsBuffActivated((SacrificeTotem.TotemType)5));
    }

    [Fact]
    public void ThirdWaveHoldsTheNextUntilNoEnemyIsLeft()
    {
        var manager = Arena.Manager();
        manager.m_WaveCooldown = 1f;
        Arena.Spawner(new Vector3(), Arena.Prefab(new GameObject { tag = "Enemy" }));
        // With a one-second cooldown, 2.5 seconds yield 6 enemies, and three more seconds add none
        // while they live.
        Run(2.5f);
        Assert.Equal(6, GameObject.FindGameObjectsWithTag("Enemy").Length);
        Run(3f);
        Assert.Equal(6, GameObject.FindGameObjectsWithTag("Enemy").Length);
        // Once every enemy is destroyed, the next wave of 4 appears within 0.1 seconds.
        foreach (var objEnemy in GameObject.FindGameObjectsWithTag("Enemy")) Object.Destroy(objEnemy);
        Run(0.1f);
        Assert.Equal(4, GameObject.FindGameObjectsWithTag("Enemy").Length);
    }

    [Fact]
    public void RangedEnemyIsKnockedBackOncePerEntryAndKilledByKnockbackUnderMars()
    {
        var manager = Arena.Manager();
        var enemy = Arena.Enemy<RangedEnemyBehaviour>(new Vector3(0f, 0f, -2f));
        var knockback = Arena.Box("KnockbackTrigger", new Vector3(0f, 0f, -2f), new Vector3(1f, 1f, 1f));
        var anim = enemy.GetComponent<Animator>();
        Shoot();
        // The first shot inside the trigger pushes the enemy by -200000 on z. A second shot while
        // it is still inside adds nothing and doesn't kill it.
        Assert.Equal(-200000f, enemy.GetComponent<Rigidbody>().GetAccumulatedForce().z);
        Shoot();
        Assert.Equal(-200000f, enemy.GetComponent<Rigidbody>().GetAccumulatedForce().z);
        Assert.False(anim.GetBool("Dead"));

        // Moving the trigger away for one frame ends the entry, so the next shot knocks the enemy
        // back again.
        knockback.transform.position = new Vector3(0f, 0f, 20f);
        Engine.Frame(Step);
        knockback.transform.position = new Vector3(0f, 0f, -2f);
        manager.ActivateBuff(SacrificeTotem.TotemType.Mars_Damage, true);
        Shoot();
        // The force totals -400000, and under Mars this knockback kills, yet no sacrifice is
        // gained.
        Assert.Equal(-400000f, enemy.GetComponent<Rigidbody>().GetAccumulatedForce().z);
        Assert.True(anim.GetBool("Dead"));
        Assert.Equal(0, manager.GetSacrifices());
    }

    [Fact]
    public void NewRangedEnemyDiesFromThreeKnockbackShotsOrOneUnderMars()
    {
        var manager = Arena.Manager();
        Arena.Box("KnockbackTrigger", new Vector3(0f, 0f, -1.4f), new Vector3(1f, 1f, 1f));
        var first = Arena.Enemy<NewRangedBehaviour>(new Vector3(0f, 0f, -1.4f)).GetComponent<Animator>();
        Shoot();
        // Two knockback shots leave it alive, and the third kills.
        Shoot();
        Assert.False(first.GetBool("Dead"));
        Shoot();
        Assert.True(first.GetBool("Dead"));

        // Under Mars, a fresh enemy dies from a single shot.
        manager.ActivateBuff(SacrificeTotem.TotemType.Mars_Damage, true);
        var second = Arena.Enemy<NewRangedBehaviour>(new Vector3(0f, 0f, -1.4f)).GetComponent<Animator>();
        Shoot();
        Assert.True(second.GetBool("Dead"));
    }

    [Fact]
    public void OutOfBoundsDestroysAnArrowWithoutDamage()
    {
        var manager = Arena.Manager();
        Arena.Box("OutOfBounds", new Vector3(0f, 0f, -3f), new Vector3(4f, 4f, 1f));
        Arena.Box("Arrow", new Vector3(0f, 1f, -5f), new Vector3(0.5f, 0.5f, 0.5f)).AddComponent<ProjectileBehaviour>();
        // The arrow reaches the out-of-bounds box within a second and is destroyed there, leaving
        // health at 100.
        Run(1f);
        Assert.Equal(100, manager.Health);
        Assert.Null(GameObject.FindGameObjectWithTag("Arrow"));
    }
}
