using UnityEngine;

/// <summary>
/// A coin: spins while enabled (its coinRenderer enables it only while it is seen), and is counted into
/// the score and removed when the player touches it.
/// </summary>
[System.Serializable]
public class coin : MonoBehaviour
{
	public float spinSpeed = 180;
	public AudioClip pickupSound;

	public void Update()
	{
		transform.Rotate(0, spinSpeed * Time.deltaTime, 0);
	}

	public void OnTriggerEnter(Collider other)
	{
		if (!other.CompareTag("Player")) return;
		_staticvars.score++;
		if (pickupSound) AudioSource.PlayClipAtPoint(pickupSound, transform.position);
		Destroy(gameObject);
	}
}
