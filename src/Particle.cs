/*
 * A simulated charged body that registers with the static Physics simulation while enabled and
 * leaves it when disabled. Each fixed step, unless paused, it sums the electromagnetic and strong
 * nuclear forces from Physics, scales them by the time setting, updates velocity and position,
 * then clamps position to the universe bounds. It relies on Physics.Settings having been assigned
 * before its first FixedUpdate.
 */
using UnityEngine.UI;
using UnityEngine;


public class Particle : MonoBehaviour
{
    void OnEnable() {
        Physics.AddParticleToSimulation (this);
    }
    void OnDisable() {
        Physics.RemoveParticleFromSimulation (this);
    }

    public Vector3 Velocity = Vector3.zero;
    public float Mass;
    public int Charge;
    public Vector3 Force = Vector3.zero;
    public bool FreezeMovement;
    public bool FreezeElectroMagneticForce;
    public bool FreezeStrongNuclearForce;


    void FixedUpdate()
    {
        if (Physics.Settings.Paused)
            return;
        // Force starts this step at zero because the end of the previous step clears it.
        Force += Physics.CalculateElectroMagneticForces (this);
        Force += Physics.CalculateStrongNuclearForces (this);

        // Force per mass gives the velocity change; for example Force 2, Time 0.5 and Mass 4 add
        // 0.25 to velocity.
        Force *= Physics.Settings.Time;
        Velocity += Force / Mass;

        // A frozen particle stays put, but its velocity still accumulates and the border clamp
        // below still applies.
        if(!FreezeMovement)
            transform.position += Velocity * Physics.Settings.Time;

        // World Borders
        if (transform.position.x > Physics.Settings.UniverseHorizontalSize){
            // Snapping to the wall and zeroing that velocity component stops the particle at the
            // border instead of bouncing it back.
            transform.position = new Vector3 (Physics.Settings.UniverseHorizontalSize, transform.position.y, transform.position.z);
            Velocity.x = 0;
        }
        else if (transform.position.x < -Physics.Settings.UniverseHorizontalSize) {
            transform.position = new Vector3 (-Physics.Settings.UniverseHorizontalSize, transform.position.y, transform.position.z);
            Velocity.x = 0;
        }
        if (transform.position.y > Physics.Settings.UniverseVerticalSize) {
            transform.position = new Vector3 (transform.position.x, Physics.Settings.UniverseVerticalSize, transform.position.z);
            Velocity.y = 0;
        }
        else if (transform.position.y < -Physics.Settings.UniverseVerticalSize) {
            transform.position = new Vector3 (transform.position.x, -Physics.Settings.UniverseVerticalSize, transform.position.z);
            Velocity.y = 0;
        }

        // Clearing here keeps one step's forces from carrying into the next.
        Force = Vector3.zero;
    }



    // Other
    void OnMouseDown () {
        Debug.Log ("Clicked");
        // A left click while delete mode is on removes the particle; OnDisable then drops it from
        // the simulation.
        if (Input.GetMouseButton (0) && Player.Instance.DeleteModeActive.isOn)
            Destroy (gameObject);
    }
}
