/*
 * Builds each scene in code and registers it under a build index for Engine.LoadScene. Splash
 * makes the "Bank" object with the progress, audio, loading screen and three inactive player cars
 * that the later scenes call through. Menu wires the menu UI, showroom, tasks and the Floopy
 * minigame. Game builds the camera, managers, pools, roadside props and HUD. Small helpers create
 * tagged objects at local positions, colliders, rigidbodies without gravity by default, and
 * inactive templates. Fill gives every public Unity reference that is still null a blank object
 * named after its field.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's three scenes in code, as the editor's scene files would, and registers them
/// by build index. Art and sound are blank placeholders. Prefabs are inactive objects. The
/// stand-in's boxes are not turned with their objects, so sizes are given along the world axes.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Program loads index 0 first, so Splash always runs before Menu or Game.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene(0, Splash);
        Engine.RegisterScene(1, Menu);
        Engine.RegisterScene(2, Game);
    }

    static void Splash()
    {
        // Bank, ProgressManager, AudioSource and PlayerMaker share one object, and the loading
        // screen and cars are its children.
        GameObject keep = Obj("Bank");
        keep.AddComponent<Bank>().SkipScene = true;
        keep.AddComponent<ProgressManager>();
        keep.AddComponent<AudioSource>();
        PlayerMaker maker = keep.AddComponent<PlayerMaker>();
        maker.loading = Obj("Loading", keep.transform);
        // Arguments are speed, acc, steer and brake in that order. CarsManager.ShowCar reads these
        // stats by index from PlayerMaker.pMaker.cars, so the order must match the showroom's
        // cars, names and prices.
        maker.cars = new[] { Car(keep, 0, 30, 10, 5, 20), Car(keep, 1, 36, 12, 6, 25), Car(keep, 2, 44, 15, 7, 30) };
    }

    static GameObject Car(GameObject keep, int index, float speed, float acc, float steer, float brake)
    {
        // The car sits at y 0.5, which CarController.Start keeps as groundY, the height it holds
        // the car at. The "Player" tag is what FxManager.Start looks for.
        GameObject car = Obj("Player Car " + index, keep.transform, 0, 0.5f, 0, "Player");
        car.SetActive(false);
        // No gravity and fixed rotation: CarController sets the whole velocity every physics step,
        // including a vertical term that holds the height, and Die turns gravity on for deaths
        // that are not crashes.
        Body(car, false).constraints = RigidbodyConstraints.FreezeRotation;
        // The visible body is nested as Model, then Pivot, then Body. It carries the CarBody tag
        // and a trigger collider that does not push against anything.
        GameObject body = Obj("Body", Obj("Pivot", Obj("Model", car.transform).transform).transform, 0, 0, 0, "CarBody");
        Box(body, 1.8f, 1, 3.6f, true);
        body.AddComponent<CarBody>();
        CarController c = car.AddComponent<CarController>();
        c.speed = speed;
        c.acc = acc;
        c.steer = steer;
        c.brake = brake;
        // With kmScale 100, CarController counts one km per 100 units of forward travel.
        c.kmScale = 100;
        c.dust = Obj("Dust", car.transform).AddComponent<ParticleSystem>();
        c.skid = Obj("Skid", car.transform).AddComponent<ParticleSystem>();
        // CarController.Start saves this black as skidColor, and DeactivateSand restores it.
        c.skid.startColor = Color.black;
        c.missile = Obj("Missile", car.transform);
        // The missile template is inactive but has a moving, non-trigger body, so the copies
        // UsePowerUp makes can be given a velocity once activated.
        c.missile.SetActive(false);
        Body(c.missile, false);
        Box(c.missile, 0.5f, 0.5f, 1);
        return car;
    }

    static void Menu()
    {
        GameObject ui = Obj("UI", null, 0, 0, 0, "UI");
        ui.AddComponent<AudioSource>();
        EmailSender mail = ui.AddComponent<EmailSender>();
        mail.email = "feedback@example.com";
        mail.subject = "Feedback";
        mail.body = "What I would change:";
        MenuUIManager menuUi = ui.AddComponent<MenuUIManager>();
        // menuMan is skipped because it is set below to the camera's MenuManager; otherwise Fill
        // would add a second, blank MenuManager.
        Fill(menuUi, "menuMan");
        // The ticks, ticket buttons and ratings button all start hidden.
        foreach (GameObject g in menuUi.ticks.Concat(menuUi.ticketButtons).Append(menuUi.ratingsButton)) g.SetActive(false);

        GameObject cam = Obj("Main Camera", null, 0, 1, -10, "MainCamera");
        cam.AddComponent<Camera>();
        cam.AddComponent<Animator>();
        // The camera body is kinematic with position frozen, and its ConstantForce and
        // CameraHandler start disabled.
        Body(cam, true).constraints = RigidbodyConstraints.FreezePosition;
        cam.AddComponent<ConstantForce>().enabled = false;
        cam.AddComponent<CameraHandler>().enabled = false;
        MenuManager menu = cam.AddComponent<MenuManager>();
        // Wired after Fill so menuMan points at the real MenuManager.
        menuUi.menuMan = menu;

        TaskManager tasks = Obj("TaskManager").AddComponent<TaskManager>();
        // The threshold arrays hold one value per level, and TotalTaskTypes matches the three
        // arrays given.
        tasks.coin = new[] { 10, 20, 30 };
        tasks.distance = new[] { 1, 2, 3 };
        tasks.crash = new[] { 1, 2, 3 };
        tasks.TotalTaskTypes = 3;

        CarsManager shop = Obj("CarsManager").AddComponent<CarsManager>();
        // Three collider-only showroom models tagged CarBody. Index i must match carNames,
        // carSpecialties, carPrices and the Bank's player car i.
        shop.cars = Enumerable.Range(0, 3).Select(i => Box(Obj("Car", null, 0, 0, 0, "CarBody"), 2, 1, 4).gameObject).ToArray();
        shop.carNames = new[] { "Rookie", "Runner", "Rocket" };
        shop.carSpecialties = new[] { "Easy to drive", "Quick to brake", "Top speed" };
        // The price of car 0 is never charged, because CarsManager treats index 0 as owned.
        shop.carPrices = new[] { 0, 800, 5000 };
        // Runs after the arrays are set, so only nextButton and previousButton get blanks; strings
        // and ints are left alone by Fill.
        Fill(shop);

        menu.ToDoAnim = Obj("ToDo").AddComponent<Animator>();
        menu.uiAnim = ui.AddComponent<Animator>();
        menu.carMan = shop;
        Fill(menu);
        Box(Obj("Gift", null, 4, 0, 0, "Gift"), 1, 1, 1);
        Obj("Shop").AddComponent<ShopAnimator>().menuMan = menu;
        Obj("Privacy").AddComponent<PolicyScript>();

        // The minigame sits at x -30, apart from the menu objects near the origin.
        GameObject floopy = Obj("Floopy", null, -30, 0, 0);
        Floopy game = floopy.AddComponent<Floopy>();
        game.menuUI = menuUi;
        game.pipeSpeed = 2;
        game.pipeSpacing = 3;
        GameObject bird = Obj("Bird", floopy.transform);
        bird.AddComponent<Bird>().jumpForce = 5;
        // The bird's body is not kinematic and has gravity, so it falls between taps; drag 1 slows
        // it.
        game.bird = Body(bird, true, true);
        game.bird.drag = 1;
        Box(bird, 0.2f, 0.2f, 0.2f, true);
        // Pairs at x 3, 6 and 9 with pipeSpacing 3. Floopy moves a pair forward by 3 × 3 = 9 once
        // it is more than 3 behind the bird at x 0, so a pair at -3.01 reappears at 5.99 and the
        // gaps stay 3.
        game.pipes = new[] { Pipe(floopy, 3), Pipe(floopy, 6), Pipe(floopy, 9) };
        Box(Obj("Floor", floopy.transform, 0, -5, 0, "Finish"), 30, 1, 1);
    }

    static Transform Pipe(GameObject floopy, float x)
    {
        GameObject pair = Obj("Pipe", floopy.transform, x);
        // The solid boxes are 3 tall at y ±2.5, covering 1 to 4 and -4 to -1, which leaves a gap
        // from -1 to 1. That gap is filled by the 2-tall Gap trigger tagged Coin.
        Box(Obj("Top", pair.transform, 0, 2.5f, 0, "Finish"), 0.5f, 3, 1);
        Box(Obj("Bottom", pair.transform, 0, -2.5f, 0, "Finish"), 0.5f, 3, 1);
        Box(Obj("Gap", pair.transform, 0, 0, 0, "Coin"), 0.1f, 2, 1, true);
        return pair.transform;
    }

    static void Game()
    {
        GameObject cam = Obj("Main Camera", null, 0, 2, -6, "MainCamera");
        Camera camera = cam.AddComponent<Camera>();
        camera.orthographicSize = 4;
        TPFollowCam follow = cam.AddComponent<TPFollowCam>();
        follow.cam = camera;
        // LandManager is a child of the camera, 2 below and 30 behind it, so it travels with the
        // camera; its 40 × 10 box is a trigger on a kinematic body.
        GameObject behind = Obj("LandManager", cam.transform, 0, -2, -30);
        LandManager lands = behind.AddComponent<LandManager>();
        lands.firstSpawnPos = -20;
        lands.bigPerc = 20;
        lands.midPerc = 50;
        Box(behind, 40, 10, 1, true);
        Body(behind, true);

        // GameManager.Awake calls into ProgressManager.progress and PlayerMaker.pMaker, whose
        // components are added only by the Splash scene.
        Obj("GameManager").AddComponent<GameManager>().folCam = follow;

        FxManager fx = Obj("FxManager").AddComponent<FxManager>();
        fx.aud = fx.gameObject.AddComponent<AudioSource>();
        // The fire template stays an inactive child; GetFirePS makes active copies of it.
        fx.firePrefab = Obj("Fire", fx.transform);
        fx.firePrefab.AddComponent<ParticleSystem>();
        fx.firePrefab.SetActive(false);
        fx.helicopter = Obj("Helicopter");
        // The bomb hangs 1 below the helicopter on a moving body with gravity, and Aim is a
        // separate child. The whole helicopter starts inactive until ActivateHelicopter.
        GameObject bomb = Obj("Bomb", fx.helicopter.transform, 0, -1, 0);
        Body(bomb, false, true);
        Box(bomb, 0.5f, 0.5f, 0.5f);
        bomb.AddComponent<Bomb>().aim = Obj("Aim", fx.helicopter.transform).transform;
        fx.helicopter.SetActive(false);
        // powerUp is skipped and stays null, so FxManager.Update's null check skips hiding it; the
        // clips, particle systems, music source and rainbow get blanks.
        Fill(fx, "powerUp");
        // The rainbow Fill made starts hidden; GoCrazy shows it and ResetRainbow hides it again.
        fx.rainbow.SetActive(false);

        MyPoolNew pool = Obj("Pool").AddComponent<MyPoolNew>();
        // Each Diff is assigned inline and also passed to Land as the piece's length: 30, 20 and
        // 10.
        pool.landBig = Land("Land Big", pool.land_Big_Diff = 30);
        pool.landMid = Land("Land Mid", pool.land_Mid_Diff = 20);
        pool.landSmall = Land("Land Small", pool.land_Small_Diff = 10);
        pool.coin = Prefab(Box(Obj("Coin", null, 0, 0, 0, "Coin"), 0.5f, 0.5f, 0.5f, true).gameObject);
        pool.power = Prefab(Box(Obj("Pickup", null, 0, 0, 0, "Pick"), 0.5f, 0.5f, 0.5f, true).gameObject);
        // MyPoolNew.Awake makes carCount copies by taking templates in turn, so the 20 copies
        // alternate between Taxi and Truck.
        pool.cars = new[] { TrafficCar("Taxi"), TrafficCar("Truck") };
        GameObject barrier = Obj("ABarrier", null, 0, 0, 0, "TrafficCar");
        Box(barrier, 4, 1, 0.5f, true);
        Body(barrier, true);
        GameObject saw = Obj("Saw");
        saw.AddComponent<Blade>().blade = Box(Obj("Blade", saw.transform, 0, 0, 0, "TrafficCar"), 1, 1, 0.2f, true).transform;
        pool.obstacles = new[] { Prefab(barrier), Prefab(saw) };
        pool.landCount = 4;
        pool.coinCount = 30;
        pool.powerCount = 6;
        pool.carCount = 20;

        // Three walkers at x 0 on z 30, 45 and 60, and one more at x 3, z 20.
        foreach (float z in new[] { 30f, 45, 60 }) Walker(0, z);
        Walker(3, 20);
        Box(Obj("Bench", null, 2, 0.5f, 20), 0.5f, 1, 0.5f).gameObject.layer = LayerMask.NameToLayer("TransparentFX");
        Box(Obj("Hole", null, -6, 0, 50, "Hole"), 3, 1, 3, true);
        Box(Obj("JumpPad", null, 0, 0, 80, "Jump"), 3, 1, 2, true).gameObject.AddComponent<Animator>();
        // A 30-long trigger centred at z 115, covering z 100 to 130, with the sand and skid
        // colours it carries.
        BiomeFx sand = Box(Obj("Desert", null, 0, 1, 115, "Biome"), 24, 4, 30, true).gameObject.AddComponent<BiomeFx>();
        sand.sandColor = new Color(0.9f, 0.8f, 0.5f);
        sand.skidColor = new Color(0.6f, 0.5f, 0.3f);
        Box(Obj("Tree", null, 0, 1, 140, "Tree"), 1, 2, 1, true);
        GameObject best = Obj("BestMarker", null, 0, 1, 160, "Best");
        Box(best, 24, 4, 1, true);
        Obj("Sparks", best.transform).AddComponent<ParticleSystem>();
        Train();

        GameObject ui = Obj("UI");
        ui.AddComponent<Animator>();
        UIManager hud = ui.AddComponent<UIManager>();
        // CarController reads pressed on these three every physics step.
        hud.left = Button(ui, "Left");
        hud.right = Button(ui, "Right");
        hud.run = Button(ui, "Run");
        hud.speedText = Obj("speedText", ui.transform).AddComponent<Text>();
        hud.speedText.gameObject.AddComponent<Outline>();
        Fill(hud);
        // Fill created these HUD objects, and all start hidden.
        foreach (GameObject g in new[] { hud.pJump, hud.pNos, hud.pFly, hud.pShoot, hud.pCoin, hud.heliFrame }) g.SetActive(false);
        GameObject over = Obj("GameOverScreen", ui.transform);
        ShareImage share = over.AddComponent<ShareImage>();
        share.image = Obj("Screenshot", over.transform).AddComponent<RawImage>();
        Obj("Placeholder", share.image.transform);
        over.AddComponent<ADController>();
    }

    static GameObject Land(string name, float length)
    {
        GameObject land = Obj(name, null, 0, 0, 0, "Ground");
        // The box centre is moved half a length forward and half a unit down. The ground then runs
        // from local z 0 to length with its top at y 0: for Land Big, z 0 to 30 and y -1 to 0.
        Box(land, 24, 1, length).center = new Vector3(0, -0.5f, length / 2);
        TrafficManager traffic = land.AddComponent<TrafficManager>();
        // The left spawn is at x -10, turned 90° to face +x; the right spawn is at x 10, 3 further
        // along, turned -90° to face -x.
        traffic.spawnPos1 = Obj("Spawn Left", land.transform, -10, 0.5f, length / 2).transform;
        traffic.spawnPos1.localEulerAngles = new Vector3(0, 90, 0);
        traffic.spawnPos2 = Obj("Spawn Right", land.transform, 10, 0.5f, length / 2 + 3).transform;
        traffic.spawnPos2.localEulerAngles = new Vector3(0, -90, 0);
        // Two obstacle spots a third of the way along the piece, at x -3 and 3.
        traffic.obstacleSpawn = new[] { Obj("Obstacle Spot", land.transform, -3, 0.5f, length / 3).transform, Obj("Obstacle Spot", land.transform, 3, 0.5f, length / 3).transform };
        traffic.physixParent = Obj("Props", land.transform).transform;
        GameObject cone = Obj("Cone", traffic.physixParent, 6, 0.5f, 2);
        Box(cone, 0.5f, 1, 0.5f);
        Body(cone, true);
        traffic.phyzixObjects = new[] { cone };
        // The walls stand at x ±12.5, just outside the 24-wide ground that ends at ±12, and run
        // the full length.
        Box(Obj("Wall", land.transform, -12.5f, 1, length / 2, "Wall"), 1, 2, length);
        Box(Obj("Wall", land.transform, 12.5f, 1, length / 2, "Wall"), 1, 2, length);
        // The children are made before the piece is turned off, so the whole piece is inactive as
        // a template.
        return Prefab(land);
    }

    static GameObject TrafficCar(string name)
    {
        GameObject car = Obj(name, null, 0, 0, 0, "TrafficCar");
        car.AddComponent<TrafficCar>().allWheels = Enumerable.Range(0, 4).Select(i => Obj("Wheel", car.transform).transform).ToArray();
        // The body moves under physics but is frozen in height and rotation, so it stays level on
        // the road.
        Body(car, false).constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
        Box(car, 2, 1, 2);
        return Prefab(car);
    }

    static void Walker(float x, float z)
    {
        GameObject walker = Obj("Walker", null, x, 0.5f, z, "NPC");
        walker.transform.localEulerAngles = new Vector3(0, -90, 0);
        walker.AddComponent<Animator>();
        walker.AddComponent<AnimalControl>().body = Obj("Model", walker.transform).transform;
        Box(walker, 0.5f, 1.8f, 0.5f, true);
    }

    static void Train()
    {
        GameObject train = Obj("Train", null, -40, 1, 200, "Train");
        train.transform.localEulerAngles = new Vector3(0, 90, 0);
        Body(train, true);
        // The train is turned 90° about y; its 20-long box is centred 8 back along local z.
        Box(train, 20, 3, 3, true).center = new Vector3(0, 0, -8);
        TrainControl control = train.AddComponent<TrainControl>();
        control.aud = train.AddComponent<AudioSource>();
        control.light = Obj("Light", train.transform).transform;
        // Six wagon bodies, all kinematic, at local z -3, -6 and on to -18.
        control.rigs = Enumerable.Range(1, 6).Select(i => Body(Obj("Wagon", train.transform, 0, 0, -3 * i), true)).ToArray();
    }

    static TouchControls Button(GameObject ui, string name)
    {
        GameObject button = Obj(name, ui.transform);
        button.AddComponent<ButtonExtision>();
        return button.AddComponent<TouchControls>();
    }

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        // With worldPositionStays false, the following localPosition is measured from the parent;
        // a null parent puts the object at the root.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static GameObject Prefab(GameObject go)
    {
        // Copies made by Instantiate stay inactive too, and the pools count an inactive object as
        // free.
        go.SetActive(false);
        return go;
    }

    static BoxCollider Box(GameObject go, float x, float y, float z, bool trigger = false)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(x, y, z);
        box.isTrigger = trigger;
        return box;
    }

    static Rigidbody Body(GameObject go, bool kinematic, bool gravity = false)
    {
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.isKinematic = kinematic;
        body.useGravity = gravity;
        return body;
    }

    /// <summary>Fills the component's public fields that are still null with blank objects named after the field.</summary>
    static void Fill(Component c, params string[] skip)
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // For an array field, the element type decides whether the field is filled.
            Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
            // Fields that are already set, named in skip, or not Unity objects (strings, numbers,
            // int arrays) are left alone.
            if (f.GetValue(c) != null || skip.Contains(f.Name) || !typeof(UnityEngine.Object).IsAssignableFrom(t)) continue;
            if (!f.FieldType.IsArray)
            {
                f.SetValue(c, Blank(t, f.Name, c.transform));
                continue;
            }
            // Arrays always get three blanks named after the field plus an index, such as coinPs0,
            // coinPs1 and coinPs2.
            Array items = Array.CreateInstance(t, 3);
            for (int i = 0; i < 3; i++) items.SetValue(Blank(t, f.Name + i, c.transform), i);
            f.SetValue(c, items);
        }
    }

    static object Blank(Type t, string name, Transform parent)
    {
        // Clips are created on their own, not as components.
        if (t == typeof(AudioClip)) return new AudioClip(name);
        GameObject go = Obj(name, parent);
        if (t == typeof(GameObject)) return go;
        if (t == typeof(Transform)) return go.transform;
        // Any other component type is added to a new child named after the field; a ParticleSystem
        // field coinPs gets a child "coinPs" with a ParticleSystem.
        return go.AddComponent(t);
    }
}
