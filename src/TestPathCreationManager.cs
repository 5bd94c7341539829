/*
 * Drives a transform along a generated track for testing. Start builds the level and places the
 * object at the spawn point. Each Update then trims old path blocks, spawns new ones and advances
 * the SplineFollowerData along the track, keeping it in step with TrackGenerator.
 */
using UnityEngine;

public class TestPathCreationManager : ManagerSingleton<TestPathCreationManager> 
{
    public Transform mo_ControlledObjectTransform;

    public GameTimer timer = new GameTimer(0.2f, true);

    SplineFollowerData mo_SplineFollowerData = new SplineFollowerData();
    public  int mi_MaxPathElement = 50;
    public  float mf_Speed = 100.0f;
    public float mf_DistanceForDirectionLookAt = 5.0f;
    public float mf_RotateSpeed = 1;
    public int mi_playerNearPathEndMinBlockCount = 10;

    void Start()
    {
        Debug.Log("TO be refactored with yield return !!!!");
        // The preload enumerator is drained within one call, so Start blocks until loading ends
        // instead of spreading it over frames.
        System.Collections.IEnumerator preload = ManagerSingleton<TrackGenerator>.Instance.PreloadLevel(false);
        while (preload.MoveNext()) { }
        ManagerSingleton<TrackGenerator>.Instance.InitLevel(16777215, 0);
        mo_SplineFollowerData.Init( SplineType.eMainCharacter, ManagerSingleton<TrackGenerator>.Instance.PathElementsObjects[0], 0);
        mo_ControlledObjectTransform.position = mo_SplineFollowerData.GetSpawnPosition();
    }


    /// <summary>
    /// True for every index except 0, 1 and 2, including −1 when the follower's path isn't found.
    /// </summary>
    public bool MustDeleteFirstBlock(  int index )
    {
        return index != 0 && index != 1 && index != 2; //keep at least the first blocks
    }

    // Update is called once per frame
    void Update()
    {
        var indexForPath = ManagerSingleton<TrackGenerator>.Instance.PathElementsObjects.FindIndex(p => mo_SplineFollowerData.GetPath() == p);

        bool b_destroyElement = MustDeleteFirstBlock(indexForPath);
        // The || short-circuits, so the timer only advances on frames where the count does not
        // exceed mi_MaxPathElement.
        if (mi_MaxPathElement < ManagerSingleton<TrackGenerator>.Instance.PathElementsObjects.Count || timer.UpdateTimer(Time.deltaTime ))
        {
            if( b_destroyElement )
                ManagerSingleton<TrackGenerator>.Instance.RemoveFirstBlock();
        }

        var b_playerNearPathEnd = indexForPath == ManagerSingleton<TrackGenerator>.Instance.PathElementsObjects.Count - mi_playerNearPathEndMinBlockCount;
        // Spawns while count + 1 < mi_MaxPathElement (48 or fewer blocks with 50), or when the
        // follower's index exactly equals count − 10, for example index 39 with 49 blocks.
        if (mi_MaxPathElement > ManagerSingleton<TrackGenerator>.Instance.PathElementsObjects.Count + 1 || b_playerNearPathEnd)
        {
            ManagerSingleton<TrackGenerator>.Instance.SpawnNextElement(b_destroyElement);
        }
        mo_ControlledObjectTransform.position = mo_SplineFollowerData.GetNextPosition( Time.deltaTime * mf_Speed );
        ManagerSingleton<TrackGenerator>.Instance.UpdateFollowPosition( mo_SplineFollowerData, Time.deltaTime * mf_Speed );

        // Lerps toward the path's rotation by deltaTime × mf_RotateSpeed each frame, so turns ease
        // in instead of snapping.
        mo_ControlledObjectTransform.rotation = Quaternion.Lerp(mo_ControlledObjectTransform.rotation, mo_SplineFollowerData.GetPath().CachedTransform.rotation, Time.deltaTime * mf_RotateSpeed);
    }
}
