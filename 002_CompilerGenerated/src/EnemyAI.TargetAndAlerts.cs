using UnityEngine;

/// <summary>
/// Members that EnemyAnimation and Gun use and neither EnemyAI piece declares.
/// </summary>
public partial class EnemyAI {
	// Set while a hit or reload animation plays: the animator only moves the enemy then.
	public bool animMoveOnly = false;
	public bool animActive = false;
	// The object this enemy is after (the player, once a gun near it has fired).
	public GameObject targetting;
	public GameObject bloodPrefab;

	// Spills `amount` drops of blood where the enemy stands.
	public void Bleed(int amount) {
		if (!bloodPrefab) return;
		for (int i = 0; i < amount; i++)
			Destroy(Instantiate(bloodPrefab, transform.position + Random.insideUnitSphere * 0.5f, Quaternion.identity), 2);
	}

	// The enemy that tells the others when a gun goes off near the target it is already after.
	internal EnemyAI multTimeDodger { get { return this; } }

	internal void AlertNearby() {
		Shout("boom");
	}

	// `enemy` has a new target it has not seen: it hears where the target is, if within `range`.
	internal void LostTarget(EnemyAI enemy, float range) {
		if (!enemy.targetting || Vector3.Distance(enemy.transform.position, enemy.targetting.transform.position) > range) return;
		enemy.StartCoroutine(enemy.Hear("boom", enemy.targetting.transform.position));
	}
}
