// The start: does the engine's part for the scripts in src/. It builds the scene their fields ask
// for, runs one frame a line of standard input (see README) and writes the screen as text.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// Reads standard input one line at a time, runs each line on a single Scene, and writes that scene
// as text after every line. Scene's constructor creates each object the scripts' fields expect. It
// wires the settings panel's toggles and fields to PhysicsSettings.UpdateSettings and brings the
// root live last. Run turns a line's words into Input state and field edits, then steps
// Engine.Frame. Show prints the pause icon, camera, cursor, particles and arrows, followed by the
// settings gizmos.
var scene = new Scene();
for (string line; (line = Console.ReadLine()) != null;)
{
    // A bad word can throw out of Run: a non-numeric frame count, or an unknown key name from
    // Enum.Parse. Only its message is printed, and the scene is still shown.
    try
    {
        scene.Run(line);
    }
    catch (Exception e)
    {
        Console.WriteLine(e.Message);
    }
    scene.Show();
}

public class Scene
{
    public readonly PhysicsSettings Settings;
    public readonly Player Player;
    /// <summary>
    /// Every object made through Make hangs under this root, so the single Engine.Add at the end of
    /// the constructor brings them all live.
    /// </summary>
    readonly GameObject root = new GameObject("Scene");

    /// The scene with the code's own defaults; the old scene's objects are taken out first.
    public Scene()
    {
        // Removes the live objects of any earlier Scene, so only this scene's particles and arrows
        // are found afterwards.
        Engine.NewScene();
        Camera.main = Make("Camera").AddComponent<Camera>();

        Settings = Make("Settings").AddComponent<PhysicsSettings>();
        // isOn is set in the initializer before the listener is attached, so building the panel
        // fires no UpdateSettings.
        Settings.PausedToggle = Toggle(true, Settings);
        Settings.StrongNuclearForceToggle = Toggle(true, Settings);
        Settings.ElectroMagenticToggle = Toggle(true, Settings);
        Settings.StrongNuclearForceMuliplierField = Field("1", Settings);
        Settings.CoulombConstantField = Field("1", Settings);
        Settings.TimeScaleField = Field("1", Settings);
        Settings.UniverseWidthField = Field("10", Settings);
        Settings.UniverseHeightField = Field("10", Settings);
        Settings.PauseIcon = Make("PauseIcon").AddComponent<Image>();
        Settings.UniverseBackground = Make("Background").transform;
        // Width 3 gives a scale of 6 in the tests, so 20 by 20 matches the default 10 by 10
        // universe.
        Settings.UniverseBackground.localScale = new Vector3(20, 20, 0);

        Player = Make("Player").AddComponent<Player>();
        Player.Cursor = Make("Cursor").transform;
        Player.CursorVFX = Make("CursorVFX", Player.Cursor).AddComponent<SpriteRenderer>();
        // Made without a parent, so it is not under root and never goes live: it gets no messages
        // and FindObjectsOfType skips it until Instantiate copies it.
        Player.ParticlePrefab = new GameObject("Particle");
        Player.ParticlePrefab.AddComponent<Particle>();
        // Copies keep this child, which is where Show and the tests read a particle's sprite with
        // GetComponentInChildren.
        new GameObject("View", Player.ParticlePrefab.transform).AddComponent<SpriteRenderer>();
        Player.ParticleParent = Make("Particles").transform;
        Player.PositiveSprite = new Sprite("Positive");
        Player.NeutralSprite = new Sprite("Neutral");
        Player.NegativeSprite = new Sprite("Negative");
        Player.DeleteSprite = new Sprite("Delete");
        // The Player's toggles and fields get no listener, so changing them fires nothing.
        Player.ParticleCreateStrongNuclearForceActive = Toggle(true);
        Player.ParticleCreateElectroMagneticForceActive = Toggle(true);
        Player.ParticleCreateMassField = Field("1");
        Player.ParticleCreateChargeField = Field("1");
        Player.ParticleCreateForceXField = Field("0");
        Player.ParticleCreateForceYField = Field("0");
        Player.CreateModeActive = Toggle(false);
        Player.DeleteModeActive = Toggle(false);
        Player.ParticleCreateMenu = Make("ParticleCreateMenu");

        // Nine arrows on a 5-unit grid from -5 to 5; the tests look them up by exact position.
        foreach (int x in new[] { -5, 0, 5 })
            foreach (int y in new[] { -5, 0, 5 })
            {
                var arrow = Make("Arrow").AddComponent<ElectricFieldDirection>();
                arrow.transform.position = new Vector3(x, y, 0);
                arrow.VFX = Make("VFX", arrow.transform).transform;
            }
        // Runs after every field is assigned, so each OnEnable sees a complete scene.
        Engine.Add(root);
    }

    GameObject Make(string name, Transform parent = null) => new GameObject(name, parent ?? root.transform);

    static Toggle Toggle(bool on, PhysicsSettings settings = null)
    {
        var toggle = new Toggle { isOn = on };
        if (settings != null)
            toggle.onValueChanged += settings.UpdateSettings;
        return toggle;
    }

    static InputField Field(string text, PhysicsSettings settings = null)
    {
        var field = new InputField { text = text };
        if (settings != null)
            field.onEndEdit += settings.UpdateSettings;
        return field;
    }

    /// Runs one line of input words (see README) for one frame, or N frames with *N.
    public void Run(string line)
    {
        // Scroll and pressed keys last only for this line's frames. The mouse position carries
        // over from earlier lines.
        int frames = 1;
        Input.scroll = 0;
        Input.down.Clear();
        foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            // The 2 limit keeps any later '=' inside the value.
            string[] parts = word.Split('=', 2);
            // The checks run in this order. "*N" sets the frame count, "scroll=" sets the wheel,
            // and any other name=value edits a field. "x,y" moves the mouse in pixels, and
            // anything else must be a KeyCode name; "370,300 Mouse0" moves the mouse, then clicks.
            if (word.StartsWith('*'))
                frames = int.Parse(word.Substring(1));
            else if (parts[0] == "scroll")
                Input.scroll = float.Parse(parts[1], CultureInfo.InvariantCulture);
            else if (parts.Length == 2)
                Type(parts[0], parts[1]);
            else if (word.Split(',') is [string x, string y])
                Input.mousePosition = new Vector3(float.Parse(x), float.Parse(y), 0);
            else
                Input.down.Add(Enum.Parse<KeyCode>(word));
        }
        // Every one of the N frames sees the same keys down, and the clicked particle is found
        // again in each frame.
        for (int i = 0; i < frames; i++)
            Engine.Frame(Input.GetMouseButtonDown(0) ? Clicked() : null);
    }

    /// A user types the text into the field, or clicks the toggle on or off; its event fires.
    void Type(string name, string text)
    {
        // Looks up a public field of that exact name on PhysicsSettings first, then on Player; a
        // name found on neither leaves target null.
        object target = typeof(PhysicsSettings).GetField(name)?.GetValue(Settings) ?? typeof(Player).GetField(name)?.GetValue(Player);
        try
        {
            // Any text but "on" turns the toggle off, and its event fires only if the value
            // changes.
            if (target is Toggle toggle)
                toggle.isOn = text == "on";
            else if (target is InputField field)
            {
                field.text = text;
                // Setting text alone fires nothing, so the edit is finished by invoking onEndEdit.
                field.onEndEdit?.Invoke();
            }
            else
                Console.WriteLine($"no toggle or field {name}");
        }
        catch (Exception e)
        {
            // A listener's exception, such as FormatException from unparsable text, is logged as
            // its type name and message instead of leaving Run.
            Debug.LogException(e);
        }
    }

    /// The particle within 0.5 world units of the point under the mouse, in the camera's view.
    GameObject Clicked()
    {
        float size = Camera.main.orthographicSize;
        Vector3 camera = Camera.main.transform.position;
        // Maps pixels to world units. At size 10 on 800x600 the aspect is 4/3, so pixel 430,330
        // gives x = (430/800*2-1)*10*4/3 = 1 and y = (330/600*2-1)*10 = 1.
        var point = new Vector3((Input.mousePosition.x / Screen.width * 2 - 1) * size * Camera.main.aspect + camera.x, (Input.mousePosition.y / Screen.height * 2 - 1) * size + camera.y, 0);
        // Distance uses Vector2, so z is ignored. No particle in range gives null, and the frame
        // then sends no OnMouseDown.
        return Object.FindObjectsOfType<Particle>().FirstOrDefault(p => Vector2.Distance(p.transform.position, point) <= 0.5f)?.gameObject;
    }

    /// Writes the screen as text.
    public void Show()
    {
        SpriteRenderer cursor = Player.CursorVFX;
        Console.WriteLine($"pause icon {Shows(Settings.PauseIcon.gameObject)} | camera {Camera.main.transform.position} size {Camera.main.orthographicSize:0.###} | cursor {Player.Cursor.position} {cursor.sprite?.name ?? "no sprite"} alpha {cursor.color.a:0.###} {Shows(cursor.gameObject)} | menu {Shows(Player.ParticleCreateMenu)} | background {Settings.UniverseBackground.localScale}");
        foreach (Particle p in Object.FindObjectsOfType<Particle>())
            Console.WriteLine($"particle at {p.transform.position} velocity {p.Velocity} mass {p.Mass} charge {p.Charge} {p.gameObject.GetComponentInChildren<SpriteRenderer>().sprite?.name}");
        foreach (ElectricFieldDirection arrow in Object.FindObjectsOfType<ElectricFieldDirection>())
            Console.WriteLine($"arrow at {arrow.transform.position} angle {arrow.transform.eulerAngles.z:0.#} length {arrow.VFX.localScale.x:0.###}");
        // Sent last, so any gizmo lines follow the particle and arrow lines.
        Engine.Send(Settings, "OnDrawGizmos");
    }

    static string Shows(GameObject obj) => obj.activeSelf ? "shows" : "hidden";
}
