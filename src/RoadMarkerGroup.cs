/*
 * Holds a road section's marker list, marker count and total length, and draws its layout in the
 * editor.
 */
using UnityEngine;

public class RoadMarkerGroup : MonoBehaviour
{
    /// <summary>
    /// Total path length, summed from the marker distances by
    /// RoadMarkerManager.calculateIndexesAndDistances.
    /// </summary>
    public float distance;
    public RoadMarker[] roadMarkers;
    public int markerCount;
    public bool isWideRoad = true;
    
    void Awake()
    {

    }

    /// <summary>
    /// Red lines join each RoadMarker to its connected markers. Cyan lines join each child
    /// transform to the one before it in GetComponentsInChildren order, skipping pairs that include
    /// the group's own transform, which that call lists first.
    /// </summary>
    void OnDrawGizmos()
    {
        Transform[] allTransforms = GetComponentsInChildren<Transform>();

        for (int i = 0; i < allTransforms.Length; i++)
        {
            Vector3 nodePosition = allTransforms[i].position;
            RoadMarker node = allTransforms[i].GetComponent<RoadMarker>();
            if (node && node.connectedMarkers != null)
            {
                Gizmos.color = Color.red;
                for (int j = 0; j < node.connectedMarkers.Length; j++)
                {
                    if (node.connectedMarkers[j] != null)
                    {
                        Gizmos.DrawLine(nodePosition, node.connectedMarkers[j].position);
                    }
                }
            }
            // Check if object reference is not the parent transform reference
            if (!allTransforms[i].Equals(transform) && i > 0)
            {
                Gizmos.color = Color.cyan;

                Vector3 previousPosition = allTransforms[i - 1].position;

                if (!allTransforms[i - 1].Equals(transform) && i > 0)
                {
                    Gizmos.DrawLine(previousPosition, nodePosition);
                }
            }
        }
    }
}
