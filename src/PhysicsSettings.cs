/*
 * Holds the simulation's tunable values as a scene component and publishes itself as
 * Physics.Settings on Start. UpdateSettings copies the UI toggles and input fields into those
 * values, resizes the background to the new bounds and shows the pause icon while paused. The
 * universe sizes are half-extents, so the background and gizmo are twice as wide and tall.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

public class PhysicsSettings : MonoBehaviour
{
    // Settings
    public float Time = 1;
    public float CoulombConstant = 1;
    public float StrongNuclearForceMultiplier = 1;
    public float UniverseHorizontalSize = 10;
    public float UniverseVerticalSize = 10;
    /// <summary>
    /// Starts paused, so particles do not move until UpdateSettings reads the toggle as off.
    /// </summary>
    public bool Paused = true;
    public bool ElectroMagneticForce = true;
    public bool StrongNuclearForce = true;

    public Toggle PausedToggle;
    public Toggle StrongNuclearForceToggle;
    public Toggle ElectroMagenticToggle;
    public InputField StrongNuclearForceMuliplierField;
    public InputField CoulombConstantField;
    public InputField TimeScaleField;
    public InputField UniverseWidthField;
    public InputField UniverseHeightField;
    public Image PauseIcon;
    public Transform UniverseBackground;


    void Start() {
        Physics.Settings = this;
    }

    public void UpdateSettings() {
        Paused = PausedToggle.isOn;
        StrongNuclearForce = StrongNuclearForceToggle.isOn;
        ElectroMagneticForce = ElectroMagenticToggle.isOn;
        StrongNuclearForceMultiplier = (float)Convert.ToDouble (StrongNuclearForceMuliplierField.text);
        CoulombConstant = (float)Convert.ToDouble (CoulombConstantField.text);
        Time = (float)Convert.ToDouble (TimeScaleField.text);
        UniverseHorizontalSize = (float)Convert.ToDouble (UniverseWidthField.text);
        UniverseVerticalSize = (float)Convert.ToDouble (UniverseHeightField.text);
        // Width 10 and height 6 scale the background to 20 by 12, matching the clamp range in
        // Particle.
        UniverseBackground.localScale = new Vector3 (UniverseHorizontalSize * 2, UniverseVerticalSize * 2, 0);

        PauseIcon.gameObject.SetActive (Paused);
    }

    void OnDrawGizmos() {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube (Vector3.zero, new Vector3 (UniverseHorizontalSize*2, UniverseVerticalSize*2, 0));
    }
}
