/*
 * Spawns enemies and obstacles around a moving point. Start flattens the designer lists into
 * weighted pools, in which each prefab appears as many times as its probability. It then adds
 * entries that depend on the mission, shows fences and may place a boss. Update runs two
 * independent spawners that share the pools and centerSpawn: a timed batch of zombies while the
 * player object is active, and one obstacle each time this object has moved distanceSpawnItems to
 * the right. Each pick is a uniform index into a pool, so weights come only from repeated entries.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class EnemySpawnController : MonoBehaviour
{
	public Transform centerSpawn;

	/// <summary>
	/// Weighted pool: a prefab with probability 3 is listed three times, so a uniform index picks
	/// it three times as often as one with probability 1.
	/// </summary>
	private List<GameObject> validateListZombies;
	private List<GameObject> validateListObstacles;
	/// <summary>
	/// Obstacle entries reuse the prefabZombie field for their prefab.
	/// </summary>
	public List<ElementSpawnProbability> listZombies;
	public List<ElementSpawnProbability> listObstacles;

	/// <summary>
	/// A batch fires once Time.time passes timeStartSpawn plus timeWaitSpawn; timeStartSpawn begins
	/// at 0, so the first wait counts from the start of play.
	/// </summary>
	private float timeWaitSpawn;
	private float timeStartSpawn;

	/// <summary>
	/// Both limits are min and max offsets from centerSpawn, so the default area is 18 units wide
	/// and 4 tall around it.
	/// </summary>
	public Vector2 limitVertical = new Vector2(-2f, 2f);
	public Vector2 limitHorizontal = new Vector2(-9f, 9f);
	public float distanceSpawnItems = 10f;
	/// <summary>
	/// Seconds between batches, drawn as a float in this inclusive range.
	/// </summary>
	public Vector2 limitTimeSpawn = new Vector2(2f, 7f);

	/// <summary>
	/// Batch sizes come from the integer Random.Range, whose upper bound is exclusive, so 1 and 5
	/// give one to four zombies per batch.
	/// </summary>
	public int MaxSpawn = 5;
	public int MinSpawn = 1;
	public GameObject bigZombie;
	public GameObject gunZombie;
	public GameObject bossZombie;
	public GameObject redBox;
	public GameObject gasBox;
	public GameObject machine;
	public GameObject longFence;
	public GameObject rightFence;

	/// <summary>
	/// The x position of this object when the last obstacle was placed.
	/// </summary>
	private float lastSpawn;

	void Start()
	{
		validateListZombies = new List<GameObject>();
		validateListObstacles = new List<GameObject>();

		for (int i = 0; i < listZombies.Count; i++)
		{
			// An entry with probability 0 or less adds nothing to the pool.
			for (int j = 0; j < listZombies[i].probability; j++)
			{
				validateListZombies.Add(listZombies[i].prefabZombie);
			}
		}
		for (int i = 0; i < listObstacles.Count; i++)
		{
			for (int j = 0; j < listObstacles[i].probability; j++)
			{
				validateListObstacles.Add(listObstacles[i].prefabZombie);
			}
		}

		// Destroy-target missions add their target once to the obstacle pool, when targetName
		// names a box.
		if (MissionManager.missionData.currentMissionType == MissionData.MISSION_TYPE.DESTROY_TARGET)
		{
            ElementSpawnProbability target = new ElementSpawnProbability();
			target.probability = 1;
			if (MissionManager.missionData.targetName == "GAS_BOXES")
			{
				target.prefabZombie = gasBox;
			}
			else if (MissionManager.missionData.targetName == "RED_BOXES")
			{
				target.prefabZombie = redBox;
			}
			else if (MissionManager.missionData.targetName == "GREEN_COINS")
			{
				target.prefabZombie = machine;
			}
            // A targetName that matches none of the three cases leaves prefabZombie unset, and
            // nothing is added.
            if (target.prefabZombie)
                validateListObstacles.Add(target.prefabZombie);
        }
		// Its probability is used only as the repeat count in the loops below.
		ElementSpawnProbability extraZombie = new ElementSpawnProbability();
		extraZombie.probability = 2;
		// From mission index 5 two big-zombie entries are added, and from index 7 two gun-zombie
		// entries instead.
		if (MissionManager.missionData.missionIndex > 6)
		{
			extraZombie.prefabZombie = gunZombie;
			for (int j = 0; j < extraZombie.probability; j++)
			{
				validateListZombies.Add(extraZombie.prefabZombie);
			}
		}
		else if (MissionManager.missionData.missionIndex > 4)
		{
			extraZombie.prefabZombie = bigZombie;
			for (int j = 0; j < extraZombie.probability; j++)
			{
				validateListZombies.Add(extraZombie.prefabZombie);
			}
		}

		if (MissionManager.missionData.currentMissionType == MissionData.MISSION_TYPE.DEFENSE)
		{
			longFence.SetActive(true);
		}

		// Starting from the current x means the first obstacle appears only after this object has
		// moved distanceSpawnItems to the right.
		lastSpawn = transform.position.x;

		// Boss missions place one boss at a random point in the spawn rectangle and show the right
		// fence, once per Start.
		if (MissionManager.missionData.currentMissionType == MissionData.MISSION_TYPE.DESTROY_TARGET && MissionManager.missionData.targetName == "BOSS")
		{
			float posX = UnityEngine.Random.Range(centerSpawn.position.x + limitHorizontal.x, centerSpawn.position.x + limitHorizontal.y);
			float posY = UnityEngine.Random.Range(centerSpawn.position.y + limitVertical.x, centerSpawn.position.y + limitVertical.y);
			SmartPool.Spawn(bossZombie, new Vector2(posX, posY), Quaternion.identity);
			rightFence.SetActive(true);
		}
	}

	void OnEnable()
	{
		// Each enable draws a fresh first wait.
		timeWaitSpawn = UnityEngine.Random.Range(limitTimeSpawn.x, limitTimeSpawn.y);
	}

	void Update()
	{

		// The timer keeps running while the player object is inactive, so an overdue batch fires
		// on the first frame it is active again.
		if (Time.time > (timeStartSpawn + timeWaitSpawn) && Scripts._tommy.gameObject.activeSelf)
		{
			// Reseeds Unity's shared generator from the clock tick count, truncated to int.
			UnityEngine.Random.seed = (int)DateTime.Now.Ticks;

			int countSpawn;
			if (MissionManager.missionData.currentMissionType != MissionData.MISSION_TYPE.DEFENSE)
			{
				countSpawn = UnityEngine.Random.Range(MinSpawn, MaxSpawn);
			}
			else
			{
				// Defense batches are two larger: with the defaults, three to six.
				countSpawn = UnityEngine.Random.Range(MinSpawn + 2, MaxSpawn + 2);
			}

			for (int i = 0; i < countSpawn; i++)
			{

				// Outside defense each iteration spawns two zombies, one inside the rectangle and
				// one off the right edge, so a batch of three yields six. Defense spawns only the
				// edge one.
				if (MissionManager.missionData.currentMissionType != MissionData.MISSION_TYPE.DEFENSE)
				{
					float posX = UnityEngine.Random.Range(centerSpawn.position.x + limitHorizontal.x, centerSpawn.position.x + limitHorizontal.y);
					float posY = UnityEngine.Random.Range(centerSpawn.position.y + limitVertical.x, centerSpawn.position.y + limitVertical.y);
					SmartPool.Spawn(validateListZombies[UnityEngine.Random.Range(0, validateListZombies.Count)], new Vector2(posX, posY), Quaternion.identity);
				}


				float spawnYPos = UnityEngine.Random.Range(centerSpawn.position.y + limitVertical.x, centerSpawn.position.y + limitVertical.y);
				// orthographicSize * width / height is half the visible width in world units,
				// computed in float because the first product is already a float. With size 5 at
				// 1920x1080 that is about 8.89, so the zombie appears about 14.89 right of
				// centerSpawn: six units past the edge when centerSpawn is at the camera's centre.
				float spawnXPos = centerSpawn.position.x + Camera.main.orthographicSize * Screen.width / Screen.height + 6f;

				SmartPool.Spawn(validateListZombies[UnityEngine.Random.Range(0, validateListZombies.Count)], new Vector2(spawnXPos, spawnYPos), Quaternion.identity);
			}

			// Draws the next wait and restarts the timer from now.
			timeWaitSpawn = UnityEngine.Random.Range(limitTimeSpawn.x, limitTimeSpawn.y);
			timeStartSpawn = Time.time;
		}

		// Only rightward travel counts; moving left makes the difference negative.
		if (transform.position.x - lastSpawn > distanceSpawnItems)
		{
			UnityEngine.Random.seed = (int)DateTime.Now.Ticks;
			lastSpawn = transform.position.x;

			float posY = UnityEngine.Random.Range(centerSpawn.position.y + limitVertical.x, centerSpawn.position.y + limitVertical.y);
			// Obstacles appear one unit past the right edge, closer in than zombies.
			float posX = centerSpawn.position.x + Camera.main.orthographicSize * Screen.width / Screen.height + 1f;
			SmartPool.Spawn(validateListObstacles[UnityEngine.Random.Range(0, validateListObstacles.Count)], new Vector2(posX, posY), Quaternion.identity);
		}
	}

	/// <summary>
	/// Draws the four edges of the spawn rectangle in red in the Scene view.
	/// </summary>
	void  OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawLine(new Vector2(centerSpawn.position.x + limitHorizontal.x, centerSpawn.position.y + limitVertical.x), new Vector2(centerSpawn.position.x + limitHorizontal.x, centerSpawn.position.y + limitVertical.y));
		Gizmos.DrawLine(new Vector2(centerSpawn.position.x + limitHorizontal.x, centerSpawn.position.y + limitVertical.x), new Vector2(centerSpawn.position.x + limitHorizontal.y, centerSpawn.position.y + limitVertical.x));
		Gizmos.DrawLine(new Vector2(centerSpawn.position.x + limitHorizontal.y, centerSpawn.position.y + limitVertical.y), new Vector2(centerSpawn.position.x + limitHorizontal.y, centerSpawn.position.y + limitVertical.x));
		Gizmos.DrawLine(new Vector2(centerSpawn.position.x + limitHorizontal.y, centerSpawn.position.y + limitVertical.y), new Vector2(centerSpawn.position.x + limitHorizontal.x, centerSpawn.position.y + limitVertical.y));
	}
}
