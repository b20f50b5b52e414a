using System;
using UnityEngine;

/// <summary>
/// This class includes field for Follow Object.
/// Player Object is follow to the "FollowObject" field.
/// </summary>

[AddComponentMenu("Standard/ObjectFollow")]

class ObjectFollow: MonoBehaviour
{
	public Transform FollowObject				= null;

	Transform m_tMyTrans						= null;
	public Vector3 m_vOffset				= Vector3.zero;
 
	/// <summary>
	/// FollowObject must be assigned in the scene before Awake runs.
	/// </summary>
	void Awake()
	{
		m_tMyTrans = gameObject.transform;
		m_tMyTrans.position = FollowObject.position + m_vOffset;
    }

    void Update()
    { 
		// Copies position only; the offset is in world space and rotation is not followed.
		m_tMyTrans.position = FollowObject.position + m_vOffset;
	} 
}
