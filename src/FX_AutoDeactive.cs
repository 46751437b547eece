/*
 * Plays the particle system on each enable, optionally plays the bomb explosion sound, and returns
 * the object to SmartPool after timeAlive seconds.
 */
using UnityEngine;

public class FX_AutoDeactive : MonoBehaviour
{

	public bool explosionSound;
	public float timeAlive = 0.2f;

    void OnEnable()
    {
        GetComponent<ParticleSystem>().Play();
		if(explosionSound)
		{
			AudioManager.Instance.PlayExplosionBomb();
		}
		StartCoroutine(DeactiveByTime(timeAlive));
    }

    System.Collections.IEnumerator DeactiveByTime(float time)
    {
        yield return new WaitForSeconds(time);
        SmartPool.Despawn(gameObject);
    }
}
