/*
 * Destroys its GameObject once its ParticleSystem has no live particles left, or as soon as the
 * object is disabled.
 */
using UnityEngine;

public class ParticlesDestroy : MonoBehaviour
{
    private ParticleSystem ps;
    // Use this for initialization
    public void Start()
    {
        ps = GetComponent<ParticleSystem>();
    }

    private void OnDisable()
    {
        Destroy(gameObject);
    }

    public void Update()
    {
        // Without a ParticleSystem, the object is removed only through OnDisable.
        if (ps)
        {
            if (!ps.IsAlive())
            {
                Destroy(gameObject);
            }
        }
    }
}
