using UnityEngine;
using System.Collections;

/*
This class manages the enemy animations. EnemyAI tells the animator what it's
supposed to do. This script should know nothing about the structure of gameplay,
and EnemyAI should know nothing about animations.
*/

[System.Serializable]
public class EnemyAnimation : MonoBehaviour
{
	public CharacterController characterController;
	public EnemyAI enemyAI;
	public Transform mover;
	public Transform rootHandle;
	public Transform lookTransform;
	public Transform upperBody;
	public Transform gun;
	
	public Transform emptyClipPrefab;
	
	public float aimWieght;
	public float moveSharpness;
	public float aimSharpness;
	public float walkSpeed;
	public float runSpeed;

	public float aimAmount;
	public float speed;
	private Vector3 lookDir;
	private bool constrain = true;
	private bool reloading = false;
	internal bool SetConstrain(bool value) => constrain = value;
	internal bool GetConstrain() => constrain;
	internal bool SetReloading(bool value) => reloading = value;
	
	private Vector3 lastPos;
	private Vector3 moveDirection;

	public void Awake () 
	{
		aimSharpness = Difficulty.Increase(aimSharpness);

		lastPos = characterController.transform.position;
		// Set all animations to loop
		animation.wrapMode = WrapMode.Loop;
		
		animation.Stop();
		
		animation["idle"].enabled = true;
		animation["walk"].enabled = true;
		animation["run"].enabled = true;
		animation["run_left"].enabled = true;
		animation["run_right"].enabled = true;
		animation["backpedal"].enabled = true;
		// we run idle on top of the other animations
		animation["idle"].layer = 1;
		
		
		animation["reload"].enabled = true;
		animation["aim_down"].enabled = true;
		animation["aim_up"].enabled = true;
		animation["aim_left"].enabled = true;
		animation["aim_right"].enabled = true;
		animation["aim_straight"].enabled = true;
		
		animation["reload"].layer = 5;
		animation["aim_down"].layer = 3;
		animation["aim_up"].layer = 3;
		animation["aim_left"].layer = 3;
		animation["aim_right"].layer = 3;
		animation["aim_straight"].layer = 2;
		
		// Add mixing transforms for all aim animations, since all the clips are
		// mostly interested in the upper body.
		
		animation["aim_down"].AddMixingTransform(mover, false);
		animation["aim_up"].AddMixingTransform(mover, false);
		animation["aim_left"].AddMixingTransform(mover, false);
		animation["aim_right"].AddMixingTransform(mover, false);
		animation["aim_straight"].AddMixingTransform(mover, false);
		
		animation["aim_down"].AddMixingTransform(upperBody, true);
		animation["aim_up"].AddMixingTransform(upperBody, true);
		animation["aim_left"].AddMixingTransform(upperBody, true);
		animation["aim_right"].AddMixingTransform(upperBody, true);
		animation["aim_straight"].AddMixingTransform(upperBody, true);
		
		animation["aim_down"].AddMixingTransform(gun, true);
		animation["aim_up"].AddMixingTransform(gun, true);
		animation["aim_left"].AddMixingTransform(gun, true);
		animation["aim_right"].AddMixingTransform(gun, true);
		animation["aim_straight"].AddMixingTransform(gun, true);
		
		// Reload plays once, aim poses stay faded in on last frame
		animation["reload"].wrapMode = WrapMode.Once;
		animation["aim_down"].wrapMode = WrapMode.ClampForever;
		animation["aim_up"].wrapMode = WrapMode.ClampForever;
		animation["aim_left"].wrapMode = WrapMode.ClampForever;
		animation["aim_right"].wrapMode = WrapMode.ClampForever;
		animation["aim_straight"].wrapMode = WrapMode.ClampForever;
		
		// Put the hit and throw animations in higher layers, 
		// so they override upper body movement.
		
		animation["hit"].enabled = true;
		animation["hit"].layer = 4;
		animation["hit"].wrapMode = WrapMode.Once;
		
		animation["throwgrenade"].enabled = true;
		animation["throwgrenade"].layer = 4;
		animation["throwgrenade"].wrapMode = WrapMode.Once;
		
		animation["whack3"].enabled = true;
		animation["whack3"].layer = 4;
		animation["whack3"].wrapMode = WrapMode.Once;
		animation["whack3"].speed = enemyAI.whackSpeed;
		
		Transform fakeShadow = transform.FindChild("shadow");
		if (fakeShadow && QualityLevelInt.level < 3) Destroy(fakeShadow.gameObject);
	}
	
	public void LateUpdate ()
	{
		if (Time.timeScale == 0 || Time.deltaTime == 0) return;
		
		/*******************************************/
		// Movement Animation
		
		Vector3 relativeVelocity = transform.InverseTransformDirection((characterController.transform.position - lastPos)/Time.deltaTime);
		
		moveDirection = Vector3.Lerp(moveDirection, relativeVelocity, Time.deltaTime * moveSharpness);
		speed = moveDirection.magnitude;
		Vector3 dir = moveDirection.normalized;
		
		// Idle
		int idleWeight = 0;
		if (Mathf.Abs(moveDirection.x) + Mathf.Abs(moveDirection.z) < 0.1f)
			idleWeight = 1;
		
		animation["idle"].weight = Mathf.Lerp(animation["idle"].weight, idleWeight, Time.deltaTime * 3);

		// Walk/run/backpedal
		float runWeight = Mathf.Clamp01((moveDirection.z - walkSpeed) / (runSpeed - walkSpeed));
		animation["walk"].weight = Mathf.Lerp(animation["walk"].weight, dir.z * (1 - runWeight), Time.deltaTime * moveSharpness);
		animation["run"].weight = Mathf.Lerp(animation["run"].weight, dir.z * runWeight, Time.deltaTime * moveSharpness);
		animation["backpedal"].weight = Mathf.Lerp(animation["backpedal"].weight, dir.z * -1, Time.deltaTime * moveSharpness);

		// Strafing animations
		animation["run_right"].weight = Mathf.Lerp(animation["run_right"].weight, dir.x, Time.deltaTime * moveSharpness);
		animation["run_left"].weight = Mathf.Lerp(animation["run_left"].weight, dir.x * -1, Time.deltaTime * moveSharpness);
		
		// Strafe speed changes with sideways movement speed.
		animation["run_right"].speed = Mathf.Abs(moveDirection.x);
		animation["run_left"].speed = Mathf.Abs(moveDirection.x);

		/*******************************************/
		// Aiming Animation
		
		lookDir = Vector3.Lerp(lookDir, enemyAI.lookDirection, Time.deltaTime * aimSharpness);
		
		Vector3 xzOffset = transform.InverseTransformDirection(lookDir).normalized;
		
		float s;
		if (enemyAI.aiming && enemyAI.playerInSight > 0.2f && constrain && !reloading && xzOffset.z > 0.7f) s = aimWieght; else s = 0;
		aimAmount = Mathf.Lerp(aimAmount, s, Time.deltaTime * aimSharpness);
		animation["aim_down"].weight = xzOffset.y * -1 * 1.7f * aimAmount;
		animation["aim_up"].weight = xzOffset.y * 1.7f * aimAmount;
		animation["aim_left"].weight = xzOffset.x * -1 * 1.7f * aimAmount;
		animation["aim_right"].weight = xzOffset.x * 1.7f * aimAmount;
		
		animation["aim_straight"].weight = xzOffset.z * aimAmount;
		
		if (aimAmount > 0.01f && !reloading && constrain && xzOffset.z > 0.7f) 
		{
			gun = transform.FindChild("mover/gun");
			gun.FindChild("aim1").rotation = Quaternion.Slerp(
				Quaternion.LookRotation(gun.TransformDirection(Vector3.right), gun.up), Quaternion.LookRotation(lookDir),
				aimAmount);
			gun.transform.rotation = gun.FindChild("aim1/aim2").transform.rotation;
			
			ConstrainArmsToGun();
		}
		/*******************************************/
		// Animation Events
		
		if (enemyAI.animHit)
		{
			enemyAI.animHit = false;
			StartCoroutine(Hit());

		}
		if (enemyAI.animHitHard)
		{
			enemyAI.animHitHard = false;
			StartCoroutine(HitHard());
		}
		if (enemyAI.animThrow)
		{
			enemyAI.animThrow = false;
			StartCoroutine(Throw());
		}
		if (enemyAI.animWhack)
		{
			enemyAI.animWhack = false;
			StartCoroutine(Whack());
		}
		
		if (enemyAI.animReload)
		{
			enemyAI.animReload = false;
			StartCoroutine(Reload());
		}
		
		lastPos = characterController.transform.position;
	}
	
	/* Hit reaction
	*/
	public IEnumerator Hit()
	{
		animation.CrossFade("hit", 0.1f);
		if (QualityLevelInt.level > 1) enemyAI.Bleed(5);
		
		while(animation.IsPlaying("hit"))
		{
			enemyAI.animMoveOnly = true;
			yield return null;
		}
		
		// If there is a kick/dash going on, don't clobber!
		if (!enemyAI.animMoveOnly)
			animation.CrossFade("idle"); 
		
		enemyAI.animMoveOnly = false;
	}
	public IEnumerator HitHard()
	{
		animation.CrossFade("hit"); 
		if (QualityLevelInt.level > 1) enemyAI.Bleed(20);
		
		while(animation.IsPlaying("hit"))
		{
			enemyAI.animMoveOnly = true;
			yield return null;
		}
		
		// If there is a kick/dash going on, don't clobber!
		if (!enemyAI.animMoveOnly)
			animation.CrossFade("idle"); 
		
		enemyAI.animMoveOnly = false;
		
	}
	
	/* Overhead throw
	*/
	public IEnumerator Throw()
	{
		animation.CrossFade("throwgrenade"); 
		
		while(animation.IsPlaying("throwgrenade"))
		{
			enemyAI.animMoveOnly = true;
			yield return null;
		}
		
		// If there is a kick/dash going on, don't clobber!
		if (!enemyAI.animMoveOnly)
			animation.CrossFade("idle"); 
		
		enemyAI.animMoveOnly = false;
	}
	
	/* Backhand whack (w/ nightstick)
	*/
	public IEnumerator Whack()
	{
		animation.CrossFade("whack3"); 
		
		while(animation.IsPlaying("whack3"))
		{
			enemyAI.animMoveOnly = true;
			yield return null;
		}
		
		// If there is a kick/dash going on, don't clobber!
		if (!enemyAI.animMoveOnly)
			animation.CrossFade("idle"); 
		
		enemyAI.animMoveOnly = false;
	}
	
	/* Reload weapon - wait for the reload animation to finish, then keep the
	   arms unconstrained while the pickup or muzzleroll clip plays.
	*/
	public IEnumerator Reload()
	{
		reloading = true;
		animation["pickup"].speed = 1.25f;

		
		while(animation.IsPlaying("reload"))
		{
			yield return null;
		}
		
		animation["pickup"].speed = 1;
		
		while(!animation.IsPlaying("pickup") && !animation.IsPlaying("muzzleroll"))
		{
			enemyAI.animActive = true;
			yield return null;
		}
		
		reloading = false;

		while(animation.IsPlaying("pickup") || animation.IsPlaying("muzzleroll"))
		{
			constrain = false;
			yield return null;
		}
		// Make sure gun returns to idle after reloading.
		constrain = true;
	}
	
	
	/*	ConstrainArmsToGun - adjust the arms to fit the weapon.
		We do this by finding certain points on the gun. After all movement
		animation has been applied, we move the gun so the grips match the
		hands, then blend the arm joints toward the grip transforms.
	*/
	public void ConstrainArmsToGun()
	{
		// Bone transforms of the character's body and arms
		Transform spine3 = transform.Find("mover/roothandle/spine1/spine2/spine3");
		Transform gun = transform.Find("mover/gun");
		Transform lElbow = spine3.Find("shoulder_L/uparm_L/elbow_L");
		Transform lLowArm = spine3.Find("shoulder_L/uparm_L/elbow_L/lowarm_L");
		Transform lHand = spine3.Find("shoulder_L/uparm_L/elbow_L/lowarm_L/hand_L");
		Transform rElbow = spine3.Find("shoulder_R/uparm_R/elbow_R");
		Transform rLowArm = spine3.Find("shoulder_R/uparm_R/elbow_R/lowarm_R");
		Transform rHand = spine3.Find("shoulder_R/uparm_R/elbow_R/lowarm_R/hand_R");
		
		// Grip transforms on the gun.
		Transform lHandGun = gun.Find("hand_L constraint");
		Transform lLowArmGun = gun.Find("lowarm_L constraint");
		Transform lElbowGun = gun.Find("elbow_L constraint");
		Transform rHandGun = gun.Find("hand_R constraint");
		Transform rLowArmGun = gun.Find("lowarm_R constraint");
		Transform rElbowGun = gun.Find("elbow_R constraint");
		
		// Look for a delta in the right and left hand and move
		// the whole weapon that amount to match.
		Vector3 deltaVector;
		deltaVector = rHand.position - rHandGun.position + (lHand.position - lHandGun.position);
		gun.position = gun.position + deltaVector;
		
		// Blend the left elbow angle
		lElbow.position = Vector3.Lerp (lElbow.position, lElbowGun.position, 0.3f * aimAmount);
		lElbow.rotation = Quaternion.Lerp (lElbow.rotation, lElbowGun.rotation, 0.3f * aimAmount);
		
		// Blend the left lowarm position and rotation to match the grip
		lLowArm.position = Vector3.Lerp (lLowArm.position, lLowArmGun.position, 0.7f * aimAmount);
		lLowArm.rotation = Quaternion.Lerp (lLowArm.rotation, lLowArmGun.rotation, 0.7f * aimAmount);
		
		// Blend the left hand exactly
		lHand.position = Vector3.Lerp (lHand.position, lHandGun.position, 1.2f * aimAmount);
		lHand.rotation = Quaternion.Lerp (lHand.rotation, lHandGun.rotation, 1.2f * aimAmount);
		

		// Blend the right elbow angle
		rElbow.position = Vector3.Lerp (rElbow.position, rElbowGun.position, 0.3f * aimAmount);
		rElbow.rotation = Quaternion.Lerp (rElbow.rotation, rElbowGun.rotation, 0.3f * aimAmount);
		
		// Blend the right lowarm position and rotation to match the grip
		rLowArm.position = Vector3.Lerp (rLowArm.position, rLowArmGun.position, 0.7f * aimAmount);
		rLowArm.rotation = Quaternion.Lerp (rLowArm.rotation, rLowArmGun.rotation, 0.7f * aimAmount);
		
		// Blend the right hand exactly
		rHand.position = Vector3.Lerp (rHand.position, rHandGun.position, 1.2f * aimAmount);
		rHand.rotation = Quaternion.Lerp (rHand.rotation, rHandGun.rotation, 1.2f * aimAmount);
		

		#if UNITY_EDITOR
		// Debug visualization in scene view	
		Debug.DrawRay(rHand.position, rHand.TransformDirection(Vector3.down), Color.white);
		Debug.DrawRay(rHand.position, rHand.TransformDirection(Vector3.right), Color.red);
		Debug.DrawRay(rHand.position, rHand.TransformDirection(Vector3.forward), Color.blue);	

		Debug.DrawRay(rHandGun.position, rHandGun.TransformDirection(Vector3.down), Color.white);
		Debug.DrawRay(rHandGun.position, rHandGun.TransformDirection(Vector3.right), Color.red);
		Debug.DrawRay(rHandGun.position, rHandGun.TransformDirection(Vector3.forward), Color.blue);

		Debug.DrawRay(rLowArm.position, rLowArm.TransformDirection(Vector3.down), Color.white);
		Debug.DrawRay(rLowArm.position, rLowArm.TransformDirection(Vector3.right), Color.red);
		Debug.DrawRay(rLowArm.position, rLowArm.TransformDirection(Vector3.forward), Color.blue);

		Debug.DrawRay(rLowArmGun.position, rLowArmGun.TransformDirection(Vector3.down), Color.white);
		Debug.DrawRay(rLowArmGun.position, rLowArmGun.TransformDirection(Vector3.right), Color.red);
		Debug.DrawRay(rLowArmGun.position, rLowArmGun.TransformDirection(Vector3.forward), Color.blue);	
		
		Debug.DrawRay(spine3.position, spine3.TransformDirection(Vector3.up), Color.green);
		
		#endif
	}
}
