/*
 * Each frame, turns this object along the local electric field and scales VFX's x by fifty times
 * the field strength.
 */
using UnityEngine;

public class ElectricFieldDirection : MonoBehaviour
{
    public Transform VFX;

    // Update is called once per frame
    void Update()
    {
        Vector2 E = Physics.GetFieldVector (transform.position);
        transform.eulerAngles = new Vector3 (0, 0, Mathf.Atan2 (E.y, E.x) * Mathf.Rad2Deg);
        VFX.localScale = new Vector3 (E.magnitude * 50, 1, 1);
    }
}
