// The build list: the scenes the engine would load, built from plain objects and blank placeholders.
using System;
using DarkTonic.PoolBoss;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

namespace Host
{
    /// <summary>
    /// Register builds the shared materials and prefabs once, then adds three scene builders in the
    /// order Splash, Game, Demo. Each builder creates plain objects with Make and fills the public
    /// fields of the game's components by hand.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Chunks, their mud puddles and the start floor use this layer. Character.groundMask is 1
        /// &lt;&lt; 8, which is 256, so the ground checks see only objects on layer 8.
        /// </summary>
        public const int GroundLayer = 8;
        /// <summary>
        /// The trampoline, bomb, jetpack and air obstacle prefabs all use this layer, and all of
        /// them carry trigger boxes.
        /// </summary>
        public const int IgnoreRaycastLayer = 2;
        /// <summary>
        /// The shop makes 18 ShopMask children and 18-entry mission and skill arrays. Each
        /// character mask holder gets MaskCount - 1, which is 17 children.
        /// </summary>
        public const int MaskCount = 18;

        /// <summary>
        /// These statics are set by Register and read by every scene builder each time a scene
        /// loads. Register must run before any scene loads, or the builders would wire null prefabs
        /// and materials.
        /// </summary>
        static bool devBuild;
        static Material skyboxMat, puddleMat, finishLineMat, trampolineMat;
        static Transform airObstaclePrefab, upgradeTapFxPrefab, cloudsPrefab;
        static GameObject trampolinePrefab, bombPrefab, jetpackPrefab, explosionPrefab;
        static GameObject[] chunkPrefabs;

        /// <summary>
        /// The materials are made before BuildPrefabs because the trampoline prefab is given
        /// trampolineMat there. If the order were swapped, the prefab's renderer would get null.
        /// </summary>
        public static void Register(bool development)
        {
            devBuild = development;
            skyboxMat = Mat("Skybox");
            puddleMat = Mat("Puddle");
            finishLineMat = Mat("FinishLine");
            trampolineMat = Mat("Trampoline");
            BuildPrefabs();
            Engine.RegisterScene(Splash);
            Engine.RegisterScene(Game);
            Engine.RegisterScene(Demo);
        }

        /// <summary>
        /// Each call returns a new material that carries only a name, so two calls with the same
        /// name still give two distinct instances.
        /// </summary>
        static Material Mat(string name) => new Material { name = name };

        static AudioClip Clip(string name) => new AudioClip { name = name };

        /// <summary>
        /// SetParent with worldPositionStays false keeps the new object's local transform at
        /// identity, so it sits exactly on its parent. The active flag is applied after parenting,
        /// and with no parent the object stays at the root.
        /// </summary>
        static GameObject Make(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// The object is created and its active flag set before the component is added, so an
        /// inactive object gets its component while already inactive.
        /// </summary>
        static T Make<T>(string name, Transform parent = null, bool active = true) where T : Component => Make(name, parent, active).AddComponent<T>();

        static TextMeshProUGUI Label(string name, Transform parent, string text = "")
        {
            var label = Make<TextMeshProUGUI>(name, parent);
            label.text = text;
            return label;
        }

        /// <summary>
        /// Adds an empty mesh and a renderer whose material is new and named after the object.
        /// Callers that need a shared material overwrite sharedMaterial afterwards, as the
        /// trampoline does.
        /// </summary>
        static MeshFilter Mesh(GameObject go)
        {
            var filter = go.AddComponent<MeshFilter>();
            filter.sharedMesh = new Mesh();
            go.AddComponent<MeshRenderer>().sharedMaterial = Mat(go.name);
            return filter;
        }

        /// <summary>
        /// Center and size are in the object's local space. Without trigger the box is a solid
        /// collider.
        /// </summary>
        static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger = false)
        {
            var box = go.AddComponent<BoxCollider>();
            box.center = center;
            box.size = size;
            box.isTrigger = trigger;
            return box;
        }

        /// <summary>
        /// Makes a holder with two inactive children, where child 0 is "On" and child 1 is "Off".
        /// Callers reach them by index, as the GDPR main toggle does with GetChild(0).
        /// </summary>
        static Transform OnOff(string name, Transform parent)
        {
            var t = Make(name, parent).transform;
            Make("On", t, false);
            Make("Off", t, false);
            return t;
        }

        static ParticleSystem Particles(string name, Transform parent) => Make<ParticleSystem>(name, parent);

        /// <summary>
        /// Each source gets its own clip object named after the source.
        /// </summary>
        static AudioSource Sound(string name, Transform parent)
        {
            var source = Make<AudioSource>(name, parent);
            source.clip = Clip(name);
            return source;
        }

        /// <summary>
        /// Creates a prefab and registers a PoolBoss pool for it with a hard cap; for example,
        /// AirObstacle gets at most 5 instances. It returns the Transform because both the pool and
        /// the callers work with transforms.
        /// </summary>
        static Transform Pooled(string name, int hardLimit)
        {
            var go = Engine.CreatePrefab(name);
            PoolBoss.CreatePool(go.transform, hardLimit);
            return go.transform;
        }

        /// <summary>
        /// Runs once per Register, and every later scene load reuses these same prefab objects.
        /// </summary>
        static void BuildPrefabs()
        {
            trampolinePrefab = Engine.CreatePrefab("Trampoline");
            Mesh(trampolinePrefab);
            // This replaces the per-object material from Mesh with the shared trampolineMat. The
            // prefab renderer and GlobalControl.trampolineMat (set in Game) then refer to the same
            // instance.
            trampolinePrefab.GetComponent<MeshRenderer>().sharedMaterial = trampolineMat;
            trampolinePrefab.AddComponent<Trampoline>().bounceForce = 3f;
            trampolinePrefab.layer = IgnoreRaycastLayer;
            Box(trampolinePrefab, Vector3.zero, new Vector3(4, 4, 1), true);

            bombPrefab = Engine.CreatePrefab("Bomb");
            Mesh(bombPrefab);
            bombPrefab.AddComponent<Bomb>().explosionForce = 40f;
            bombPrefab.layer = IgnoreRaycastLayer;
            Box(bombPrefab, Vector3.zero, new Vector3(2, 2, 2), true);

            jetpackPrefab = Engine.CreatePrefab("Jetpack");
            Mesh(jetpackPrefab);
            // The Flame child gets its own empty mesh and its own material named "Flame".
            Mesh(Make("Flame", jetpackPrefab.transform));
            jetpackPrefab.AddComponent<Jetpack>();
            jetpackPrefab.layer = IgnoreRaycastLayer;
            Box(jetpackPrefab, Vector3.zero, new Vector3(2, 2, 2), true);

            // The explosion prefab has no mesh or collider, only the "Boom" audio source and two
            // particle children.
            explosionPrefab = Engine.CreatePrefab("Explosion");
            explosionPrefab.AddComponent<AudioSource>().clip = Clip("Boom");
            var explosion = explosionPrefab.AddComponent<Explosion>();
            explosion.boomCircle = Particles("BoomCircle", explosionPrefab.transform);
            explosion.boomCloud = Particles("BoomCloud", explosionPrefab.transform);

            // Components and the trigger box are added after the pool is created, on the same
            // prefab transform.
            airObstaclePrefab = Pooled("AirObstacle", 5);
            airObstaclePrefab.gameObject.AddComponent<airObstacle>();
            airObstaclePrefab.gameObject.layer = IgnoreRaycastLayer;
            Box(airObstaclePrefab.gameObject, Vector3.zero, new Vector3(6, 6, 2), true);
            upgradeTapFxPrefab = Pooled("UpgradeTapFx", 6);
            upgradeTapFxPrefab.gameObject.AddComponent<ParticleSystem>();
            cloudsPrefab = Pooled("clouds02", 3);
            cloudsPrefab.gameObject.AddComponent<ParticleSystem>();

            // Three chunk prefabs with difficulties 0, 1 and 2. Only ChunkMedium is 120 long and
            // has a 16-unit hole, and only ChunkMud gets a mud puddle.
            chunkPrefabs = new[] { Chunk("ChunkEasy", 0, 100f, false), Chunk("ChunkMedium", 1, 120f, false, 16f), Chunk("ChunkMud", 2, 100f, true) };
        }

        /// <summary>
        /// The floor runs along local Y from 0 to length and is 40 wide on X. Boxes are centered at
        /// z -0.5 with depth 1, so the walkable face lies at z 0.
        /// </summary>
        static GameObject Chunk(string name, int difficulty, float length, bool mud, float hole = 0f)
        {
            var go = Engine.CreatePrefab(name);
            Mesh(go);
            go.layer = GroundLayer;
            if (hole > 0)
            {
                // The hole is centered at 7/12 of the length. For length 120 and hole 16:
                // holeStart = 70 - 8 = 62 and holeEnd = 78. The first box covers y 0 to 62 (center
                // 31), the second covers 78 to 120 (center 99, size 42), and the gap from 62 to 78
                // has no collider.
                float holeStart = length * 7 / 12 - hole / 2;
                float holeEnd = holeStart + hole;
                Box(go, new Vector3(0, holeStart / 2, -0.5f), new Vector3(40, holeStart, 1));
                Box(go, new Vector3(0, (holeEnd + length) / 2, -0.5f), new Vector3(40, length - holeEnd, 1));
            }
            else
            {
                // Without a hole, one box covers the whole length; for example, y 0 to 100
                // centered at 50.
                Box(go, new Vector3(0, length / 2, -0.5f), new Vector3(40, length, 1));
            }
            var chunk = go.AddComponent<LevelChunk>();
            chunk.length = length;
            chunk.difficulty = difficulty;
            // Zero height on Y makes this bounds a flat area at mid-chunk, spanning x -10 to 10
            // and z 8 to 16.
            chunk.jetpackBounds = new Bounds(new Vector3(0, length / 2, 12), new Vector3(20, 0, 8));
            chunk.itemSpawnPoints = new itemSpawn[5];
            for (int i = 0; i < chunk.itemSpawnPoints.Length; i++)
            {
                // Spawn i is placed at x = -12 + 6i, which gives -12, -6, 0, 6, 12. Its y is
                // length*(i+1)/6, so for length 100 the points fall near 16.7, 33.3, 50, 66.7 and
                // 83.3, never at either end of the chunk.
                chunk.itemSpawnPoints[i] = new itemSpawn { point = new Vector3(-12 + 6 * i, length * (i + 1) / 6, 1) };
            }
            chunk.crate = Make("Crate", go.transform).transform;

            // The near side mesh sits on SideLod and a second mesh on its SideLodFar child, and
            // the SideLod component is attached to the near object.
            var lod = Make("SideLod", go.transform);
            Mesh(lod);
            lod.AddComponent<SideLod>();
            Mesh(Make("SideLodFar", lod.transform));

            var sideRoot = Make("Sides", go.transform);
            Mesh(sideRoot);
            var sides = sideRoot.AddComponent<sides>();
            // All three side transforms start inactive.
            sides.side = new Transform[3];
            for (int i = 0; i < sides.side.Length; i++)
            {
                sides.side[i] = Make("Side" + i, sideRoot.transform, false).transform;
            }

            if (mud)
            {
                // The puddle is on the ground layer so the character's ground checks also detect
                // it. It gets a renderer with the shared puddleMat but no mesh filter.
                var puddle = Make("Mud", go.transform);
                puddle.layer = GroundLayer;
                puddle.AddComponent<Mud>();
                puddle.AddComponent<MeshRenderer>().sharedMaterial = puddleMat;
                // The box is centered mid-chunk, 20 wide and 30 long. Centered at z -0.4 with
                // depth 1, it spans z -0.9 to 0.1, so it rises 0.1 above the floor face.
                Box(puddle, new Vector3(0, length / 2, -0.4f), new Vector3(20, 30, 1));
            }
            return go;
        }

        static void Splash()
        {
            Make<Starter>("Starter");
            var fader = Make("Fader");
            // The fader's camera exists but starts disabled.
            fader.AddComponent<Camera>().enabled = false;
            fader.AddComponent<Fader>().fadeMat = Mat("Fade");
        }

        static void Demo()
        {
            // The Demo scene is a canvas with one Text and two input fields, plus the Example
            // component and an EventSystem.
            var canvas = Make("Canvas").transform;
            Make<Text>("Information", canvas);
            Make<InputField>("InputFieldX", canvas);
            Make<InputField>("InputFieldY", canvas);
            Make<Example>("Example");
            Make<EventSystem>("EventSystem");
        }

        /// <summary>
        /// Each call makes a new instance, so every load of the Game scene starts from these values
        /// and not from one changed by an earlier run.
        /// </summary>
        static gameStats Stats()
        {
            var s = ScriptableObject.CreateInstance<gameStats>();
            s.baseXp = 300;
            s.xpIncMultiplier = 1.1f;
            s.basePowerCost = 100;
            s.basePower = 3;
            s.increasePowerBy = 10;
            s.powerCostMultiplier = 1.1f;
            s.baseRewardCost = 120;
            s.baseReward = 1;
            s.increaseRewardBy = 10;
            s.rewardCostMultiplier = 1.12f;
            s.baseStaminaCost = 150;
            s.baseStamina = 5;
            s.increaseStaminaBy = 10;
            s.staminaCostMultiplier = 1.15f;
            return s;
        }

        /// <summary>
        /// Children are named with 1-based numbers and all start inactive; with count 17 they are
        /// Mask1 to Mask17.
        /// </summary>
        static Transform MaskHolder(Transform parent, int count)
        {
            var holder = Make("Masks", parent).transform;
            for (int i = 0; i < count; i++)
            {
                Make("Mask" + (i + 1), holder, false);
            }
            return holder;
        }

        /// <summary>
        /// BuildWorld must run before BuildUi, because BuildUi reads gc.catapult (set in
        /// BuildWorld) to hook up the tutorial. Reversing the order would fail there with a null
        /// reference.
        /// </summary>
        static void Game()
        {
            Make<EventSystem>("EventSystem");
            var services = Make("Services").transform;
            services.gameObject.AddComponent<analytics>();
            var advert = services.gameObject.AddComponent<advertNew>();
            advert.rewardedID_Android = "reward-code";
            advert.interstitialID_Android = "interstitial-code";
            advert.appID_Android = "app-id";
            advert.channelName_Android = "host";
            advert.maxTimer = 60;
            var flyer = Make("AppsFlyerTrackerCallbacks").AddComponent<appsFlyerScript>();
            flyer.devKey = "dev-key";
            flyer.androidID = "android-id";
            flyer.iosID = "ios-id";
            Make<RateMyAppAdvanced>("RateMyApp");
            Make<iOSHapticController>("HapticController");

            var gc = Make("GlobalControl").AddComponent<GlobalControl>();
            gc.gameObject.AddComponent<AudioSource>();
            gc.devBuild = devBuild;
            gc._gameStats = Stats();
            gc.trampoline = trampolinePrefab;
            gc.bomb = bombPrefab;
            gc.jetpack = jetpackPrefab;
            gc.explosion = explosionPrefab;
            gc.maxTrampolines = 2;
            gc.maxBombs = 2;
            gc.fallLimit = -30;
            // Written as 150 squared, which is 22500.
            gc.sideLodDist = 150 * 150;
            gc.makeLevelsContinous = false;
            // The wind sound loops and starts playing as soon as the scene is built.
            gc.wind = Sound("Wind", gc.transform);
            gc.wind.loop = true;
            gc.wind.Play();
            gc.holeFallSnd = Sound("HoleFall", gc.transform);
            // Five top colors and five bottom colors; entries with the same index belong together,
            // so both arrays must keep the same length.
            gc.skyboxTopColor = new[] { new Color(0.3f, 0.6f, 1f), new Color(1f, 0.6f, 0.3f), new Color(0.5f, 0.3f, 0.8f), new Color(0.2f, 0.8f, 0.5f), new Color(0.9f, 0.9f, 0.4f) };
            gc.skyboxBottomColor = new[] { new Color(0.8f, 0.9f, 1f), new Color(1f, 0.85f, 0.7f), new Color(0.8f, 0.7f, 0.9f), new Color(0.7f, 1f, 0.8f), new Color(1f, 1f, 0.8f) };
            gc.skyboxMat = skyboxMat;
            gc.puddleMat = puddleMat;
            gc.finishLineMat = finishLineMat;
            gc.trampolineMat = trampolineMat;
            gc.moneySfx = Clip("Money");
            gc.celebrateSfx = Clip("Celebrate");
            gc.levelupSfx = Clip("LevelUp");
            gc.upgradeBtnTapFx = upgradeTapFxPrefab;
            gc.upgradeFxs = new[] { Particles("UpgradeFx1", gc.transform), Particles("UpgradeFx2", gc.transform) };

            BuildWorld(gc);
            BuildUi(gc);
        }

        static void BuildWorld(GlobalControl gc)
        {
            var camera = Make("MainCamera");
            camera.transform.position = new Vector3(0, 8, -12);
            camera.AddComponent<Camera>().fieldOfView = 92;
            // The vignette component is present but disabled; Session.Show reports its enabled
            // flag.
            camera.AddComponent<VignetteAndChromaticAberration>().enabled = false;
            var cameraControl = camera.AddComponent<CameraControl>();
            cameraControl.camAngleMin = -30;
            cameraControl.camAngleMax = 30;
            cameraControl.camAngleOffset = 0;
            cameraControl.clouds = Particles("Clouds", camera.transform);
            // CameraControl.target is set further down, once the character exists.
            cameraControl.GlobalControl = gc;
            gc.cam = camera.transform;
            var ortho = Make<Camera>("OrthoCamera");
            ortho.orthographic = true;
            ortho.orthographicSize = 10;

            var catapultGo = Make("Catapult");
            var catapult = catapultGo.AddComponent<Catapult>();
            catapult.top = Make("Top", catapultGo.transform).transform;
            catapult.bearings = Make("Bearings", catapultGo.transform).transform;
            catapult.bucket = Make("Bucket", catapultGo.transform).transform;
            // The bucket sits 3 above the catapult, and both the fake and the real character sit
            // 0.5 above the bucket.
            catapult.bucket.localPosition = new Vector3(0, 3, 0);
            catapult.maxTurn = 30;
            catapult.maxTilt = 20;
            catapult.maxLaunchAngle = 135;
            catapult.launchSnd = Sound("LaunchSnd", catapultGo.transform);
            Box(catapultGo, new Vector3(0, 1, 0), new Vector3(3, 2, 3));
            catapultGo.AddComponent<IgnoreCols>();
            gc.catapult = catapultGo.transform;

            // The fake character is active while the real one (built in BuildCharacter) starts
            // inactive at the same local position under the bucket.
            var fake = Make("FakeCharacter", catapult.bucket);
            fake.transform.localPosition = new Vector3(0, 0.5f, 0);
            catapult.characterFake = fake;
            gc.sittingChar = fake.transform;

            var character = BuildCharacter(gc, catapult.bucket, ortho);
            catapult.character = character;
            cameraControl.target = character.transform;
            // The character root has a single collider, the 1-unit box, so GetComponent<Collider>
            // returns that box for the catapult to ignore.
            catapultGo.GetComponent<IgnoreCols>().ignoringCols = new Collider[] { character.GetComponent<Collider>() };
            // Both holders have 17 masks, one under the fake character and one under the real
            // character's head, so an index means the same mask on either.
            gc.masks = new[] { MaskHolder(fake.transform, MaskCount - 1), MaskHolder(character.head, MaskCount - 1) };

            var startObjects = Make("StartObjects");
            Make("Title", startObjects.transform).AddComponent<TitleLight>().rotLight = Make("TitleLightBeam", startObjects.transform).transform;
            gc.startDeactivates = new[] { startObjects };

            var finish = Make("FinishLine");
            finish.AddComponent<MeshRenderer>().sharedMaterial = finishLineMat;
            var start = Make("StartChunk");
            start.layer = GroundLayer;
            // The start floor's top face is at y 0; it is 40 wide and runs from z -60 to 20.
            Box(start, new Vector3(0, -0.5f, -20), new Vector3(40, 1, 80));

            var managerGo = Make("LevelChunkManager");
            managerGo.tag = "chunkManager";
            var manager = managerGo.AddComponent<LevelChunkManager>();
            manager.distanceLimit = 1500;
            manager.player = character.transform;
            manager.startChunk = start;
            manager.startOffset = 20;
            manager.buffer = 400;
            // The chunk prefabs from Register are shared by every load of this scene.
            manager.chunks = chunkPrefabs;
            manager.poolSize = 4;
            manager.finishLine = finish.transform;
            manager.GlobalControl = gc;
            manager.airObstaclePrefab = airObstaclePrefab;
            gc.levelManager = manager;
        }

        static Character BuildCharacter(GlobalControl gc, Transform bucket, Camera ortho)
        {
            // The character starts inactive, with a kinematic rigidbody, and is stored in
            // gc.character below.
            var go = Make("Character", bucket, false);
            go.transform.localPosition = new Vector3(0, 0.5f, 0);
            go.AddComponent<Rigidbody>().isKinematic = true;
            Box(go, Vector3.zero, new Vector3(1, 1, 1));
            var joint = go.AddComponent<ConfigurableJoint>();
            var c = go.AddComponent<Character>();
            c.mainJoint = joint;
            c.anim = go.AddComponent<Animator>();
            c.GlobalControl = gc;
            c.groundMask = 1 << GroundLayer;
            c.groundCheckOffset = new Vector3(0, -0.5f, 0);
            c.groundCheckRadius = 0.6f;
            c.jumpCheckOffset = new Vector3(0, -0.5f, 0);
            c.jumpCheckRadius = 1f;
            c.xLimit = 18;
            c.horizontalSpeed = 10;
            c.jetpackSpeed = 60;
            c.maxVelocity = 200;
            c.flameColor = new Color(1f, 0.6f, 0.1f);
            c.flameOffColor = Color.black;
            c.fireMat = Mat("Fire");
            c.smokeMat = Mat("Smoke");
            c.mudMat = Mat("MudSkin");
            c.burnMudMat = Mat("BurnMudSkin");
            c.orthoCam = ortho;
            gc.character = c;

            c.rootTransform = go.transform;
            var body = Make("Body", go.transform);
            c.mainRend = body.AddComponent<SkinnedMeshRenderer>();
            c.mainRend.sharedMaterial = Mat("Skin");
            // Each limb sits 0.4 above its parent: Spine1 at 0.4, Spine2 at 0.8, and Head at 1.2
            // above the root. The arms hang from Spine2 and the legs from the root.
            var spine1 = Limb("Spine1", go.transform, true);
            var spine2 = Limb("Spine2", spine1, true);
            c.spines = new[] { spine1, spine2 };
            c.head = Limb("Head", spine2, false);
            Limb("ArmL", spine2, false);
            Limb("ArmR", spine2, false);
            Limb("LegL", go.transform, false);
            Limb("LegR", go.transform, false);

            // The jetpack model starts inactive under Spine2.
            var jetpack = Make("Jetpack", spine2, false);
            jetpack.AddComponent<MeshRenderer>().sharedMaterial = Mat("JetpackGlow");
            c.jetpack = jetpack;
            c.jetpackFireBone = Make("FireBone", jetpack.transform).transform;

            c.sparks = Particles("Sparks", go.transform);
            c.smoke = Particles("Smoke", go.transform);
            c.hitCircle = Particles("HitCircle", go.transform);
            c.mudSplat = Particles("MudSplat", go.transform);
            c.mudTrail = Particles("MudTrail", go.transform);
            c.jetpackGet = Particles("JetpackGet", go.transform);
            c.bloodParticles = Particles("BloodParticles", go.transform);
            c.bloodCircle = Particles("BloodCircle", go.transform);
            // The splat sound lives on the BloodCircle particle object and not on the character
            // root.
            c.bloodCircle.gameObject.AddComponent<AudioSource>().clip = Clip("Splat");
            c.bloodSplat = Make("BloodSplat", go.transform, false).transform;
            c.jetpackSnd = Sound("JetpackSnd", go.transform);
            c.hitSource = Sound("HitSource", go.transform);
            c.jumpSnd = Sound("JumpSnd", go.transform);
            c.jetpackGetSnd = Sound("JetpackGetSnd", go.transform);
            c.mudSnd = Sound("MudSnd", go.transform);
            c.hitClips = new[] { Clip("Hit1"), Clip("Hit2") };
            // Looker is created at the scene root and not under the character.
            c.looker = Make("Looker").transform;
            return c;
        }

        /// <summary>
        /// Only spine limbs get the "Spine" tag. Every limb gets a kinematic rigidbody, a 0.4 box,
        /// a CharacterJoint and a Wobble with x 1, y 0.5, z 1.
        /// </summary>
        static Transform Limb(string name, Transform parent, bool spine)
        {
            var go = Make(name, parent);
            go.transform.localPosition = new Vector3(0, 0.4f, 0);
            if (spine)
            {
                go.tag = "Spine";
            }
            go.AddComponent<Rigidbody>().isKinematic = true;
            Box(go, Vector3.zero, new Vector3(0.4f, 0.4f, 0.4f));
            go.AddComponent<CharacterJoint>();
            var wobble = go.AddComponent<Wobble>();
            wobble.x = 1;
            wobble.y = 0.5f;
            wobble.z = 1;
            return go.transform;
        }

        static GameObject Button(string name, Transform parent, bool active = true)
        {
            var go = Make(name, parent, active);
            go.AddComponent<Button>();
            return go;
        }

        static void BuildUi(GlobalControl gc)
        {
            var canvas = Make("Canvas").transform;

            var top = Make("TopBar", canvas).transform;
            gc.moneyLabel = Label("MoneyLabel", top);
            gc.curLvlLabel = Label("LevelLabel", top);
            gc.xpLabel = Label("XpLabel", top);
            gc.highScoreLabel = Label("HighScoreLabel", top);
            gc.levelBarSlider = Make<Slider>("LevelBar", top);
            gc.highscoreBarSlider = Make<Slider>("HighScoreBar", top, false);

            var menu = Make("MenuPanel", canvas).transform;
            gc.menuPanel = menu.gameObject;
            Label("PlayText", menu, "Tap to play").gameObject.AddComponent<localisation>().localisedText = "点击开始";
            // Index 0 is Stamina, 1 is Power and 2 is Reward, and the if chain below assigns
            // labels by the same index. Only the Power panel (i == 1) starts active.
            gc.upgradePanels = new GameObject[3];
            gc.notificationBadges = new GameObject[3];
            string[] stats = { "Stamina", "Power", "Reward" };
            for (int i = 0; i < 3; i++)
            {
                var panel = Make(stats[i] + "Panel", menu, i == 1);
                var info = Make("Info", panel.transform);
                var level = Label(stats[i] + "Level", info.transform);
                // The level label sits under the panel's Info child, while the cost label sits
                // inside the panel's button.
                var cost = Label(stats[i] + "Cost", Button(stats[i] + "Button", panel.transform).transform);
                // Badges hang from the menu rather than the panel and start inactive, each with a
                // Count label.
                var badge = Make(stats[i] + "Badge", menu, false);
                Label("Count", badge.transform);
                gc.upgradePanels[i] = panel;
                gc.notificationBadges[i] = badge;
                if (i == 0)
                {
                    gc.staminaCostLabel = cost;
                    gc.staminaLevelLabel = level;
                }
                else if (i == 1)
                {
                    gc.powerCostLabel = cost;
                    gc.powerLevelLabel = level;
                }
                else
                {
                    gc.rewardCostLabel = cost;
                    gc.rewardLevelLabel = level;
                }
            }
            // The out parameter writes the booster's label straight into the GlobalControl field.
            // The coin booster starts active and the stamina booster inactive.
            gc.coinBoosterFillBar = Booster("CoinBooster", menu, out gc.coinBoosterLabel, true);
            gc.staminaBoosterFillBar = Booster("StaminaBooster", menu, out gc.staminaBoosterLabel, false);
            // The label's parent is the StaminaBooster button, so scaling it to zero keeps that
            // booster invisible even if it is activated.
            gc.staminaBoosterLabel.transform.parent.localScale = Vector3.zero;
            gc.rewardedAdBtns = new[] { Button("DoubleRewardButton", canvas, false), Button("TrialButton", canvas, false) };
            gc.recordingBtn = Button("RecordButton", menu, false);
            gc.hapticBtn = OnOff("HapticButton", menu);
            gc.sfxBtn = OnOff("SfxButton", menu);
            var glow = Make("Glow", menu).AddComponent<glowTween>();
            glow.childGlow = Make("GlowChild", glow.transform).transform;
            glow.offset = 200;
            glow.speed = 0.5f;
            glow.minDelay = 1;
            glow.maxDelay = 2;

            var game = Make("GamePanel", canvas, false).transform;
            gc.gamePanel = game.gameObject;
            gc.distanceText = Label("DistanceText", game);
            gc.staminaBar = Make<Image>("StaminaBar", game);
            var hudGo = Make("Hud", game);
            hudGo.AddComponent<CanvasGroup>();
            var hud = hudGo.AddComponent<Hud>();
            hud.jumpMeter = Make<Slider>("JumpMeter", hudGo.transform);
            hud.meterFill = Make<Image>("MeterFill", hudGo.transform);
            hud.GlobalControl = gc;
            var tut = Make("Tutorial", game);
            Make<Image>("Swipe", tut.transform);
            Make<Image>("SwipeText", tut.transform);
            Make<Image>("Hand", tut.transform);
            var catapult = gc.catapult.GetComponent<Catapult>();
            catapult.tut = tut;
            // GetChild(2) is Hand because it was the third child made under Tutorial; reordering
            // those three lines changes which object becomes hands.
            catapult.hands = tut.transform.GetChild(2).gameObject;

            var over = Make("GameoverPanel", canvas, false).transform;
            gc.gameoverPanel = over.gameObject;
            gc.gameoverMoneyLabels = new[] { Label("Money1", over), Label("Money2", over), Label("Money2x", over) };

            BuildShop(gc, canvas);

            gc.sharePanel = Make("SharePanel", canvas, false);
            gc.shareRewardItems = new Transform[2];
            string[] rewards = { "SharePanda", "ShareMoney" };
            // Each share reward item starts inactive and has an Amount label.
            for (int i = 0; i < 2; i++)
            {
                gc.shareRewardItems[i] = Make(rewards[i], gc.sharePanel.transform, false).transform;
                Label("Amount", gc.shareRewardItems[i]);
            }
            gc.shareForCharacterPanel = Make("ShareForCharacterPanel", canvas, false);
            gc.menuSkinTrialPanel = Make("MenuSkinTrialPanel", canvas, false);
            gc.skinTrialAdPanel = Make("SkinTrialAdPanel", gc.menuSkinTrialPanel.transform);

            var levelup = Make("LevelupFx", canvas, false);
            var banner = Make("Banner", levelup.transform);
            // Both banner images start inactive at 1.25 scale.
            Make<Image>("English", banner.transform, false).transform.localScale = Vector3.one * 1.25f;
            Make<Image>("Chinese", banner.transform, false).transform.localScale = Vector3.one * 1.25f;
            gc.levelupFx = levelup;

            var settingsGo = Make("SettingsPanel", canvas);
            var group = settingsGo.AddComponent<CanvasGroup>();
            var settings = settingsGo.AddComponent<gameSettings>();
            settings.disableOnStart = true;
            settings.GlobalControl = gc;
            settings.qualText = Make<Text>("QualityText", settingsGo.transform);
            settings.fovText = Make<Text>("FovText", settingsGo.transform);
            settings.fovSlider = Make<Slider>("FovSlider", settingsGo.transform);
            // The field-of-view slider covers 60 to 120, and the main camera starts at 92, inside
            // that range.
            settings.fovSlider.minValue = 60;
            settings.fovSlider.maxValue = 120;
            settings.fovToggle = Make<Toggle>("FovToggle", settingsGo.transform);
            settings.screenToggle = Make<Toggle>("ScreenToggle", settingsGo.transform);
            settings.firstSelected = settings.fovSlider.gameObject;

            var privacy = Make("GdprPanel", canvas);
            var consent = privacy.AddComponent<gdpr>();
            // Only the first GDPR panel starts active.
            consent.panels = new[] { Make("GdprIntro", privacy.transform), Make("GdprDetails", privacy.transform, false), Make("GdprSettings", privacy.transform, false) };
            consent.mainToggle = OnOff("MainToggle", privacy.transform);
            // This turns on the main toggle's "On" child, which is child 0 from OnOff.
            consent.mainToggle.GetChild(0).gameObject.SetActive(true);
            consent.playBtn = Button("PlayButton", privacy.transform).GetComponent<Button>();
            consent.adToggle = OnOff("AdToggle", privacy.transform);
            consent.analyticToggle = OnOff("AnalyticToggle", privacy.transform);

            var scoresGo = Make("HighScorePanel", canvas);
            scoresGo.AddComponent<CanvasGroup>();
            var scores = scoresGo.AddComponent<HighScoreTable>();
            scores.disableOnStart = true;
            scores.GlobalControl = gc;
            var rows = Make("Rows", scoresGo.transform);
            // A single row with Name and Score texts.
            scores.firstItem = Make("Item", rows.transform);
            Make<Text>("Name", scores.firstItem.transform);
            Make<Text>("Score", scores.firstItem.transform);

            var coins = Make("CoinBurst", canvas, false).AddComponent<particleMover>();
            coins.coinParent = gc.moneyLabel.transform;
            coins.coins = new Transform[5];
            // Coins move within a range of -100 to 100 on each axis; the five coin images are
            // created as children below.
            coins.minX = -100;
            coins.maxX = 100;
            coins.minY = -100;
            coins.maxY = 100;
            for (int i = 0; i < coins.coins.Length; i++)
            {
                Make<Image>("Coin" + i, coins.transform);
            }
            Make("SavedToast", canvas, false).AddComponent<timedDisabler>().delay = 2;
        }

        /// <summary>
        /// Builds a button with Fill, Label and AdIcon children. It returns the fill image and
        /// hands back the label through out.
        /// </summary>
        static Image Booster(string name, Transform parent, out TextMeshProUGUI label, bool active)
        {
            var button = Button(name, parent, active);
            var fill = Make<Image>("Fill", button.transform);
            label = Label("Label", button.transform);
            Make("AdIcon", button.transform);
            return fill;
        }

        static void BuildShop(GlobalControl gc, Transform canvas)
        {
            var shop = Make("ShopPanel", canvas, false).transform;
            gc.shopPanel = shop.gameObject;
            var missions = Make("MissionManager", shop).AddComponent<missionManager>();
            var scroll = Make("ScrollSnapRect", shop).AddComponent<ScrollSnapRect>();
            scroll.missionManagerScript = missions;
            gc.scrollScript = scroll;
            missions.scrollScript = scroll;
            missions.globalControlScript = gc;
            missions.equipBtn = Button("EquipButton", shop, false);
            var info = Make("MissionInfo", shop, false).transform;
            missions.missionDesc = Label("MissionDesc", info);
            missions.progressCounter = Label("ProgressCounter", info);
            missions.progressFillBar = Make<Image>("ProgressFill", info);
            missions.skillDesc = Label("SkillDesc", shop);
            missions.unlockPanel = Make("UnlockPanel", canvas, false);
            // ShopMask0 to ShopMask17; only ShopMask0 starts active.
            missions.masks = Make("ShopMasks", shop).transform;
            for (int i = 0; i < MaskCount; i++)
            {
                Make("ShopMask" + i, missions.masks, i == 0);
            }
            // One target per mask id, 18 in all; id 0 has target 0 and gets no description.
            missions.target = new[] { 0, 5, 20, 50, 5, 20, 50, 3, 10, 30, 1, 2, 3, 5, 7, 1000, 10000, 100000 };
            missions.missionDescs = new string[MaskCount];
            missions.localisedMissionDescs = new string[MaskCount];
            // Entry 0 in both tables is empty, and the loop never uses it because it starts at id
            // 1.
            string[] what = { "", "Bounce on {0} trampolines", "Blow up {0} TNT", "Pick up {0} jetpacks", "Play on {0} days", "Earn ${0}" };
            string[] localised = { "", "弹跳{0}次蹦床", "引爆{0}个炸药", "拾取{0}个喷气背包", "游戏{0}天", "赚取{0}金钱" };
            for (int id = 1; id < MaskCount; id++)
            {
                // Ids 1-3 map to kind 1, 4-6 to 2, 7-9 to 3, 10-14 to 4 and 15-17 to 5. For
                // example, id 8 has target 10 and kind 3, giving "Pick up 10 jetpacks", and id 16
                // gives "Earn $10000".
                int kind = id <= 3 ? 1 : id <= 6 ? 2 : id <= 9 ? 3 : id <= 14 ? 4 : 5;
                // Index 0 of both description arrays stays null.
                missions.missionDescs[id] = string.Format(what[kind], missions.target[id]);
                missions.localisedMissionDescs[id] = string.Format(localised[kind], missions.target[id]);
            }
            missions.skillDescs = new string[MaskCount];
            missions.localisedSkillDescs = new string[MaskCount];
            // Only ids 15 to 17 get skill descriptions; all other entries stay null.
            missions.skillDescs[15] = "Jetpack time x2";
            missions.localisedSkillDescs[15] = "喷气背包时间x2";
            missions.skillDescs[16] = "Stamina x2";
            missions.localisedSkillDescs[16] = "耐力x2";
            missions.skillDescs[17] = "Bomb force x2";
            missions.localisedSkillDescs[17] = "炸药威力x2";
        }
    }
}
