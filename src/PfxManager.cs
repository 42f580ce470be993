using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This is a persistent singleton that spawns particle prefabs by index.
/// </summary>
public class PfxManager : MonoBehaviour {

    // game objects list of particle systems that we can choose from in the editor
    [Tooltip("List of particle effects as game objects")]
    public List<GameObject> pfxGoList = new List<GameObject>();
    // list of actual particle systems
    private List<ParticleSystem> psList;

    public static PfxManager instance;

    // Named effects, valued as their indexes in pfxGoList.
    public enum Pfx { TIMESPAWN = 0, TIMEMOVE = 2, BACKFIXMOVE = 3 }

    void Awake()
    {
        psList = new List<ParticleSystem>();
        // if another instance already exists, destroy this one
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
        }
        else
        {   
            instance = this;
        }
        // convert Game Object lis to Particle System list
        foreach (GameObject go in pfxGoList)
        {
            if (go != null)
            {
                psList.Add(go.GetComponent<ParticleSystem>());
            }
        }

        DontDestroyOnLoad(gameObject);
    }

    public void PlayPfx(Pfx pfx, Vector3 spawnPos, bool looping = false, float duration = 1, Transform parent = null)
    {
        PlayPfx((int)pfx, spawnPos, looping, duration, parent);
    }

    public void PlayPfx(int pfxIndex, Vector3 spawnPos, bool looping = false, float duration = 1, Transform parent = null)
    {
        GameObject go = null;
        ParticleSystem pfx = null;

        // An index at or past the count is ignored.
        if (pfxIndex >= psList.Count) return;

        // get prefab ref from list
        pfx = psList[pfxIndex];

        // Duration and loop are written to the listed system before cloning, so the clone starts
        // with them.
        var main = pfx.main;
        main.duration = duration;
        main.loop = looping;

        // retrieve game object
        go = pfx.gameObject;
        GameObject pfxClone = null;

        if (parent == null)
        {
            // instantiate particle system
            pfxClone = Instantiate(go, spawnPos, Quaternion.identity);
        }

        else
        {
            // instantiate particle system
            pfxClone = Instantiate(go, spawnPos, Quaternion.identity, parent);
        }      

        // get particle effect time
        float pfxLifeTime = main.startLifetime.constant;

        // A looping effect is never destroyed here. A one-shot effect lives for duration plus
        // lifetime. For example, 1 + 0.5 gives 1.5 s.
        if (!looping)
        {
            // destroy with some timer
            Destroy(pfxClone, duration + pfxLifeTime);
        }        
    }
}
