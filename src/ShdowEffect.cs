/*
 * Each frame sets the child particle system's constant start rotation to minus the object's z
 * angle in radians, so new particles start counter-rotated against the object; curve modes are
 * left untouched.
 */
using UnityEngine;

public class ShdowEffect : MonoBehaviour
{
    public ParticleSystem ps;
    // Use this for initialization
    void Start()
    {
        ps = GetComponentInChildren<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        if (null != ps)
        {
            ParticleSystem.MainModule mm = ps.main;

            if (mm.startRotation.mode == ParticleSystemCurveMode.Constant)
            {
                mm.startRotation = -transform.eulerAngles.z * Mathf.Deg2Rad;
            }
        }
    }
}
