// The host's part, as Unity plays it: builds the scene as a scene file would (each object inactive
// while its components are added, then activated), holds "Horizontal" right and runs the frames.
// Usage: dotnet run --project example -- TYPE TARGET INDEX SECONDS
using System;
using System.Collections.Generic;
using UnityEngine;

public class Scene
{
    public Camera camera;
    public EnemySpawnController spawner;
    public Tommy player;

    /// <summary>
    /// Roots are always created inactive, whatever active says. A child takes the flag but stays
    /// inactive in hierarchy under its inactive root, so no component added during Build gets Awake
    /// or OnEnable until its root is activated. Roots that Build never activates stay inactive,
    /// like the zombie prefabs handed to the spawner.
    /// </summary>
    static GameObject New(string name, GameObject parent = null, bool active = true, string tag = "Untagged")
    {
        var gameObject = new GameObject(name) { tag = tag };
        gameObject.SetActive(active && parent != null);
        gameObject.transform.SetParent(parent?.transform);
        return gameObject;
    }

    /// <summary>
    /// Builds a particle effect with its renderer and y-axis sorter; the player's blood and bomb
    /// effects made here are roots that Build never activates.
    /// </summary>
    static GameObject Effect(string name, GameObject parent = null, bool active = true)
    {
        GameObject effect = New(name, parent, active);
        effect.AddComponent<ParticleSystem>();
        effect.AddComponent<ParticleSystemRenderer>();
        effect.AddComponent<FXSortingLayerBaseOnYAxis>();
        return effect;
    }

    /// <summary>
    /// The stub's PlayOneShot prints this name, so each played sound shows in the output as "sound"
    /// and the name.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>
    /// Builds an inactive zombie prefab. Instantiate copies its public fields and remaps references
    /// inside the zombie's hierarchy (weapon, life bar, health collider and both fx_Dead entries)
    /// to the copy's own objects. fx_BigBlood, fx_SmallBlood and coinPrefab point outside the
    /// hierarchy, so every copy shares them.
    /// </summary>
    static GameObject Zombie(string name, LittleZombieController.NameZombie type, int health, Tommy player, GameObject coin)
    {
        GameObject zombie = New(name);
        zombie.AddComponent<HealthController>().MaxHealth = health;
        zombie.AddComponent<CharacterPhysicController>();
        // Each copy gets its own SMBAttack, since Instantiate clones state machine behaviours
        // found in arrays.
        zombie.AddComponent<Animator>().behaviours = new StateMachineBehaviour[] { new SMBAttack() };
        zombie.AddComponent<SpriteRenderer>();
        // The head starts at order 1, so after SortingLayerBaseOnYAxis.Initial it still sits one
        // order above the body.
        New("Head", zombie).AddComponent<SpriteRenderer>().sortingOrder = 1;
        zombie.AddComponent<SortingLayerBaseOnYAxis>();
        LittleZombieController controller = zombie.AddComponent<LittleZombieController>();
        controller.currentZombieType = type;
        if (type == LittleZombieController.NameZombie.GUN_ATTACK)
            controller._gun = zombie.AddComponent<ZombieGun>();
        controller.healthCollider = zombie.AddComponent<BoxCollider2D>();
        controller.weaponCollider = New("Weapon", zombie);
        controller.lifeBar = New("LifeBar", zombie);
        controller.lifeFull = New("LifeFull", controller.lifeBar);
        controller.fx_Dead = new[] { Effect("DeadBurst", zombie, false), New("DeadBody", zombie, false) };
        controller.fx_BigBlood = player.fx_BigBlood;
        controller.fx_SmallBlood = player.fx_SmallBlood;
        controller.coinPrefab = coin;
        return zombie;
    }

    /// <summary>
    /// Host.Clear empties the object list, input axes and clock before anything is made.
    /// </summary>
    public static Scene Build()
    {
        Host.Clear();
        var scene = new Scene();

        GameObject audio = New("AudioManager");
        audio.AddComponent<AudioSource>();
        AudioManager audioManager = audio.AddComponent<AudioManager>();
        audioManager.zombieRise = Clip("zombie_rise");
        audioManager.explosionBomb = Clip("explosion_bomb");
        audioManager.zombieAttack = Clip("zombie_attack");
        audioManager.zombieDie = Clip("zombie_die");
        audioManager.playerDie = new[] { Clip("male_die"), Clip("female_die") };
        audioManager.playerHurt = new[] { Clip("male_hurt"), Clip("female_hurt") };

        GameObject ui = New("Interface");
        ui.AddComponent<InterfaceScript>().endGamePanel = New("EndGamePanel", ui, false);

        GameObject player = New("Tommy", tag: TagManagers.PlayerTag);
        player.AddComponent<HealthController>();
        player.AddComponent<CharacterPhysicController>();
        player.AddComponent<CharacterInputController>();
        player.AddComponent<CharacterWeaponController>();
        player.AddComponent<Animator>();
        scene.player = player.AddComponent<Tommy>();
        scene.player.fx_BigBlood = Effect("BigBlood");
        scene.player.fx_BigBlood.AddComponent<FX_FollowDeactive>();
        scene.player.fx_SmallBlood = Effect("SmallBlood");
        scene.player.fx_SmallBlood.AddComponent<FX_AutoDeactive>();
        scene.player.bomb = Effect("Bomb");
        scene.player.bomb.GetComponent<FXSortingLayerBaseOnYAxis>().typeSorting = TypeSorting.OneTime;
        FX_AutoDeactive explosion = scene.player.bomb.AddComponent<FX_AutoDeactive>();
        explosion.explosionSound = true;
        explosion.timeAlive = 1f;
        scene.player.fx_Dead = Effect("TommyDead", player, false);
        GameObject arm = New("Arm", player);
        arm.AddComponent<SpriteRenderer>();
        TommyArmController armController = arm.AddComponent<TommyArmController>();
        armController.spriteOnHandWp = new Sprite { name = "OneHandWeapon" };
        armController.spriteTwoHandWp = new Sprite { name = "TwoHandWeapon" };
        New("Gun", arm).AddComponent<SpriteRenderer>();

        // The spawner sits on the camera, whose centre is the spawn box's.
        GameObject cameraObject = New("Main Camera", tag: "MainCamera");
        scene.camera = cameraObject.AddComponent<Camera>();
        scene.spawner = cameraObject.AddComponent<EnemySpawnController>();
        scene.spawner.centerSpawn = cameraObject.transform;
        GameObject coin = New("Coin");
        GameObject zombie = Zombie("Zombie", LittleZombieController.NameZombie.HAND_ATTACK, 30, scene.player, coin);
        GameObject holdSpawn = New("HoldSpawn");
        HoldSpawnZombie rising = holdSpawn.AddComponent<HoldSpawnZombie>();
        rising.zombiePrefab = zombie;
        rising.positionSpawn = New("PositionSpawn", holdSpawn).transform;
        rising.fx_Shred = Effect("Shred", holdSpawn, false);
        // The plain zombie carries three times the weight of the rising one, which holds that same
        // zombie prefab.
        scene.spawner.listZombies = new List<ElementSpawnProbability>
        {
            new ElementSpawnProbability { prefabZombie = zombie, probability = 3 },
            new ElementSpawnProbability { prefabZombie = holdSpawn, probability = 1 },
        };
        scene.spawner.listObstacles = new List<ElementSpawnProbability>
        {
            new ElementSpawnProbability { prefabZombie = New("Barrel", tag: "Obstacle"), probability = 1 },
        };
        scene.spawner.bigZombie = Zombie("BigZombie", LittleZombieController.NameZombie.HAND_ATTACK, 80, scene.player, coin);
        scene.spawner.gunZombie = Zombie("GunZombie", LittleZombieController.NameZombie.GUN_ATTACK, 50, scene.player, coin);
        scene.spawner.bossZombie = Zombie("Boss", LittleZombieController.NameZombie.BOSS, 300, scene.player, coin);
        scene.spawner.redBox = New("RedBox", tag: "Obstacle");
        scene.spawner.gasBox = New("GasBox", tag: "Obstacle");
        scene.spawner.machine = New("GreenCoinMachine", tag: "Obstacle");
        scene.spawner.longFence = New("LongFence", tag: TagManagers.DefenceFenceTag);
        scene.spawner.longFence.transform.position = new Vector3(3f, 0f);
        scene.spawner.rightFence = New("RightFence");
        scene.spawner.rightFence.transform.position = new Vector3(20f, 0f);

        // Activation runs Awake and OnEnable root by root in this order, so AudioManager.Instance
        // and Scripts.interfaceScript are set before the player and spawner wake. Start waits for
        // the first Host.Frame, and every other root stays inactive.
        foreach (GameObject root in new[] { audio, ui, player, cameraObject })
        {
            root.SetActive(true);
        }
        return scene;
    }

    public static void Main(string[] args)
    {
        // A missing argument throws IndexOutOfRangeException, and an unknown mission type or a
        // malformed number throws from Parse.
        MissionManager.missionData = new MissionData
        {
            currentMissionType = Enum.Parse<MissionData.MISSION_TYPE>(args[0]),
            targetName = args[1],
            missionIndex = int.Parse(args[2]),
        };
        Scene scene = Build();
        // Physics precedes input in the player's component order, so each frame moves by the force
        // set the frame before. At the default speed 4 the player covers 4/30 per frame; the first
        // frame moves nothing, so t=1s prints x=3.9 if nothing else changes the speed.
        Host.SetAxis("Horizontal", 1f);
        const int framesPerSecond = 30;
        var appeared = new Dictionary<LittleZombieController, float>();
        // Runs SECONDS times 30 frames of 1/30 s each: SECONDS of 2.5 gives frames 1 to 75.
        for (int frame = 1; frame <= float.Parse(args[3]) * framesPerSecond; frame++)
        {
            Host.Frame(1f / framesPerSecond);
            // Keeping the camera on the player's x moves the spawn centre along with the player.
            scene.camera.transform.position = new Vector3(scene.player.transform.position.x, 0f);
            // The creep-up animation's end event: a zombie starts the chase a second after it appears.
            LittleZombieController[] zombies = UnityEngine.Object.FindObjectsOfType<LittleZombieController>();
            foreach (LittleZombieController zombie in zombies)
            {
                // A zombie's first sighting records the time, and a second later EnemyStartChase
                // runs once. Storing +infinity makes the difference negative infinity, so the call
                // never repeats. FindObjectsOfType lists only active objects, so prefabs are never
                // seen.
                if (!appeared.TryGetValue(zombie, out float since))
                {
                    appeared[zombie] = Time.time;
                }
                else if (Time.time - since >= 1f)
                {
                    zombie.EnemyStartChase();
                    appeared[zombie] = float.PositiveInfinity;
                }
            }
            // Prints once per 30 frames, giving whole seconds. The obstacle count covers only
            // active objects tagged Obstacle, so the inactive barrel and box prefabs are left out.
            if (frame % framesPerSecond == 0)
            {
                Console.WriteLine($"t={frame / framesPerSecond}s player x={scene.player.transform.position.x:0.0} health={scene.player.healthController.CurrentHealth} zombies={zombies.Length} obstacles={GameObject.FindGameObjectsWithTag("Obstacle").Length}");
            }
        }
    }
}
