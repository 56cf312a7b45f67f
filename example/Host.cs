// The example host: does the loader's and the game's part for the mod. It loads the mod as the loader
// does, sets up the scene the mod looks for, and runs a frame after each command read from standard
// input, printing the overlay's numbered controls and the scene's state.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using MelonLoader;
using ModThatIsNotMod.BoneMenu;
using StressLevelZero;
using StressLevelZero.Props.Weapons;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

/// <summary>
/// Keeps references to the objects it builds so that State and the tests can read what the mod
/// changed, since the mod finds these objects on its own through the scene.
/// </summary>
public class Host
{
    public MelonMod mod;
    public RigScreenOptions screen;
    public ThirdPersonCameraController thirdPerson;
    public Data_Manager dataManager;
    public Transform geoGrp;
    public Transform head;
    public FlyingGun[] guns;
    public PostProcessLayer layer;
    public PostProcessVolume volume;
    /// <summary>
    /// Created under geoGrp by BuildScene; State reports their activeInHierarchy in this order,
    /// e.g. "head True,True,True".
    /// </summary>
    static readonly string[] headParts = { "brett_face", "brett_hairCap", "brett_hairCards" };

    public static void Main()
    {
        var host = new Host();
        host.Start();
        host.LoadScene();
        Console.WriteLine(host.State());
        string line;
        // Stops at end of input, when ReadLine gives null, or when Command returns false for
        // "quit".
        while ((line = Console.ReadLine()) != null && host.Command(line)) { }
    }

    // Loads the mod as the loader does: its assembly, the MelonInfo attribute, the class that it names.
    public void Start()
    {
        // Makes float parsing in "set" and number formatting in State use a dot on every machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The menu root is static, so the entries from an earlier Start are cleared before the mod
        // registers its own.
        MenuManager.root.elements.Clear();
        // A fixed step keeps per-frame movement repeatable; the follow test computes its expected
        // rotation from this value.
        Time.deltaTime = 1 / 60f;
        var info = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "CameraV1.dll")).GetCustomAttribute<MelonInfoAttribute>();
        Console.WriteLine($"Loaded {info.Name} {info.Version} by {info.Author}");
        mod = (MelonMod)Activator.CreateInstance(info.SystemType);
        mod.OnApplicationStart();
        // Prints each function's full path, which is what a "menu" command takes.
        PrintMenu(MenuManager.root, "");
    }

    public void LoadScene()
    {
        BuildScene();
        // Built first so the mod's scene-load handler sees the new objects.
        mod.OnSceneWasLoaded(1, "Example");
    }

    // Replaces the scene's objects with the ones the game's scene holds.
    public void BuildScene()
    {
        // Reloading would otherwise leave two of every object for the mod's search to find.
        GameObject.scene.Clear();
        var rig = new GameObject("[RigManager (Default Brett)]").transform;
        // Each Child call adds one level, so geoGrp ends four levels under the rig with the head
        // parts below it.
        geoGrp = Child(Child(Child(rig, "[SkeletonRig (GameWorld Brett)]"), "Brett@neutral"), "geoGrp");
        foreach (var part in headParts) Child(geoGrp, part);
        head = Child(rig, "Head");
        head.position = new Vector3(0, 1.7f, 0);
        head.rotation = new Quaternion(0, 0.383f, 0, 0.924f);
        // Together with the screen camera this makes two cameras, so State prints two fov values.
        Add<Camera>("Main Camera").gameObject.tag = "MainCamera";
        screen = Add<RigScreenOptions>("[Screen]");
        screen.cam = Add<Camera>("Screen Camera");
        screen.cam.fieldOfView = 90;
        screen.cam.transform.position = new Vector3(3, 2, -4);
        thirdPerson = Add<ThirdPersonCameraController>("Third Person Camera");
        // These values are what the third-person reset control restores, as State shows
        // "0.5,0.3,-2,5,3".
        thirdPerson.rightDistance = 0.5f;
        thirdPerson.upDistance = 0.3f;
        thirdPerson.camDistance = -2;
        thirdPerson.moveSpeed = 5;
        thirdPerson.rotateLookSpeed = 3;
        dataManager = Add<Data_Manager>("Data Manager");
        // Two guns share one name, so State shows whether a change reached every gun, e.g. "guns
        // 7,7".
        guns = new[] { Add<FlyingGun>("Nimbus Gun"), Add<FlyingGun>("Nimbus Gun") };
        foreach (var gun in guns) gun.maxSpeed = 1;
        layer = Add<PostProcessLayer>("Post Process Layer");
        volume = Add<PostProcessVolume>("Post Process Volume");
    }

    // Takes the command's input and runs one frame; false once the command is quit.
    public bool Command(string line)
    {
        var text = line.Trim();
        var words = text.Split(' ');
        // number is false when there is no second word, so "click" alone falls through to the
        // unknown-command message.
        bool numbered = int.TryParse(words.Length > 1 ? words[1] : "", out int number);
        // Returns before Frame, so quit runs no frame.
        if (text == "quit") return false;
        // The key counts as pressed for this frame only, since Frame clears keysDown.
        if (text == "right") Input.keysDown.Add(KeyCode.Mouse1);
        else if (words[0] == "click" && words.Length == 2 && numbered) GUILayout.queued[number] = 0;
        else if (words[0] == "set" && words.Length == 3 && numbered && float.TryParse(words[2], out float value)) GUILayout.queued[number] = value;
        else if (words[0] == "menu") Select(text.Substring(4).Trim());
        else if (text == "load") LoadScene();
        else if (text != "") Console.WriteLine("Unknown command: " + line);
        // Every command except quit, including an empty or unknown one, runs exactly one frame.
        Frame();
        return true;
    }

    void Frame()
    {
        // Cleared first so the printed numbers cover only what this frame drew.
        GUILayout.drawn.Clear();
        mod.OnUpdate();
        mod.OnGUI();
        // Cleared after OnGUI, so a queued click or value reaches only this frame's controls.
        GUILayout.queued.Clear();
        Input.keysDown.Clear();
        // Numbered from 1, the same numbers "click" and "set" take.
        for (int i = 0; i < GUILayout.drawn.Count; i++) Console.WriteLine($"{i + 1}. {GUILayout.drawn[i]}");
        Console.WriteLine(State());
    }

    /// <summary>
    /// One line per frame; the fov list covers every Camera in the scene.
    /// </summary>
    public string State() =>
        $"mode {screen.m_Options.cameraMode}; fov {string.Join(",", UnityEngine.Object.FindObjectsOfType<Camera>().Select(c => c.fieldOfView))}; " +
        $"guns {string.Join(",", guns.Select(g => g.maxSpeed))}; post {layer.enabled},{volume.enabled}; " +
        $"head {string.Join(",", headParts.Select(p => geoGrp.Find(p).gameObject.activeInHierarchy))}; " +
        $"third person {thirdPerson.enabled} {thirdPerson.rightDistance},{thirdPerson.upDistance},{thirdPerson.camDistance},{thirdPerson.moveSpeed},{thirdPerson.rotateLookSpeed}; " +
        $"screen camera {screen.cam.transform.position} {screen.cam.transform.rotation}";

    // Runs the menu's function element at a path such as "A/B/C".
    void Select(string path)
    {
        MenuElement element = MenuManager.root;
        // A segment that hits a non-category gives null through "as", and null stays null for
        // later segments; among equal names the first wins.
        foreach (var name in path.Split('/')) element = (element as MenuCategory)?.elements.FirstOrDefault(e => e.displayText == name);
        // A path that ends at a category or at nothing prints the unknown-path message.
        if (element is FunctionElement function) function.action();
        else Console.WriteLine("Unknown menu path: " + path);
    }

    static void PrintMenu(MenuCategory category, string path)
    {
        foreach (var element in category.elements)
        {
            if (element is MenuCategory sub) PrintMenu(sub, path + sub.displayText + "/");
            else Console.WriteLine("Menu: " + path + element.displayText);
        }
    }

    /// <summary>
    /// Each component gets its own GameObject with the given name, the name the mod searches for.
    /// </summary>
    static T Add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    /// <summary>
    /// Returns the new child so calls can be nested to build a path of levels.
    /// </summary>
    static Transform Child(Transform parent, string name)
    {
        var child = new GameObject(name).transform;
        child.parent = parent;
        return child;
    }
}
