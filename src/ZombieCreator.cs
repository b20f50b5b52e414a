/*
 * Places zombies, ammo crates and barriers ahead of the player along the road marker path, and
 * recycles them. Each LateUpdate in PLAY state measures the distance travelled. Once it passes a
 * randomized gap, the code walks markers forward from the camera's current marker until about 60
 * units ahead. It spawns the next zombie prefab in rotation at a random lateral offset, plus
 * either a crate on a counter or a random barrier chosen by the marker's barrierId. Spawn and
 * BarrierSpawn reuse inactive pooled objects, and each FixedUpdate advances round-robin through
 * both pools, hiding objects left behind.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZombieCreator : MonoBehaviour {

    private const float zombieCreationDistance = 60f;  // Distance of created zombie

    public GameObject[] zombiePrefabs;
    public GameObject[] barrierPrefabs;
    public GameObject AmmoBoxPrefab;
    
    private PlayerCameraControl pcc;

    /// <summary>
    /// Round-robin position in zombiePrefabs for the next spawn.
    /// </summary>
    private int     lastZombieIndex = 0;
    /// <summary>
    /// Cursor into the zombie pool for AIUpdate; it persists between FixedUpdate calls.
    /// </summary>
    private int     updateIndex = 0;
    private int barrierUpdateIndex = 0;

    /// <summary>
    /// Grows by 0.025 per second of play up to 4, shrinking the gap between spawns as a run goes
    /// on.
    /// </summary>
    float        perZombieCreationDistanceCoef = 0f;
    
    /// <summary>
    /// Distance to travel before the next spawn. The first gap is 10; later gaps are random between
    /// base - 4.5 and base, with base = 11 - coef. Example: coef 2 gives base 9 and a gap between
    /// 4.5 and 9.
    /// </summary>
    float        perZombieCreationDistance = 10f;
    /// <summary>
    /// oldPosition marks the last spawn point, while oldPos holds the previous frame's position for
    /// the distance statistic.
    /// </summary>
    private Vector3 oldPosition = Vector3.zero;

    private Transform trans;

    /// <summary>
    /// Subtracted from cratesTimeOut; it is 7 when the more-crates option is on, so a crate comes
    /// with every 19th placed zombie instead of every 26th.
    /// </summary>
    private float   extraCratesTimeOut = 0f;
    private float   cratesTimeOut = 25f;
    private float   cratesTimeCount = 0f;

    private Vector3 oldPos = Vector3.zero;

    private bool needReset = false;

    /// <summary>
    /// Parallel lists: index i in hashList, loadedZombieList and zombieControls describes the same
    /// pooled zombie, and hashList holds the hash of its prefab name.
    /// </summary>
    private List<int> hashList = new List<int>();
    private List<GameObject> loadedZombieList = new List<GameObject>();
    private List<ZombieControl> zombieControls = new List<ZombieControl>();

    /// <summary>
    /// Same pairing for barriers and crates, with no control list.
    /// </summary>
    private List<int> barrierHashList = new List<int>();
    private List<GameObject> loadedBarrierList = new List<GameObject>();


	void Awake ()
    {
        trans = transform;
        pcc = GetComponent<PlayerCameraControl>();
    }

    void Start()
    {       
        oldPosition = trans.position;
        oldPos = trans.position;
    }

    public void Despawn(GameObject obj)
    {
        obj.SetActive(false);
    }

    /// <summary>
    /// Reuses the first inactive pooled object whose prefab name hash matches, moving and
    /// activating it. Otherwise it instantiates a new one and appends it to all three lists so they
    /// stay aligned. Pooled objects are never removed, so the pool grows to the peak number alive
    /// per prefab.
    /// </summary>
    private GameObject Spawn(GameObject original, Vector3 position, Quaternion rotation)
    { 
        int hash = original.name.GetHashCode();
        GameObject obj = null;
        for (int i = 0; i < hashList.Count;i++ )
        {   
            if (hashList[i] == hash && loadedZombieList[i].activeSelf == false) {
                obj = loadedZombieList[i];
                obj.transform.position = position;
                obj.transform.rotation = rotation;
                obj.SetActive(true);
                break;
            }
        }

        if (obj != null) return obj;

       obj = (GameObject) Instantiate(original, position, rotation);
       zombieControls.Add(obj.GetComponent<ZombieControl>());
       hashList.Add(original.name.GetHashCode());
       loadedZombieList.Add(obj);

       return obj;
    }

    /// <summary>
    /// Same pooling as Spawn for barriers and crates, keyed by prefab name hash.
    /// </summary>
    private GameObject BarrierSpawn(GameObject original, Vector3 position, Quaternion rotation)
    {
        int hash = original.name.GetHashCode();
        GameObject obj = null;
        for (int i = 0; i < barrierHashList.Count; i++)
        {
            if (barrierHashList[i] == hash && loadedBarrierList[i].activeSelf == false)
            {
                obj = loadedBarrierList[i];
                obj.transform.position = position;
                obj.transform.rotation = rotation;
                obj.SetActive(true);
                break;
            }
        }

        if (obj != null) return obj;

        obj = (GameObject)Instantiate(original, position, rotation);
        barrierHashList.Add(original.name.GetHashCode());
        loadedBarrierList.Add(obj);

        return obj;
    }


    void LateUpdate()
    {
       createZombie();           
    }

    void createZombie() {

        // Outside PLAY the difficulty ramp is reset and a reset is queued for the next PLAY frame.
        if (GameStates.currentState != GameState.PLAY) {
            perZombieCreationDistanceCoef = 0;
            needReset = true;
            return;
        }

        // The first PLAY frame only sets the crate option and rebases both positions, so distance
        // covered while paused or in menus neither triggers a spawn nor counts toward the
        // statistic.
        if (needReset) {
            needReset = false;
            if (GameSelectionsControl.isMoreCrates)
                extraCratesTimeOut = 7;
            else extraCratesTimeOut = 0;
            oldPosition = trans.position;
            oldPos = trans.position;
            return;
        }

        perZombieCreationDistanceCoef = Mathf.Min(4f, perZombieCreationDistanceCoef + 0.025f * Time.deltaTime);

        float distance = Vector3.Distance(oldPosition, trans.position);

        GameIstatistics.distance += Vector3.Distance(oldPos, trans.position);
        oldPos = trans.position;

        if (distance >= perZombieCreationDistance)
        {
            perZombieCreationDistance = 11 - perZombieCreationDistanceCoef;
            perZombieCreationDistance = Random.Range(perZombieCreationDistance - 4.5f, perZombieCreationDistance);
            oldPosition = trans.position;
            // No spawn while the camera targets the first marker of a group; the gap has already
            // been rolled and rebased.
            if (pcc.targetRoadMarker.index == 0) return;
            RoadMarker currentMarker = pcc.currentRoadMarkerGroup.roadMarkers[pcc.currentRoadMarker.index];                     
            RoadMarkerGroup rmg = currentMarker.GetComponentInParent<RoadMarkerGroup>();             
            // Distance still needed beyond the camera's target. Example: targetDistance 15 leaves
            // 45, and markers of length 20 drop it to 25, 5, then -15, stopping on the third. The
            // zombie then stands 20 + -15 = 5 units past that marker.
            float subtraction = zombieCreationDistance - pcc.targetDistance;
            Vector3 followVec = pcc.followVec;
            
            // Loop while subtraction larger than zero
            while (subtraction > 0)
            {        
                // update current marker                 
                if (currentMarker.index + 1 < rmg.markerCount - 1)
                {
                    currentMarker = rmg.roadMarkers[currentMarker.index + 1];
                }
                else return;
                              
                subtraction -= currentMarker.distance;
                followVec = currentMarker.transform.position;
            }

            float barrier = 0;

            // Lateral offset in the marker's local x: up to about 7 either side on wide roads, 3
            // on narrow ones.
            if (rmg.isWideRoad)
                barrier = Random.Range(-7.0f, 7.01f); 
            else barrier = Random.Range(-3.0f, 3.01f); 

            // Half the time, an offset on the side opposite the player's shiftPos is flipped to
            // the player's side; Mathf.Sign treats 0 as positive.
            if (Random.Range(0, 2) == 0 && (Mathf.Sign(barrier) != Mathf.Sign(PlayerCameraControl.shiftPos)))
            {
                if (PlayerCameraControl.shiftPos < 0)
                {
                    barrier *= -1;
                }
                else barrier = Mathf.Abs(barrier);
            }

            // Zombie creation
            followVec.y = 0;
            // followVec's height was zeroed just above, so zombies sit at height 0 plus the
            // rotated offset; the following 180-degree turn makes them face back along the path.
            GameObject zombie = Spawn(zombiePrefabs[lastZombieIndex], 
                followVec + currentMarker.transform.TransformDirection((Vector3.right * barrier) + (Vector3.forward * (currentMarker.distance + subtraction))),
                                currentMarker.transform.rotation);

            zombie.transform.Rotate(0, 180, 0, Space.Self);
            // init receives the marker and lateral offset the zombie was placed with.
            zombie.GetComponent<ZombieControl>().init(currentMarker, barrier);
            // zombie creation ends


            if ((++lastZombieIndex) > zombiePrefabs.Length - 1)
            {
                lastZombieIndex = 0;
            }


            // crates division

            bool hasCrate = false;

            // Counts placed zombies, not seconds.
            cratesTimeCount ++;
            if (cratesTimeCount > (cratesTimeOut - extraCratesTimeOut))     // crates time out
            {
                cratesTimeCount = 0;
                hasCrate = true;
                // crate creation
                if(!rmg.isWideRoad) barrier *= 0.5f;             
                GameObject crate = BarrierSpawn(AmmoBoxPrefab,
                               followVec + currentMarker.transform.TransformDirection((Vector3.right * -barrier) + (Vector3.forward * (currentMarker.distance + subtraction))),
                                  currentMarker.transform.rotation);
                               
                // creates creation ends
            }

            // barrier 
            if (!hasCrate)
            {
                // barrierId picks the prefab set, each with a one-in-two chance: 0 uses index 3 or
                // 4, 1 uses index 0, 2 uses index 1 or 2; other ids place nothing.
                if (currentMarker.barrierId == 0)
                {
                    if (Random.Range(0, 2) == 0)
                    {                      
                        GameObject boards = BarrierSpawn(barrierPrefabs[Random.Range(3,5)],
                                followVec + currentMarker.transform.TransformDirection((Vector3.right * -barrier) + (Vector3.forward * (currentMarker.distance + subtraction))),
                                   Quaternion.Euler(Vector3.up * Random.Range(0f, 300f)));
                    }
                }
                else if (currentMarker.barrierId == 1)
                {
                    if (Random.Range(0, 2) == 0)
                    {
                        GameObject wall = BarrierSpawn(barrierPrefabs[0],
                                followVec + currentMarker.transform.TransformDirection((Vector3.right * -barrier) + (Vector3.forward * (currentMarker.distance + subtraction))),
                                   Quaternion.Euler(Vector3.up * Random.Range(0f, 300f)));
                    }
                }
                else if (currentMarker.barrierId == 2)
                {
                    if (Random.Range(0, 2) == 0)
                    {
                        GameObject barrier2 = BarrierSpawn(barrierPrefabs[Random.Range(1, 3)],
                                followVec + currentMarker.transform.TransformDirection((Vector3.right * -barrier) + (Vector3.forward * (currentMarker.distance + subtraction))),
                                   Quaternion.Euler(Vector3.up * Random.Range(0f, 300f)));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each physics step moves the zombie and barrier cursors at most one full wrap.
    /// </summary>
    void FixedUpdate() {
        AIUpdate();
        BarrierUpdate();
    }


    /// <summary>
    /// Starting at updateIndex, hides active zombies more than 5 units behind the player and skips
    /// inactive ones. It stops once AIUpdate runs on one zombie or the cursor wraps to 0, so at
    /// most one zombie gets AI per physics step.
    /// </summary>
    void AIUpdate()
    {
        bool noZombieControlUpdated = false;
        while (!noZombieControlUpdated)
        {
            if (updateIndex < zombieControls.Count && loadedZombieList[updateIndex].activeSelf)
            {
                float frontDistance = getTargetFrontOfDistance(trans, loadedZombieList[updateIndex].transform.position);
                if (frontDistance < -5f)
                {
                    loadedZombieList[updateIndex].SetActive(false);
                }
                else
                {
                    zombieControls[updateIndex].AIUpdate(trans.position);
                    noZombieControlUpdated = true;
                }
            }
            if ((++updateIndex) >= (zombieControls.Count))
            {
                updateIndex = 0;
                noZombieControlUpdated = true;
            }


        }
    }

    /// <summary>
    /// Stops at the first active barrier, hiding it when more than 2 units behind; inactive entries
    /// are skipped until one is found or the list wraps.
    /// </summary>
    void BarrierUpdate() {
        bool noBarrierControlUpdated = false;
        while (!noBarrierControlUpdated)
        {
            if (barrierUpdateIndex < loadedBarrierList.Count && loadedBarrierList[barrierUpdateIndex].activeSelf)
            {
                float frontDistance = getTargetFrontOfDistance(trans, loadedBarrierList[barrierUpdateIndex].transform.position);
                if (frontDistance < -2f)
                {
                    loadedBarrierList[barrierUpdateIndex].SetActive(false);
                }
                noBarrierControlUpdated = true;
            }
            if ((++barrierUpdateIndex) >= (loadedBarrierList.Count))
            {
                barrierUpdateIndex = 0;
                noBarrierControlUpdated = true;
            }


        }
    }

    /// <summary>
    /// Returns the target's local z in sourceTrans's space: positive ahead, negative behind.
    /// </summary>
    protected float getTargetFrontOfDistance(Transform sourceTrans, Vector3 targetPos)                                // two vector dot product
    {
        return Vector3.Dot(Vector3.forward, sourceTrans.InverseTransformPoint(targetPos));      // receiver object's transform, transfer targetObject's transform.position to local position
    }
}
