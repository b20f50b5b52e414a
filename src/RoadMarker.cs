/*
 * Road waypoint: group index, distance used as segment length, branch links and a fast-rotate
 * flag; getters return its transform.
 */
using UnityEngine;
public class RoadMarker : MonoBehaviour
{
	public bool isNode;

	public bool fastRotate;

	public float distance;

	public int barrierId;

	public Transform[] connectedMarkers;

	public int index;

	public Vector3 getPosition()
	{
		return base.transform.position;
	}

	public Quaternion getRotation()
	{
		return base.transform.rotation;
	}

	public Transform getTransform()
	{
		return base.transform;
	}
}
