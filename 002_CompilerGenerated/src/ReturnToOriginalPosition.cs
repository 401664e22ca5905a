using UnityEngine;

[System.Serializable] public class ReturnToOriginalPosition : MonoBehaviour
{
    public ReturnToOriginalPosition() {
	}
	
	// let me select where the char starts
    public Vector3 respawnPosition;

    public Quaternion respawnRotation;

    // read in where char is located (beginning) when the play button first clicked
    public void Awake()
    {
        // Captured in Awake, before any Update, so the reset target is the placed starting pose.
        this.respawnPosition = transform.position;

        this.respawnRotation = transform.rotation;

    }

    // return to original position if hits space
    public void Update()
    {
        // GetButton is true every frame the key is held, so the piece stays pinned at the start
        // while held.
        if (Input.GetButton("Jump"))
        {
            transform.position = this.respawnPosition;
            transform.rotation = respawnRotation;
        }

    }
}
