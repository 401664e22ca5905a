using UnityEngine;

/// <summary>
/// The player's (and each enemy's) walker: moves its character controller by the inputs that Player
/// or EnemyAI set, crouching, jumping and falling, and plays footsteps while it walks.
/// </summary>
public partial class FPSWalker {
	public float speed = 6;
	public float crouchSpeed = 3;
	public float jumpSpeed = 8;
	public float gravity = 20;
	public float crouchHeight = 1;
	public float smackForce = 10;
	public AudioSource walkSoundSource;
	public AudioClip[] walkSounds;
	public float walkSoundLength = 0.4f;
	public float verticalInput = 0;
	public float horizontalInput = 0;
	public bool crouchInput = false;
	public bool jumpInput = false;
	public bool stop = false;
	public Vector3 moveDirection = Vector3.zero;
	private bool grounded = false;
	private float standingHeight = 2;
	private CharacterController controller;

	public void Awake() {
		controller = (CharacterController)GetComponent(typeof(CharacterController));
		if (controller) standingHeight = controller.height;
	}

	public void Start() {
		StartCoroutine(TriggerWalkSounds());
	}

	public void FixedUpdate() {
		if (!controller) return;
		if (grounded && !stop) {
			moveDirection = transform.TransformDirection(new Vector3(horizontalInput, 0, verticalInput)) * (crouchInput ? crouchSpeed : speed);
			if (jumpInput) moveDirection.y = jumpSpeed;
		}
		moveDirection.y -= gravity * Time.deltaTime;
		grounded = (controller.Move(moveDirection * Time.deltaTime) & CollisionFlags.CollidedBelow) != 0;
		controller.height = Mathf.Lerp(controller.height, crouchInput ? crouchHeight : standingHeight, Time.deltaTime * 10);
	}

	// Knocked back by an enemy's whack.
	public void Smack(Vector3 direction) {
		moveDirection += direction * smackForce;
	}

	internal CharacterController GetController() { return controller; }
	internal float GetStandingHeight() { return standingHeight; }
}
