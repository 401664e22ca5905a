/// <summary>
/// Damages the player through Destroyable.ApplyDamage, at damage per second, while the player's
/// position lies inside this collider's bounding box.
/// </summary>
[System.Serializable]
public class Fire : UnityEngine.MonoBehaviour {
    public float damage;
    public UnityEngine.Transform player;
    public Fire() {
        ResetDamage();
    }
    public void Update() {
        if (collider.bounds.Contains(player.position)) player.GetComponent<Destroyable>().ApplyDamage(damage * UnityEngine.Time.deltaTime);
    }
    public void Main() {
    }
    internal void ResetDamage() => damage = 0f;
}
