/*
 * Pulses a cursor marker and, after each frame's visuals, handles mouse and keyboard input: it
 * moves the cursor to the mouse, zooms and pans the camera, and toggles modes and presets. A left
 * click in create mode calls SpawnParticle. SpawnParticle instantiates the prefab at the cursor
 * and fills its Particle component from the menu's toggles and fields. Zoom and camera position
 * are bounded by the universe sizes in Physics.Settings. Instance gives static access once Start
 * has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it is null for code that reads it before this component's Start.
    /// </summary>
    public static Player Instance;

    public Transform Cursor;
    public SpriteRenderer CursorVFX;

    public GameObject ParticlePrefab;
    public Transform ParticleParent;
    public Sprite PositiveSprite;
    public Sprite NeutralSprite;
    public Sprite NegativeSprite;

    public Toggle ParticleCreateStrongNuclearForceActive;
    public Toggle ParticleCreateElectroMagneticForceActive;
    public InputField ParticleCreateMassField;
    public InputField ParticleCreateChargeField;
    public InputField ParticleCreateForceXField;
    public InputField ParticleCreateForceYField;
    public Toggle CreateModeActive;
    public Toggle DeleteModeActive;
    public GameObject ParticleCreateMenu;
    public Sprite DeleteSprite;

    /// <summary>
    /// True while the marker's alpha is rising, false while it is falling.
    /// </summary>
    private bool CursorAnimationFlip = true;
    /// <summary>
    /// Fourth root of the camera's orthographic size, kept at 1 or above; for example, Zoom 2 gives
    /// size 16.
    /// </summary>
    public float Zoom = 1f;
    public float CameraSpeed = 1f;

    private void Start()
    {
        Instance = this;
    }

    private void Update()
    {
        // Alpha moves 0.25 per second between about 0.1 and 0.5, so one rise takes roughly 1.6 s
        // and a full pulse about 3.2 s.
        if (CursorAnimationFlip)
        {
            CursorVFX.color = new Color(1f, 1f, 1f, CursorVFX.color.a + 0.25f * Time.deltaTime);
            if (CursorVFX.color.a > 0.5f)
            {
                CursorAnimationFlip = false;
            }
        }
        else
        {
            CursorVFX.color = new Color(1f, 1f, 1f, CursorVFX.color.a - 0.25f * Time.deltaTime);
            if (CursorVFX.color.a < 0.1f)
            {
                CursorAnimationFlip = true;
            }
        }
        ParticleCreateMenu.SetActive(CreateModeActive.isOn);
        CursorVFX.gameObject.SetActive(CreateModeActive.isOn || DeleteModeActive.isOn);
        // Delete mode wins when both toggles are on.
        if(DeleteModeActive.isOn)
        {
            CursorVFX.sprite = DeleteSprite;
        }
        else if (CreateModeActive.isOn)
        {
            // Only the exact texts "-1", "0" and "1" change the sprite; any other text, such as
            // "2", leaves the previous sprite in place.
            switch (ParticleCreateChargeField.text)
            {
                case "-1":
                    CursorVFX.sprite = NegativeSprite;
                    break;
                case "0":
                    CursorVFX.sprite = NeutralSprite;
                    break;
                case "1":
                    CursorVFX.sprite = PositiveSprite;
                    break;
            }
        }
        else
        {
            CursorVFX.sprite = null;
        }

        // Runs after the visuals, so a mode toggled by key this frame shows on screen one frame
        // later.
        GetInputs();
    }

    private void GetInputs()
    {
        // Maps the mouse pixel to world space around the camera: x/width runs 0..1, then spans
        // ±orthographicSize, widened by the camera's aspect; on a 4:3 screen at size 8 the left
        // screen edge lands 10.67 units left of the camera.
        Cursor.position = new Vector3((Input.mousePosition.x / Screen.width * Camera.main.orthographicSize * 2 - Camera.main.orthographicSize) * Camera.main.aspect + Camera.main.transform.position.x, Input.mousePosition.y / Screen.height * Camera.main.orthographicSize * 2 - Camera.main.orthographicSize + Camera.main.transform.position.y, 0);

        // Clicks at 600 pixels or more from the left edge are ignored.
        if (Input.GetMouseButtonDown(0) && Input.mousePosition.x < 600 && CreateModeActive.isOn)
        {
            SpawnParticle();
        }
        if (Input.GetKeyDown(KeyCode.P))
        {
            Physics.Settings.PausedToggle.isOn = !Physics.Settings.PausedToggle.isOn;
        }

        float scroll = Input.GetAxis("Mouse ScrollWheel");
        // Scrolling up lowers Zoom, which shrinks the orthographic size and zooms in.
        Zoom -= scroll;
        if (Zoom < 1)
            Zoom = 1;
        Camera.main.orthographicSize = Mathf.Pow(Zoom, 4);

        // When size would exceed UniverseHorizontalSize, Zoom is reset to its fourth root so the
        // next frame starts at the limit; for example, a limit of 81 gives Zoom 3.
        if (Mathf.Pow(Zoom, 4) > Physics.Settings.UniverseHorizontalSize)
        {
            Camera.main.orthographicSize = Physics.Settings.UniverseHorizontalSize;
            Zoom = Mathf.Pow(Physics.Settings.UniverseHorizontalSize, 0.25f);
        }

        if (Input.GetKey(KeyCode.W))
        {
            // Speed scales with Zoom^4, which equals the view size, so panning covers the same
            // share of the screen at any zoom. W overrides S, and D overrides A.
            Camera.main.transform.position += Vector3.up * Time.deltaTime * CameraSpeed * Mathf.Pow(Zoom, 4);
        }
        else if (Input.GetKey(KeyCode.S))
        {
            Camera.main.transform.position += Vector3.down * Time.deltaTime * CameraSpeed * Mathf.Pow(Zoom, 4);
        }
            if (Input.GetKey(KeyCode.D))
        {
            Camera.main.transform.position += Vector3.right * Time.deltaTime * CameraSpeed * Mathf.Pow(Zoom, 4);
        }
        else if (Input.GetKey(KeyCode.A))
        {
            Camera.main.transform.position += Vector3.left * Time.deltaTime * CameraSpeed * Mathf.Pow(Zoom, 4);
        }

        // Clamps only the camera centre to ±the universe sizes and keeps its z, so the view can
        // still extend past the edge.
        if(Camera.main.gameObject.transform.position.x > Physics.Settings.UniverseHorizontalSize)
        {
            Camera.main.gameObject.transform.position = new Vector3(Physics.Settings.UniverseHorizontalSize, Camera.main.gameObject.transform.position.y, Camera.main.gameObject.transform.position.z);
        }
        else if (Camera.main.gameObject.transform.position.x < -Physics.Settings.UniverseHorizontalSize)
        {
            Camera.main.gameObject.transform.position = new Vector3(-Physics.Settings.UniverseHorizontalSize, Camera.main.gameObject.transform.position.y, Camera.main.gameObject.transform.position.z);
        }
        if (Camera.main.gameObject.transform.position.y > Physics.Settings.UniverseVerticalSize)
        {
            Camera.main.gameObject.transform.position = new Vector3(Camera.main.gameObject.transform.position.x, Physics.Settings.UniverseVerticalSize, Camera.main.gameObject.transform.position.z);
        }
        else if (Camera.main.gameObject.transform.position.y < -Physics.Settings.UniverseVerticalSize)
        {
            Camera.main.gameObject.transform.position = new Vector3(Camera.main.gameObject.transform.position.x, -Physics.Settings.UniverseVerticalSize, Camera.main.gameObject.transform.position.z);
        }

        // The else means C wins if both keys go down in the same frame.
        if (Input.GetKeyDown(KeyCode.C))
        {
            CreateModeActive.isOn = !CreateModeActive.isOn;
        }
        else if (Input.GetKeyDown(KeyCode.V))
        {
            DeleteModeActive.isOn = !DeleteModeActive.isOn;
        }

        // These presets rewrite the fields every frame the key is held, and their charges match
        // the cursor-sprite cases above.
        if (Input.GetKey(KeyCode.E))
        {
            ParticleCreateMassField.text = "1";
            ParticleCreateChargeField.text = "-1";
        }
        else if (Input.GetKey(KeyCode.N))
        {
            ParticleCreateMassField.text = "1";
            ParticleCreateChargeField.text = "0";
        }
        else if (Input.GetKey(KeyCode.R))
        {
            ParticleCreateMassField.text = "1";
            ParticleCreateChargeField.text = "1";
        }
    }

    private void SpawnParticle()
    {
        // The clone is parented under ParticleParent and then moved to the cursor's world
        // position.
        GameObject ParticleObject = Instantiate(ParticlePrefab, ParticleParent);
        ParticleObject.transform.position = Cursor.position;
        SpriteRenderer View = ParticleObject.GetComponentInChildren<SpriteRenderer>();

        Particle script = ParticleObject.GetComponent<Particle>();
        // The menu toggles mean "force active", so the freeze flags are their inverse.
        script.FreezeStrongNuclearForce = !ParticleCreateStrongNuclearForceActive.isOn;
        script.FreezeElectroMagneticForce = !ParticleCreateElectroMagneticForceActive.isOn;
        // System.Convert parses with the current culture and throws FormatException on text that
        // is not a number.
        script.Mass = (float)System.Convert.ToDouble(ParticleCreateMassField.text);
        script.Charge = System.Convert.ToInt32(ParticleCreateChargeField.text);
        script.Force.x = (float)System.Convert.ToDouble(ParticleCreateForceXField.text);
        script.Force.y = (float)System.Convert.ToDouble(ParticleCreateForceYField.text);

        // The sprite follows the sign of the charge, so a charge of 3 still gets PositiveSprite.
        if (script.Charge > 0)
        {
            View.sprite = PositiveSprite;
        }
        else if (script.Charge < 0)
        {
            View.sprite = NegativeSprite;
        }
        else
        {
            View.sprite = NeutralSprite;
        }
    }
}
