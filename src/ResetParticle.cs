/*
 * Replays every ParticleSystem under this object, found once in Awake, each time the object is
 * enabled.
 */
using UnityEngine;

public class ResetParticle : MonoBehaviour {

    ParticleSystem[] particle;

    void Awake()
    {
        particle = GetComponentsInChildren<ParticleSystem>();
    }

    void OnEnable()
    {
        for(int i = 0; i < particle.Length; i++)
        {
            particle[i].Play(true);
        }
    }
}
