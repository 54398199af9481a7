// The host's part: lays out the arena scene in code, as a scene file would, and runs the game on the
// stand-in engine (stubs/UnityEngine) at 50 frames a second, with Fire1 held down, until the player
// dies or three minutes have passed.
using System;
using System.Reflection;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

static class Program
{
    const int FramesPerSecond = 50;

    static void Main()
    {
        var manager = Arena.Manager(Arena.Totem(new Vector3(-6f, 0f, 10f)), Arena.Totem(new Vector3(6f, 0f, 10f)));
        manager.m_WaveCooldown = 10f;

        // The shotgun's reach in front of the player (+Z) and the arena's walls.
        Arena.Box("DeadTrigger", new Vector3(0f, 0f, 5f), new Vector3(2f, 2f, 2f));
        Arena.Box("KnockbackTrigger", new Vector3(0f, 0f, 3f), new Vector3(8f, 2f, 8f));
        Arena.Box("SacrificalArea", new Vector3(0f, 0f, 3f), new Vector3(20f, 2f, 20f));
        Arena.Box("OutOfBounds", new Vector3(0f, 0f, 40f), new Vector3(80f, 10f, 1f));
        Arena.Box("OutOfBounds", new Vector3(0f, 0f, -40f), new Vector3(80f, 10f, 1f));
        Arena.Box("OutOfBounds", new Vector3(40f, 0f, 0f), new Vector3(1f, 10f, 80f));
        Arena.Box("OutOfBounds", new Vector3(-40f, 0f, 0f), new Vector3(1f, 10f, 80f));

        // One enemy walks in from the front, through the DeadTrigger, the other from the side.
        Arena.Spawner(new Vector3(0f, 0f, 25f), Arena.Prefab(Arena.Enemy<RangedEnemyBehaviour>(new Vector3())));
        Arena.Spawner(new Vector3(25f, 0f, 0f), Arena.Prefab(Arena.Enemy<NewRangedBehaviour>(new Vector3())));

        var objCrowd = new GameObject();
        objCrowd.AddComponent<Animator>();
        Engine.SetField(objCrowd.AddComponent<Crowdguys>(), "m_Textures", new[] { new Material(), new Material() });
        Arena.Child(objCrowd).AddComponent<MeshRenderer>();
        Arena.Child(objCrowd).AddComponent<MeshRenderer>();
        new GameObject().AddComponent<HoverScript>();

        Input.SetButton("Fire1", true);
        var currentWave = typeof(GameManager).GetField("m_CurrentWave", BindingFlags.Instance | BindingFlags.NonPublic);
        for (int frame = 1; frame <= 180 * FramesPerSecond && manager.PlayerAlive; ++frame)
        {
            Engine.Frame(1f / FramesPerSecond);
            if (frame % FramesPerSecond == 0 || !manager.PlayerAlive)
            {
                Console.WriteLine($"t={frame / (float)FramesPerSecond:0.00}s wave={currentWave.GetValue(manager)} health={manager.Health} " +
                    $"score={manager.Score} sacrifices={manager.GetSacrifices()} enemies={GameObject.FindGameObjectsWithTag("Enemy").Length}");
            }
        }
        Console.WriteLine($"game over shown: {manager.ui.ObjGameOver.activeSelf}");
    }
}

/// <summary>The parts of the arena scene, as a scene file would hold them; the tests build on them too.</summary>
public static class Arena
{
    /// <summary>
    /// The GameManager, the shotgun (its Animator in state Idle, ShotgunSound and an AudioSource), the UI
    /// with its game-over object inactive, and the player at the origin.
    /// </summary>
    public static GameManager Manager(params SacrificeTotem[] totems)
    {
        var objManager = new GameObject();
        var manager = objManager.AddComponent<GameManager>();
        objManager.AddComponent<AudioSource>();
        Engine.SetField(manager, "m_Totems", totems);

        var objShotgun = new GameObject();
        var shootAnim = objShotgun.AddComponent<Animator>();
        shootAnim.Play("Idle");
        Engine.SetField(manager, "m_ShootAnim", shootAnim);
        objShotgun.AddComponent<ShotgunSound>();
        objShotgun.AddComponent<AudioSource>();

        manager.ui = new GameObject().AddComponent<UI>();
        manager.ui.ObjGameOver = new GameObject();
        manager.ui.ObjGameOver.SetActive(false);

        Box("Player", new Vector3(), new Vector3(1f, 3f, 1f)).AddComponent<Fpc>();
        return manager;
    }

    public static GameObject Box(string tag, Vector3 position, Vector3 size)
    {
        var box = new GameObject { tag = tag };
        box.transform.position = position;
        box.AddComponent<BoxCollider>().size = size;
        return box;
    }

    public static GameObject Child(GameObject parent)
    {
        var child = new GameObject();
        child.transform.parent = parent.transform;
        return child;
    }

    public static GameObject Prefab(GameObject obj)
    {
        obj.SetActive(false);
        return obj;
    }

    /// <summary>An enemy whose collider is also its range, with an Arrow and an ObjBlood prefab.</summary>
    public static GameObject Enemy<T>(Vector3 position) where T : MonoBehaviour, new()
    {
        var enemy = Box("Enemy", position, new Vector3(4f, 2f, 4f));
        enemy.AddComponent<Rigidbody>();
        enemy.AddComponent<Animator>().Transitions["Dead"] = "Destroy";
        var behaviour = enemy.AddComponent<T>();
        var objArrow = Box("Arrow", new Vector3(), new Vector3(0.5f, 0.5f, 0.5f));
        objArrow.AddComponent<ProjectileBehaviour>();
        Engine.SetField(behaviour, "Arrow", Prefab(objArrow));
        Engine.SetField(behaviour, "ObjBlood", Prefab(new GameObject { tag = "Blood" }));
        return enemy;
    }

    public static void Spawner(Vector3 position, GameObject objEnemy)
    {
        var spawner = new GameObject { tag = "Spawner" };
        spawner.transform.position = position;
        spawner.AddComponent<Spawner>().ObjEnemy = objEnemy;
    }

    public static SacrificeTotem Totem(Vector3 position)
    {
        var objPilar = new GameObject();
        objPilar.transform.position = position;
        var pilar = objPilar.AddComponent<PilarAnimation>();
        pilar.ObjUp = Child(objPilar);
        pilar.ObjDw = Child(objPilar);
        var totem = objPilar.AddComponent<SacrificeTotem>();
        totem.Pilar = pilar;
        return totem;
    }
}
