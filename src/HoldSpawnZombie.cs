/*
 * On enable, shows the shred effect, plays the rise sound and spawns a pooled zombie at
 * positionSpawn. It then returns itself to SmartPool after four to six seconds, while the zombie
 * stays in play.
 */
using UnityEngine;

public class HoldSpawnZombie : MonoBehaviour
{
    public GameObject zombiePrefab;
    public Transform positionSpawn;
    public GameObject fx_Shred;

    private GameObject zombie;
    Transform player;

    void Awake()
    {
        player = GameObject.FindGameObjectWithTag(TagManagers.PlayerTag).transform;
    }

    void OnEnable()
    {
        fx_Shred.SetActive(true);
        AudioManager.Instance.PlayAudioZombieRise();
        zombie = SmartPool.Spawn(zombiePrefab, positionSpawn.position, Quaternion.identity);
        
        // A zombie left of the player gets x scale -1, matching LittleZombieController's facing.
        if (zombie.transform.position.x < player.position.x)
        {
            zombie.transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            zombie.transform.localScale = new Vector3(1, 1, 1);
        }

        zombie.GetComponent<SortingLayerBaseOnYAxis>().Initial(transform.position.y, TypeSorting.Initial);

        StartCoroutine(WaitDeactive());
    }

    System.Collections.IEnumerator WaitDeactive()
    {
        yield return new WaitForSeconds(Random.Range(4f, 6f));
        SmartPool.Despawn(gameObject);
    }
}
