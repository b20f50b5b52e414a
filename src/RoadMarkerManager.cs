using UnityEngine;

public class RoadMarkerManager : MonoBehaviour {

    /// <summary>
    /// Caches each group's markers in hierarchy order and sets each marker's facing, segment length
    /// and index, plus the group's total length. It must run again after markers are moved, added
    /// or reordered.
    /// </summary>
    public void calculateIndexesAndDistances()
    {
        RoadMarkerGroup[] roadMarkerGroups = base.gameObject.GetComponentsInChildren<RoadMarkerGroup>();
        foreach (RoadMarkerGroup item in roadMarkerGroups)
        {
            // Hierarchy order defines marker order; j below is the position in this array.
            item.roadMarkers = item.GetComponentsInChildren<RoadMarker>();
            item.markerCount = item.roadMarkers.Length;
            item.distance = 0;
            for (int j = 0; j < item.roadMarkers.Length; j++)
            {
                item.roadMarkers[j].distance = 0;
                // update node state (check it has any node list), before the last marker reads it below
                item.roadMarkers[j].isNode = item.roadMarkers[j].connectedMarkers.Length > 0;
            }

            // loop entire marker list
            for (int j = 0; j < item.roadMarkers.Length; j++)
            {
                // check it is not last marker because last marker has not any next or nod list
                if (j < item.roadMarkers.Length - 1)
                {
                    // set marker look at to next marker
                    item.roadMarkers[j].transform.LookAt(item.roadMarkers[j + 1].transform);

                    // calculate distance between current and next marker
                    item.roadMarkers[j].distance = Vector3.Distance(item.roadMarkers[j].transform.position,
                                                                    item.roadMarkers[j + 1].transform.position);

                    // update total distance
                    item.distance += item.roadMarkers[j].distance;
                }
                // if last marker, check it is a node marker
                else if (item.roadMarkers[j].isNode)
                {
                    // if it is node, set looked at to first of the node list
                    item.roadMarkers[j].transform.LookAt(item.roadMarkers[j].connectedMarkers[0].transform);

                    // calculate distance between current marker and first of node list 
                    item.roadMarkers[j].distance = Vector3.Distance(item.roadMarkers[j].transform.position,
                                                                    item.roadMarkers[j].connectedMarkers[0].transform.position);

                    // update total distance
                    item.distance += item.roadMarkers[j].distance;
                }
                else
                {
                    // set marker look at to fist marker
                    item.roadMarkers[j].transform.LookAt(item.roadMarkers[0].transform);

                    // calculate distance between current and first marker
                    item.roadMarkers[j].distance = Vector3.Distance(item.roadMarkers[j].transform.position,
                                                                    item.roadMarkers[0].transform.position);

                    // update total distance
                    item.distance += item.roadMarkers[j].distance;
                }

                // index must equal the array position, because ZombieCreator looks markers up with
                // roadMarkers[index].
                item.roadMarkers[j].index = j;
            }
        }
    }
}
