/*
 * Plays the particle effect on enable, then after timeAlive seconds detaches it from any parent
 * and returns it to SmartPool.
 */
using UnityEngine;

public class FX_FollowDeactive : MonoBehaviour
{

    bool isReset;
    public float timeAlive = 0.2f;
    void OnEnable()
    {
        // isReset is still true only when the object is re-enabled before the timer finished, for
        // example after a deactivated parent stopped the coroutine; the object is then detached
        // and despawned at once.
        if (isReset)
        {
            isReset = false;
            transform.SetParent(null);
            SmartPool.Despawn(gameObject);
            return;
        }
        GetComponent<ParticleSystem>().Play();
        StartCoroutine(DeactiveByTime(timeAlive));
        isReset = true;
    }

    System.Collections.IEnumerator DeactiveByTime(float time)
    {
        yield return new WaitForSeconds(time);
        transform.SetParent(null);
        isReset = false;
        SmartPool.Despawn(gameObject);
    }
}
