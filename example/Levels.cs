// The levels that the game names, built in code as Unity's scenes would hold them; art is blank placeholders.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Levels
{
    /// <summary>
    /// Each entry is a builder that Engine.Build calls to fill an empty scene. Track1 to Track7 all
    /// share the one Track builder, so the seven tracks are laid out alike. MainMenu_Big and
    /// MainMenu_Small build only the title layer, with no camera, for a 1024 × 768 and a 480 × 320
    /// layout.
    /// </summary>
    public static void Register()
    {
        Engine.levels["Splash"] = Splash;
        Engine.levels["MainMenu"] = MainMenu;
        Engine.levels["MainMenu_Big"] = () => Title(1024, 768);
        Engine.levels["MainMenu_Small"] = () => Title(480, 320);
        Engine.levels["Help_iOS"] = () => Screen<HelpScript>("Help");
        Engine.levels["Demo"] = () => Screen<DemoScript>("Demo");
        Engine.levels["TrackSelection"] = TrackSelection;
        Engine.levels["CarStore"] = CarStore;
        Engine.levels["Workshop"] = Workshop;
        for (int i = 1; i <= 7; i++) Engine.levels["Track" + i] = Track;
    }

    /// <summary>
    /// The parent is set before localPosition, so x, y and z are relative to the parent, or world
    /// coordinates when it is null.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var g = new GameObject(name);
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    /// <summary>
    /// Named makes a blank asset that carries only its name, which is all that Host.Show prints of
    /// textures and fonts.
    /// </summary>
    static T Add<T>(this GameObject g) where T : Component => g.AddComponent<T>();
    static T Named<T>(string name) where T : Object, new() => new T { name = name };

    /// <summary>
    /// Flags the object and all its descendants as prefabs, so Engine.Scene and the frame loop
    /// leave them out. Flagging after components are added still keeps Awake from them. During a
    /// level build, Engine holds every Awake until the builder returns and then skips prefab
    /// objects.
    /// </summary>
    static GameObject Prefab(GameObject g)
    {
        g.prefab = true;
        foreach (Transform child in g.transform) Prefab(child.gameObject);
        return g;
    }

    /// <summary>
    /// Tagged MainCamera, which is what Camera.main looks for; it stands at (0, 5, -15) with a
    /// FadeInOut holding a "Fade" texture.
    /// </summary>
    static GameObject Camera()
    {
        var g = Make("Main Camera", null, 0, 5, -15);
        g.tag = "MainCamera";
        g.Add<Camera>();
        g.Add<FadeInOut>().fadeOutTexture = Named<Texture2D>("Fade");
        return g;
    }

    static GUIText Text(string name, Transform parent = null)
    {
        return Make(name, parent).Add<GUIText>();
    }

    /// <summary>
    /// x and y are viewport fractions, and the inset is a 128 × 64 box centred on that point. At
    /// (0.5, 0.5) on a 1024 × 768 screen, GUITexture.HitTest covers x 448 to 576 and y 352 to 416.
    /// The texture takes the object's name unless another is given.
    /// </summary>
    static GUITexture Picture(string name, float x, float y, Transform parent = null, string texture = null)
    {
        var t = Make(name, parent, x, y).Add<GUITexture>();
        t.texture = Named<Texture>(texture ?? name);
        t.pixelInset = new Rect(-64, -32, 128, 64);
        return t;
    }

    /// <summary>
    /// A Picture carrying a script of type T. The picture's texture becomes the regular one, a
    /// texture named name plus "Over" becomes the other, and a "Click" AudioSource is added.
    /// listener, data and level are copied onto the script as given.
    /// </summary>
    static T Button<T>(string name, float x, float y, GameObject listener = null, string data = "", string level = "", Transform parent = null) where T : ButtonScript
    {
        var b = Picture(name, x, y, parent).gameObject.Add<T>();
        b.regular = b.guiTexture.texture;
        b.over = Named<Texture>(name + "Over");
        b.listener = listener;
        b.data = data;
        b.level = level;
        Sound(b.gameObject, "Click");
        return b;
    }

    static AudioSource Sound(GameObject g, string clip)
    {
        var a = g.Add<AudioSource>();
        a.clip = Named<AudioClip>(clip);
        return a;
    }

    static void Splash()
    {
        Camera();
        var splash = Picture("Splash", 0.5f, 0.5f);
        splash.gameObject.Add<SplashScreenScript>().splash = splash;
    }

    /// <summary>
    /// The Race, Store and Workshop buttons carry the level they lead to. Help, OpenFeint, AppStore
    /// and Android are handed to MainMenuScript, and only OpenFeint has a listener, the Menu
    /// object.
    /// </summary>
    static void MainMenu()
    {
        Camera();
        var menu = Make("Menu");
        var script = menu.Add<MainMenuScript>();
        menu.Add<OpenFeintScript>();
        menu.Add<SwitchGUIScript>().level = "MainMenu";
        Button<MenuItemScript>("Race", 0.5f, 0.6f, level: "TrackSelection");
        Button<MenuItemScript>("Store", 0.5f, 0.5f, level: "CarStore");
        Button<MenuItemScript>("Workshop", 0.5f, 0.4f, level: "Workshop");
        script.help = Button<MenuItemScript>("Help", 0.5f, 0.3f);
        script.openFeint = Button<MenuItemScript>("OpenFeint", 0.5f, 0.2f, menu).gameObject;
        var appStore = Button<MenuItemScript>("AppStore", 0.3f, 0.1f);
        appStore.link = "itms-apps://farm-kart";
        script.appStore = appStore.gameObject;
        var android = Button<MenuItemScript>("Android", 0.7f, 0.1f);
        android.link = "market://details?id=farm.kart";
        script.android = android.gameObject;
    }

    // the device's GUI layer of the main menu, laid out for a screen of width x height
    static void Title(float width, float height)
    {
        var title = Picture("Title", 0.5f, 0.8f).gameObject.Add<AutoScale>();
        title.screenWidth = width;
        title.screenHeight = height;
        var caption = Text("Caption").gameObject.Add<AutoScaleFont>();
        caption.guiText.text = "Farm Kart";
        caption.guiText.pixelOffset = new Vector2(0, -40);
        caption.screenWidth = width;
        caption.screenHeight = height;
        // The three arrays line up by index, one entry each for the 1x and the 2x font and
        // material.
        caption.ratios = new[] { 1f, 2f };
        caption.fonts = new[] { Named<Font>("Caption1x"), Named<Font>("Caption2x") };
        caption.materials = new[] { Named<Material>("Caption1x"), Named<Material>("Caption2x") };
    }

    static void Screen<T>(string name) where T : Component
    {
        Camera();
        Picture(name, 0.5f, 0.5f).gameObject.Add<T>();
    }

    /// <summary>
    /// Track textures Track1 to Track7 are added with an availability flag that is true while i is
    /// below 7, so the seventh is marked unavailable. Both arrows and the Race button have the
    /// Tracks object as listener.
    /// </summary>
    static void TrackSelection()
    {
        Camera();
        var tracks = Picture("Tracks", 0.5f, 0.5f).gameObject;
        var selection = tracks.Add<TrackSelection>();
        for (int i = 1; i <= 7; i++)
        {
            selection.tracks.Add(Named<Texture>("Track" + i));
            selection.avaliable.Add(i < 7);
        }
        Button<ButtonScript>("LeftArrow", 0.1f, 0.5f, tracks);
        Button<ButtonScript>("RightArrow", 0.9f, 0.5f, tracks);
        selection.raceButton = Button<ButtonScript>("Race", 0.5f, 0.1f, tracks).gameObject;
    }

    /// <summary>
    /// Four car prefabs are copied into a row at x = i × 8 − 12, that is −12, −4, 4 and 12, turned
    /// 180 degrees about y and renamed Car0 to Car3. The store takes the first wheel prefab, and
    /// its three buttons report to the Store object.
    /// </summary>
    static void CarStore()
    {
        Camera().Add<CarStoreCamera>();
        var store = Make("Store").Add<CarStoreScript>();
        store.gameObject.Add<OpenFeintScript>();
        store.cars = CarPrefabs().Select((prefab, i) =>
        {
            var car = (GameObject)Object.Instantiate(prefab, new Vector3(i * 8 - 12, 0, 0), Quaternion.Euler(0, 180, 0));
            car.name = "Car" + i;
            return car;
        }).ToArray();
        store.wheelPrefab = WheelPrefabs()[0];
        store.moneyGUI = Text("Money");
        store.priceGUI = Text("Price");
        store.resultGUI = Text("Result");
        store.buy = Button<ButtonScript>("Buy", 0.5f, 0.1f, store.gameObject).gameObject;
        store.prev = Button<ButtonScript>("Prev", 0.1f, 0.5f, store.gameObject).gameObject;
        store.next = Button<ButtonScript>("Next", 0.9f, 0.5f, store.gameObject).gameObject;
    }

    /// <summary>
    /// Five item buttons sit along y 0.2, from x 0.2 in steps of 0.15 up to 0.8, and each has a
    /// Plus picture 0.05 to the right of it and above it. Level0 to Level6 give seven upgrade
    /// textures.
    /// </summary>
    static void Workshop()
    {
        Camera();
        var workshop = Make("Workshop", null, 0, 0, 5).Add<WorkshopScript>();
        workshop.gameObject.Add<OpenFeintScript>();
        workshop.carPrefabs = CarPrefabs();
        workshop.wheelPrefabs = WheelPrefabs();
        for (int i = 0; i < 5; i++)
        {
            workshop.items.Add(Button<ButtonScript>("Item" + i, 0.2f + i * 0.15f, 0.2f, workshop.gameObject).guiTexture);
            workshop.pluses.Add(Picture("Plus" + i, 0.25f + i * 0.15f, 0.25f, texture: "Plus"));
        }
        for (int i = 0; i < 7; i++) workshop.upgrades.Add(Named<Texture>("Level" + i));
        workshop.priceGUI = Text("Price");
        workshop.moneyGUI = Text("Money");
    }

    /// <summary>
    /// Each call builds a fresh set of four prefabs, Car0 to Car3, so every level that calls it
    /// gets its own.
    /// </summary>
    static List<GameObject> CarPrefabs() => Enumerable.Range(0, 4).Select(i => Prefab(Car("Car" + i))).ToList();

    /// <summary>
    /// Six wheel prefabs, each with a child renderer 0.2 along x whose material is Tyre0 to Tyre5.
    /// </summary>
    static List<GameObject> WheelPrefabs() => Enumerable.Range(0, 6).Select(i =>
    {
        var wheel = Make("Wheel" + i);
        wheel.Add<WheelBehaviour>();
        Make("Wheel", wheel.transform, 0.2f).Add<Renderer>().material = Named<Material>("Tyre" + i);
        return Prefab(wheel);
    }).ToList();

    /// <summary>
    /// A car whose box is 2 × 2 × 4 centred one unit up, so at y = 0 it spans y 0 to 2 and z −2 to
    /// 2. Its four wheel colliders sit at x ±1 and z ±1.3. Physics leaves wheel colliders out of
    /// its boxes, so the body box alone touches other boxes. Host.Show reads the FL wheel.
    /// </summary>
    static GameObject Car(string name)
    {
        var car = Make(name);
        Sound(car, "Engine");
        car.Add<Rigidbody>();
        var box = car.Add<Collider>();
        box.center = new Vector3(0, 1, 0);
        box.size = new Vector3(2, 2, 4);
        car.Add<NeverTurn>();
        var body = Make("Body", car.transform);
        body.Add<Renderer>();
        body.Add<CarColorScript>().colors = new[] { "Red", "Blue", "Yellow", "Green" }.Select(Named<Material>).ToList();
        var wheels = Make("WheelColliders", car.transform);
        foreach (var (wheel, x, z) in new[] { ("FL", -1f, 1.3f), ("FR", 1f, 1.3f), ("BL", -1f, -1.3f), ("BR", 1f, -1.3f) })
            Make(wheel, wheels.transform, x, 0.5f, z).Add<WheelCollider>().radius = 0.4f;
        var pilot = Make("Pilot", car.transform, 0, 1, 0);
        pilot.Add<Renderer>();
        pilot.Add<Animation>();
        pilot.Add<PilotBehaviour>();
        Make("Lawn", car.transform).Add<ParticleEmitter>();
        car.Add<ShadowScript>().shadow = Make("Shadow", car.transform);
        return car;
    }

    /// <summary>
    /// A trigger box half a unit wide whose type is its own name. ProjectileBehaviour moves it
    /// speed units a second along its forward, so the Tomato at 20 flies and the Egg at 0 stays
    /// where it is placed.
    /// </summary>
    static GameObject Projectile(string name, float speed)
    {
        var g = Make(name);
        var box = g.Add<Collider>();
        box.isTrigger = true;
        box.size = new Vector3(0.5f, 0.5f, 0.5f);
        var projectile = g.Add<ProjectileBehaviour>();
        projectile.type = name;
        projectile.speed = speed;
        return Prefab(g);
    }

    /// <summary>
    /// A trigger box 4 high, centred 2 up, so it runs from the object's y to 4 above it; the tag is
    /// the name unless one is given.
    /// </summary>
    static Collider Zone(string name, float x, float z, float width, float depth, Transform parent = null, string tag = null)
    {
        var g = Make(name, parent, x, 0, z);
        g.tag = tag ?? name;
        var box = g.Add<Collider>();
        box.center = new Vector3(0, 2, 0);
        box.size = new Vector3(width, 4, depth);
        box.isTrigger = true;
        return box;
    }

    /// <summary>
    /// The Game object must keep that name, because AnimalBehaviour and CameraBehaviour find it
    /// with GameObject.Find("Game"). The race GUI, the traffic light and the end-of-race panel are
    /// all built hidden; EndRaceScript.ShowResults turns on the panel's children.
    /// </summary>
    static void Track()
    {
        var camera = Camera();
        camera.Add<Animation>();
        camera.Add<CameraBehaviour>();

        var game = Make("Game");
        var race = game.Add<RaceScript>();
        Sound(game, "Music");
        race.carPrefabs = CarPrefabs();
        race.wheelPrefabs = WheelPrefabs();
        race.tomatoPrefab = Projectile("Tomato", 20);
        race.eggPrefab = Projectile("Egg", 0);
        race.pilots = new[] { "Farmer", "Granny", "Boy", "Girl" }.Select(Named<Material>).ToList();
        race.collisionClip = Named<AudioClip>("Collision");
        race.skidClip = Named<AudioClip>("Skid");
        race.shootClip = Named<AudioClip>("Shoot");
        race.shootedClip = Named<AudioClip>("Hit");
        race.turboClip = Named<AudioClip>("Turbo");
        race.pause = Button<ButtonScript>("Pause", 0.95f, 0.95f, level: "MainMenu", parent: game.transform).gameObject;
        // An inactive pause button is left out of Engine.Scene, so Host.Show does not list it.
        race.pause.active = false;

        var gui = Make("RaceGUI");
        race.gameRaceGUI = gui;
        race.position = Text("Position", gui.transform);
        race.lapGUI = Text("Lap", gui.transform);
        race.lapTime = new[] { Text("LapTime1", gui.transform), Text("LapTime2", gui.transform), Text("LapTime3", gui.transform) };
        race.eggsGUI = Text("Eggs", gui.transform);
        race.tomatoesGUI = Text("Tomatoes", gui.transform);
        race.worngWaySing = Picture("WrongWay", 0.5f, 0.7f, gui.transform);
        Button<ButtonScript>("Brake", 0.1f, 0.1f, game, "Brake", parent: gui.transform);
        Button<ButtonScript>("Shoot", 0.9f, 0.1f, game, "Shoot", parent: gui.transform);
        Button<ButtonScript>("Bomb", 0.9f, 0.3f, game, "DropGranade", parent: gui.transform);
        // The children are made inactive after they are built, so Engine.Scene and Host.Show skip
        // them until something activates them.
        foreach (Transform child in gui.transform) child.gameObject.active = false;

        var light = Picture("TrafficLight", 0.5f, 0.8f, texture: "Off");
        light.enabled = false;
        var lights = light.gameObject.Add<TrafficLightBehaviour>();
        lights.red = Named<Texture>("Red");
        lights.yellow = Named<Texture>("Yellow");
        lights.green = Named<Texture>("Green");
        lights.trafficLightWait = Sound(light.gameObject, "Wait");
        lights.trafficLightStart = Sound(light.gameObject, "Start");

        var end = race.endRace = Make("EndRace").Add<EndRaceScript>();
        end.moneyGUI = Text("Money", end.transform);
        end.chickenBonusGUI = Text("ChickenBonus", end.transform);
        end.pigBonusGUI = Text("PigBonus", end.transform);
        end.victoryBonusGUI = Text("VictoryBonus", end.transform);
        end.totalGUI = Text("Total", end.transform);
        Button<ButtonScript>("Continue", 0.5f, 0.1f, level: "MainMenu", parent: end.transform);
        foreach (Transform child in end.transform) child.gameObject.active = false;

        // a loop: the finish line behind the start, then north, east and south
        var checkpoints = Make("Checkpoints").transform;
        // Checkpoint_0 lies across the start at z −10, 30 wide in x and 2 deep. Checkpoint_2 at x
        // 60 is turned the other way, 2 wide and 30 deep, so it spans z 45 to 75.
        Zone("Checkpoint_0", 0, -10, 30, 2, checkpoints, "Checkpoint");
        Zone("Checkpoint_1", 0, 60, 30, 2, checkpoints, "Checkpoint");
        Zone("Checkpoint_2", 60, 60, 2, 30, checkpoints, "Checkpoint");
        Zone("Checkpoint_3", 60, -10, 30, 2, checkpoints, "Checkpoint");
        // The floor is 400 × 400 and one unit thick, centred half a unit down so its top is at y
        // 0. Without a Rigidbody, it only reports contacts with bodies.
        var floor = Make("Floor", null, 0, -0.5f, 0);
        floor.tag = "Floor";
        floor.Add<Collider>().size = new Vector3(400, 1, 400);
        Zone("Lawn", 30, 20, 10, 10);
        Zone("Reduce", 30, 40, 10, 10);
        foreach (var (animal, z) in new[] { ("Chicken", 20f), ("Pig", 40f) })
        {
            // Animals are solid 1 × 1 boxes, so a car gets OnCollisionEnter rather than a trigger
            // message. Their tag, Chicken or Pig, is what AnimalBehaviour sends on.
            var box = Zone(animal, -30, z, 1, 1);
            box.isTrigger = false;
            box.gameObject.Add<AnimalBehaviour>();
        }
    }
}
