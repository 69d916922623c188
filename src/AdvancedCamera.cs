/*
 * Keeps a camera rig on the players and player clusters reported to it through OnPlayerSpawn,
 * OnPlayerClusterSpawn and their removal calls. Each physics step picks one focus point: the last
 * swiped target if one is set, else the cluster with the most children, else the highest player.
 * It then averages that point with every registered blob whose viewport position lies within
 * maxCameraDistanceBetweenBlobs of it. The rig eases toward the result, and the child camera eases
 * to a depth that grows with the blob count. Awake registers the component with Toolbox and looks
 * up the child Camera and the tracking UI that OnPlayerSpawn later fills.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class AdvancedCamera : MonoBehaviour
{
    public List<Player> GetPlayers()
    {
        return currentPlayers;
    }

    public void OnPlayerClusterSpawn(PlayerCluster cluster)
    {
        currentClusters.Add(cluster);
    }

    public void OnPlayerClusterDestroyed(PlayerCluster cluster)
    {
        currentClusters.Remove(cluster);
    }

    public void OnPlayerSpawn(Player player)
    {
        currentPlayers.Add(player);

        // Awake may have found no tracking UI, so it is required here before first use; this also
        // guarantees it is set before OnPlayerDestroyed can run, since that handler is only
        // subscribed below.
        if (trackingUI == null)
            trackingUI = Toolbox.FindRequiredComponent<BlobTrackingUI>();

        trackingUI.SetPlayers(currentPlayers);

        // Subscribing means a player's death removes it from both the list and the tracking UI.
        player.onDeath += OnPlayerDestroyed;
    }

    public void OnPlayerDestroyed(BaseCharacter baseCharacter)
    {
        // The character is cast with as, so this handler expects only Player instances to be
        // subscribed.
        currentPlayers.Remove(baseCharacter as Player);
        trackingUI.RemovePlayer(baseCharacter as Player);
    }

    private void Awake()
    {
        followCamera = GetComponentInChildren<Camera>();
        if (!followCamera)
        {
            Debug.LogErrorFormat("Missing required Camera component in {0} or its children.",
                gameObject);
        }

        Toolbox.RegisterComponent(this);

        this.trackingUI = Toolbox.FindComponent<BlobTrackingUI>();

        // In the editor the zoom follows currentSimulatedBlobs instead of the real player count.
        DEBUG_ENABLED = Application.isEditor;
    }     

    private void FixedUpdate()
    {
        // With no players the rig and zoom stay put, even if clusters or a swiped target exist.
        if (currentPlayers.Count == 0)
        {
            return;
        }

        Vector3 averageTargetPosition = new Vector3(0f, 0f, 0f);

        // Zoom distance grows linearly with the blob count: with stepIncrease 2 and 5 players this
        // is 10.
        float currentDistance = stepIncrease * (DEBUG_ENABLED? currentSimulatedBlobs : currentPlayers.Count);

        if (lastlySwipedTarget != null)
        {
            averageTargetPosition = FocusOnLastlySwipedTarget();
            averageTargetPosition = FindClosestBlobsFittingOnTheScreenSpace(averageTargetPosition); 

        }     
        else if (currentClusters.Count > 0)
        {
            averageTargetPosition = FocusOnLargestCluster();
            averageTargetPosition = FindClosestBlobsFittingOnTheScreenSpace(averageTargetPosition); 
        }
        else
        {
            averageTargetPosition = FocusOnHighestBlob();
            averageTargetPosition = FindClosestBlobsFittingOnTheScreenSpace(averageTargetPosition); 
        }   

        // Each step covers the fraction moveSpeed × step time of the remaining gap; with moveSpeed
        // 3 and a 0.02 s step that is 6%.
        transform.position = Vector3.Lerp(transform.position, averageTargetPosition, moveSpeed * Time.deltaTime);

        Vector3 newCameraPos = followCamera.transform.localPosition;
        // The child camera backs off along local −z. Continuing the example, 10 + padding 10 = 20
        // lies within [8, 50], so z eases toward −20, while 50 blobs would give 110 and clamp to
        // −50.
        newCameraPos.z = -Mathf.Clamp(currentDistance + zoomPadding, cameraMinDistance, cameraMaxDistance);
        followCamera.transform.localPosition = Vector3.Lerp(followCamera.transform.localPosition, newCameraPos, zoomSpeed * Time.deltaTime);
    }

    Vector3 FindClosestBlobsFittingOnTheScreenSpace(Vector3 averagePosition)
    {
        List <GameObject> blobsFittingCloseVariable = new List<GameObject>();


        foreach (PlayerCluster eachPlayerCluster in currentClusters)
        {
            // Distances are taken between viewport points, whose x and y are screen fractions from
            // 0 to 1, so the threshold is a share of the screen rather than world units; with a
            // threshold of 0 nothing passes the strict less-than.
            if(Vector3.Distance(followCamera.WorldToViewportPoint(eachPlayerCluster.transform.position), followCamera.WorldToViewportPoint(averagePosition)) < this.maxCameraDistanceBetweenBlobs)
            {
                blobsFittingCloseVariable.Add(eachPlayerCluster.gameObject);
            }
        }

        foreach (Player eachPlayer in currentPlayers)
        {
            if(Vector3.Distance(followCamera.WorldToViewportPoint(eachPlayer.transform.position), followCamera.WorldToViewportPoint(averagePosition)) < this.maxCameraDistanceBetweenBlobs)
            {
                blobsFittingCloseVariable.Add(eachPlayer.gameObject);
            }
        }
         

        // Remember that character that is the target of the camera MUST be included, so with
        // nothing in range the focus point itself is returned
        Vector3 totalValueOfAverages = averagePosition;
        if(blobsFittingCloseVariable.Count > 0)
        {
            int counter = 0;
            foreach (GameObject eachBlob in blobsFittingCloseVariable)
            {
            
                if (eachBlob != null)
                {
                    totalValueOfAverages += eachBlob.transform.position;
                    counter++;
                }
            }

            if (counter > 0)
            {
                // The focus point seeds the sum, hence counter + 1: focus (0,0,0) with blobs at
                // (2,0,0) and (4,0,0) gives (6,0,0) / 3 = (2,0,0). A focused player that is itself
                // in range is counted twice.
                totalValueOfAverages /= (counter + 1);
            }
        }

        return totalValueOfAverages;
    }

    private Vector3 FocusOnHighestBlob()
    {
        // Seeded far below any expected height; if every player is null the result is (0, −10000,
        // 0), and only a strictly higher y replaces it, so the first of equal heights wins.
        var height = new Vector3(0f, -10000f, 0f);

        foreach (var target in currentPlayers)
        {
            if (target == null)
            {
                continue;
            }
            if (target.transform.position.y > height.y)
            {
                height = target.transform.position;
            }
        }
        return height;
    }

    private Vector3 FocusOnLargestCluster()
    {
        // A lone cluster is returned even if it has no children.
        if(currentClusters.Count == 1)
        {
            return currentClusters[0].transform.position;
        }

        Vector3 height = new Vector3(0f, 0f, 0f);

        int childrenCount = 0;

        foreach (PlayerCluster cluster in currentClusters)
        {
            // Strictly greater, so ties keep the earlier cluster and childless clusters never win;
            // if none has children the focus is the world origin.
            if(cluster.children.Count > childrenCount)
            {
                childrenCount = cluster.children.Count;
                height = cluster.transform.position;
            }
        }

        return height;
    }

    private Vector3 FocusOnLastlySwipedTarget()
    {
        return lastlySwipedTarget.transform.position;
    }

    private Vector3 GetAverageTargetPosition()
    {
        var averageTargetPosition = new Vector3(0f, 0f, 0f);

        if (currentPlayers.Count > 0)
        {
            int counter = 0;
            foreach (var target in currentPlayers)
            {
                if (target == null)
                {
                    continue;
                }
                averageTargetPosition += target.transform.position;
                counter++;
            }
            if (counter > 0)
            {
                averageTargetPosition /= counter;
            }
        }

        return averageTargetPosition;
    }

    public void SetLastlySwipedTarget(GameObject newLastlySwipedTarget)
    {
        // A non-null target overrides clusters and players in FixedUpdate until this is called
        // again with null.
        this.lastlySwipedTarget = newLastlySwipedTarget;
    }

    private Camera followCamera;
    [SerializeField] private float maxCameraDistanceBetweenBlobs;
    [SerializeField] private float moveSpeed = 3f;
    [SerializeField] private float zoomSpeed = 3f;
    [SerializeField] private float zoomPadding = 10f;

    [SerializeField] public float cameraMinDistance = 8f;
    [SerializeField] private float cameraMaxDistance = 50f;
    List<PlayerCluster> currentClusters = new List<PlayerCluster>();

    List<Player> currentPlayers = new List<Player>();

    private GameObject lastlySwipedTarget = null;

    private int currentSimulatedBlobs = 0;
    private BlobTrackingUI trackingUI = null;

    [Range(0f, 100f)] public float cameraZoom;
    [Range(0f, 10f)] public float stepIncrease;

    private bool DEBUG_ENABLED = false;

}
