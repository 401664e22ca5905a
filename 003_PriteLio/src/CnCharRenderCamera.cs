/*
 * Positions a camera each frame after animation, once SetAvatar has supplied an avatar. The camera
 * sits Distance away along the avatar's facing turned by vAngle, measured from the neck bone under
 * the avatar's model, or from the avatar root if the bone is missing. It aims at that point and is
 * then raised by fHeight.
 */
using UnityEngine;
using Logger = UnityEngine.Debug;

public class cnCharRenderCamera : MonoBehaviour
{
	public string TargetName = "Bip01/Bip01 NonAccum/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck";

	public Vector3 vAngle = new Vector3( 0.0f, -20.0f, 0.0f ); // dir
	public float Distance = 0.5f;
	public float fHeight = 0.2f;

	Transform Avatar;
	
	Transform pTarget;

	public void SetAvatar( Transform tr )
	{
		Avatar = tr;

		cnAvatarStatus	pStatus = Avatar.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;

		if( pStatus)
		{
			Transform	tr2 = pStatus.Model;

			pTarget = tr2 ? tr2.Find( TargetName ) : null;
		}
	}

	void OnEnable()
	{
		// The camera component is switched off whenever this script is enabled.
		this.camera.enabled = false;	// modeless용
	}

	// Use this for initialization
	void Awake()
	{
	}

	// Update is called once per frame
	void LateUpdate()
	{
		if( Avatar != null )
		{
			Vector3 pos;

			if( pTarget )
				pos = pTarget.position + Avatar.rotation * Quaternion.Euler( vAngle ) * Vector3.forward * Distance;
			else
				pos = Avatar.position + Avatar.rotation * Quaternion.Euler( vAngle ) * Vector3.forward * Distance;

			transform.position = pos;

			if( pTarget )
			{
				transform.LookAt( pTarget );
			}
			else
			{
				transform.LookAt( Avatar );
			}

			// The camera is raised after LookAt without aiming again, so its view direction is
			// unchanged and it centres on a point fHeight above the target.
			pos = transform.position;
			pos.y += fHeight;

			transform.position = pos;
		}
	}
}
