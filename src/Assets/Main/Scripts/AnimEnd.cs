/*
 * Removes its own GameObject whenever the public AnimationEnd method is called.
 */
using UnityEngine;

public class AnimEnd : MonoBehaviour
{
    public void AnimationEnd()
    {
        Destroy(gameObject);
    }
}
