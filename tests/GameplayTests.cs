using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

// The stand-in engine's scene is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test for each thing the scripts do, driven frame by frame as the example runs them.</summary>
public class GameplayTests
{
    /// <summary>
    /// One frame's length: 50 frames a second, as the example runs.
    /// </summary>
    public const float Step = 0.02f;

    /// <summary>
    /// xUnit makes a new instance for each test, so this clears the static scene, destroy queue,
    /// overlaps and input left by the previous test.
    /// </summary>
    public GameplayTests() => Engine.Clear();

    public static void Run(float seconds)
    {
        // Rounds to whole frames: Run(0.1f) is 5 frames and Run(29.8f) is 1490.
        for (int i = 0; i < Math.Round(seconds / Step); ++i) Engine.Frame(Step);
    }

    /// <summary>Holds Fire1 until GameManager shoots, then lets it go and runs one frame more.</summary>
    public static void Shoot()
    {
        Input.SetButton("Fire1", true);
        // Fire1 counts as down only on the first frame, because the stub's Input clears it at each
        // frame's end. The loop then runs until Shot is true, which after a fresh start takes
        // about 51 frames.
        do Engine.Frame(Step); while (!GameManager.Singleton.Shot);
        Input.SetButton("Fire1", false);
        // This frame passes the release on as GetButtonUp, so Fire1 is up before the caller's next
        // step.
        Engine.Frame(Step);
    }

    /// <summary>
    /// Allows 0.05 either way: Near(-3f, z) accepts z from -3.05 to -2.95.
    /// </summary>
    public static void Near(float expected, float actual) => Assert.InRange(actual, expected - 0.05f, expected + 0.05f);

    [Fact]
    public void HeldFire1ShootsOnOneFrameEachSecond()
    {
        var manager = Arena.Manager();
        Input.SetButton("Fire1", true);
        var shots = new List<int>();
        // 160 frames is 3.2 s: room for three shots about a second apart, but not a fourth.
        for (int frame = 1; frame <= 160; ++frame)
        {
            Engine.Frame(Step);
            // The manager's Shot flag and the shotgun Animator's Shoot bool must agree on every
            // frame, whether or not a shot happens.
            Assert.Equal(manager.Shot, ShotgunSound.Singleton.GetComponent<Animator>().GetBool("Shoot"));
            if (manager.Shot) shots.Add(frame);
        }
        Assert.Equal(3, shots.Count);
        // At 0.02 s a frame, 51 or 52 frames is just over a second between shots.
        Assert.InRange(shots[0], 51, 52);
        Assert.InRange(shots[1] - shots[0], 51, 52);
        Assert.InRange(shots[2] - shots[1], 51, 52);
        Assert.True(ShotgunSound.Singleton.GetComponent<AudioSource>().isPlaying);

        // Once Fire1 is released, no Shot may happen in the next 150 frames (3 s).
        Input.SetButton("Fire1", false);
        for (int frame = 0; frame < 150; ++frame)
        {
            Engine.Frame(Step);
            Assert.False(manager.Shot);
        }
    }

    [Fact]
    public void WavesStartOnTheFirstFrameAndEveryCooldown()
    {
        Arena.Manager();
        // An inactive prefab isn't found by tag, so only the spawned copies, which Instantiate
        // makes active, are counted.
        var objEnemy = Arena.Prefab(new GameObject { tag = "Enemy" });
        Arena.Spawner(new Vector3(), objEnemy);
        Arena.Spawner(new Vector3(5f, 0f, 0f), objEnemy);
        Engine.Frame(Step);
        // Wave 1 spawns one enemy per spawner on the first frame, giving 2.
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Enemy").Length);
        Run(29.8f);
        // After 1491 frames (29.82 s) no new wave has started.
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Enemy").Length);
        Run(0.4f);
        // Within the next 20 frames wave 2 spawns two per spawner: 2 + 2 × 2 = 6. So the cooldown
        // ends between 29.82 s and 30.22 s.
        Assert.Equal(6, GameObject.FindGameObjectsWithTag("Enemy").Length);
    }

    [Fact]
    public void SixteenSacrificesOpenThePillarsUntilOneIsUsed()
    {
        var totem = Arena.Totem(new Vector3());
        var manager = Arena.Manager(totem);
        // One frame runs Start on the manager and the totem before any sacrifices are added.
        Engine.Frame(Step);
        for (int i = 0; i < 16; ++i) manager.AddSacrifice(1);
        // Sixteen sacrifices of 1 give 1600, so each one adds 100 to the score.
        Assert.Equal(1600, manager.Score);
        Assert.True(manager.IsSacrificeReady());
        Run(2f);
        // After 100 frames the pillar's upper part has risen above its parent.
        Assert.True(totem.Pilar.ObjUp.transform.localPosition.y > 0f);

        Assert.True(manager.UseSacrifice());
        Assert.False(manager.IsSacrificeReady());
        // Using the sacrifice sets the count to 0, not merely one less.
        Assert.Equal(0, manager.GetSacrifices());
        Run(3f);
        // Three seconds after closing, the upper part has sunk below its parent.
        Assert.True(totem.Pilar.ObjUp.transform.localPosition.y < 0f);
    }

    [Fact]
    public void BuffsReportWhatWasSetAndNeptuneHeals()
    {
        var manager = Arena.Manager();
        Engine.Frame(Step);
        manager.ActivateBuff(SacrificeTotem.TotemType.Mars_Damage, true);
        Assert.True(manager.IsBuffActivated(SacrificeTotem.TotemType.Mars_Damage));
        Assert.False(manager.IsBuffActivated(SacrificeTotem.TotemType.Pluto_Damage));
        manager.ActivateBuff(SacrificeTotem.TotemType.Mars_Damage, false);
        // Each buff type reports exactly what was last set for it.
        Assert.False(manager.IsBuffActivated(SacrificeTotem.TotemType.Mars_Damage));

        manager.TakeDamage();
        manager.TakeDamage();
        manager.ActivateBuff(SacrificeTotem.TotemType.Neptune_Heal, true);
        // Each hit takes 18 from 100, so two hits leave 64, and 94 means the Neptune buff adds 30.
        Assert.Equal(94, manager.Health);
    }

    [Fact]
    public void SixHitsKillThePlayerAndShowTheGameOver()
    {
        var manager = Arena.Manager();
        Engine.Frame(Step);
        manager.TakeDamage();
        // One hit of 18 from 100 gives 0.82.
        Assert.Equal(0.82f, manager.GetHealthPercent());
        for (int i = 0; i < 4; ++i) manager.TakeDamage();
        // Five hits leave 10: the player is still alive and the game over stays hidden.
        Assert.True(manager.PlayerAlive);
        Assert.False(manager.ui.ObjGameOver.activeSelf);

        // The sixth hit takes health below zero: the player dies, its Fpc is disabled and the
        // game-over object is shown.
        manager.TakeDamage();
        Assert.False(manager.PlayerAlive);
        Assert.False(manager.GetPlayer().GetComponent<Fpc>().enabled);
        Assert.True(manager.ui.ObjGameOver.activeSelf);
    }

    [Fact]
    public void CrowdFiguresShareOneMaterialAndRerollEveryOneAndAHalfSeconds()
    {
        var objCrowd = new GameObject();
        var anim = objCrowd.AddComponent<Animator>();
        var textures = new[] { new Material(), new Material() };
        Engine.SetField(objCrowd.AddComponent<Crowdguys>(), "m_Textures", textures);
        var head = Arena.Child(objCrowd).AddComponent<MeshRenderer>();
        // The hand is a grandchild; it is reached because GetComponentsInChildren recurses through
        // every level.
        var hand = Arena.Child(head.gameObject).AddComponent<MeshRenderer>();
        Engine.Frame(Step);
        Assert.Contains(head.material, textures);
        Assert.Same(head.material, hand.material);
        Assert.InRange(anim.GetInteger("rand"), 0, 4);

        // -1 lies outside the 0 to 4 range, so it shows whether a reroll has happened.
        anim.SetInteger("rand", -1);
        Run(1.4f);
        // The value is still -1 after 70 frames (1.4 s).
        Assert.Equal(-1, anim.GetInteger("rand"));
        Run(0.2f);
        // It is rerolled within 10 more frames, so the interval ends between 1.4 s and 1.6 s.
        Assert.InRange(anim.GetInteger("rand"), 0, 4);
    }

    [Fact]
    public void BannerSlidesInStaysAndSlidesOut()
    {
        var objBanner = new GameObject();
        objBanner.transform.localPosition = new Vector3(-490f, 0f, 0f);
        var banner = objBanner.AddComponent<EffectHolder>();
        banner.objHolder = new GameObject();
        var image = banner.objHolder.AddComponent<RawImage>();
        banner.Images = new[] { new Texture(), new Texture(), new Texture(), new Texture() };
        // Pluto_Damage is the third TotemType, so Images[2] is shown.
        banner.SetEffect(SacrificeTotem.TotemType.Pluto_Damage, 1, 1f);
        banner.MoveUp();
        Assert.Same(banner.Images[2], image.texture);

        Run(0.1f);
        // In 5 frames the banner moves about 30 units right from -490.
        Near(-460f, objBanner.transform.localPosition.x);
        Run(1.1f);
        // After 1.2 s in all it rests exactly at x -415, with y 72.5 from MoveUp.
        Assert.Equal(-415f, objBanner.transform.localPosition.x);
        Assert.Equal(72.5f, objBanner.transform.localPosition.y);
        Assert.False(banner.IsDead());
        Run(0.5f);
        // It is dead after 0.5 s more, by which time it has slid left past its start.
        Assert.True(banner.IsDead());
        Assert.True(objBanner.transform.localPosition.x < -490f);
    }

    [Fact]
    public void HoverBobsAsSinKeepingOtherMoves()
    {
        var objHover = new GameObject();
        objHover.transform.position = new Vector3(0f, 5f, 0f);
        objHover.AddComponent<HoverScript>();
        Run(1f);
        // The bob is the sine of elapsed time: after 1 s, y = 5 + sin 1 ≈ 5.84.
        Near(5f + Mathf.Sin(1f), objHover.transform.position.y);
        objHover.transform.position += new Vector3(2f, 1f, 0f);
        Run(1f);
        // The +1 move in y is kept under the bob: 6 + sin 2 ≈ 6.91, and x stays at 2.
        Near(6f + Mathf.Sin(2f), objHover.transform.position.y);
        Assert.Equal(2f, objHover.transform.position.x);
    }

    [Fact]
    public void PillarEasesToItsClosedAndOpenHeights()
    {
        var pilar = Arena.Totem(new Vector3()).Pilar;
        // The pillar starts closed, and its parts ease to -3.7 and -3.5 within 6 s.
        Run(6f);
        Near(-3.7f, pilar.ObjUp.transform.localPosition.y);
        Near(-3.5f, pilar.ObjDw.transform.localPosition.y);
        pilar.Open();
        Run(6f);
        // The open heights are 4.2 for the upper part and -7.8 for the lower; Close brings both
        // back to the closed heights.
        Near(4.2f, pilar.ObjUp.transform.localPosition.y);
        Near(-7.8f, pilar.ObjDw.transform.localPosition.y);
        pilar.Close();
        Run(6f);
        Near(-3.7f, pilar.ObjUp.transform.localPosition.y);
        Near(-3.5f, pilar.ObjDw.transform.localPosition.y);
    }

    [Fact]
    public void ArrowFliesForwardAndHitsThePlayerOnce()
    {
        var manager = Arena.Manager();
        var objArrow = Arena.Box("Arrow", new Vector3(0f, 1f, -5f), new Vector3(0.5f, 0.5f, 0.5f));
        objArrow.AddComponent<ProjectileBehaviour>();
        Run(0.2f);
        // Starting at z -5, the arrow reaches about -3 in 0.2 s. That is 10 units a second along
        // +Z, its forward under the identity rotation.
        Near(-3f, objArrow.transform.position.z);
        Run(1f);
        // It meets the player's box at the origin, deals one hit (100 - 18 = 82) and is destroyed.
        Assert.Equal(82, manager.Health);
        Assert.Null(GameObject.FindGameObjectWithTag("Arrow"));
    }

    [Fact]
    public void RangedEnemyWalksInAttacksAndIsShotDead()
    {
        var manager = Arena.Manager();
        var enemy = Arena.Enemy<RangedEnemyBehaviour>(new Vector3(0f, 0f, -10f));
        // The enemy starts facing +X, so its turn toward the player along +Z can be checked.
        enemy.transform.eulerAngles = new Vector3(0f, 90f, 0f);
        Arena.Box("DeadTrigger", new Vector3(0f, 0f, -3f), new Vector3(2f, 2f, 2f));
        Arena.Box("SacrificalArea", new Vector3(0f, 0f, -3f), new Vector3(6f, 2f, 6f));
        var anim = enemy.GetComponent<Animator>();
        Run(1f);
        Assert.True(enemy.transform.forward.z > 0.9f);
        Assert.True(enemy.transform.position.z > -9.5f);
        Assert.True(anim.GetBool("Walk"));

        Run(3f);
        var position = enemy.transform.position;
        Engine.Frame(Step);
        // The position is unchanged across one frame, so the enemy has stopped to attack.
        Assert.Equal(position, enemy.transform.position);
        Assert.True(anim.GetBool("Attack"));
        Assert.Equal(82, manager.Health);
        Run(2.5f);
        // A second hit lands 2.5 s later: 82 - 18 = 64.
        Assert.Equal(64, manager.Health);

        Shoot();
        // The enemy is gone, a copy of its Blood prefab is in the scene, and the kill counts as
        // one sacrifice.
        Assert.Null(GameObject.FindGameObjectWithTag("Enemy"));
        Assert.NotNull(GameObject.FindGameObjectWithTag("Blood"));
        Assert.Equal(1, manager.GetSacrifices());
    }

    [Fact]
    public void NewRangedEnemySlowsToAttackAndSinksAfterDying()
    {
        var manager = Arena.Manager();
        var enemy = Arena.Enemy<NewRangedBehaviour>(new Vector3(0f, 0f, -10f));
        Arena.Box("DeadTrigger", new Vector3(0f, 0f, -1.5f), new Vector3(1f, 1f, 1f));
        Arena.Box("SacrificalArea", new Vector3(0f, 0f, -1.5f), new Vector3(1f, 1f, 1f));
        Run(2f);
        // It moves from z -10 to about -4 in 2 s, 3 units a second while walking.
        Near(-4f, enemy.transform.position.z);
        Run(0.6f);
        float attacking = enemy.transform.position.z;
        Run(0.3f);
        Assert.True(enemy.GetComponent<Animator>().GetBool("Attack"));
        // While attacking it covers about 0.3 in 0.3 s, 1 unit a second.
        Near(0.3f, enemy.transform.position.z - attacking);
        Run(2f);
        // It ends at -1.5, the DeadTrigger's position, having hit the player once.
        Near(-1.5f, enemy.transform.position.z);
        Assert.Equal(82, manager.Health);

        Shoot();
        Assert.Equal(1, manager.GetSacrifices());
        // Dying removes its collider and Rigidbody but keeps the object.
        Assert.Null(enemy.GetComponent<BoxCollider>());
        Assert.Null(enemy.GetComponent<Rigidbody>());
        Run(3.4f);
        // The enemy stays level for 3.4 s after the shot and sinks during the next 0.5 s. It is
        // gone within 3 s more.
        Assert.Equal(0f, enemy.transform.position.y);
        Run(0.5f);
        Assert.True(enemy.transform.position.y < 0f);
        Assert.NotNull(GameObject.FindGameObjectWithTag("Enemy"));
        Run(3f);
        Assert.Null(GameObject.FindGameObjectWithTag("Enemy"));
    }
}
