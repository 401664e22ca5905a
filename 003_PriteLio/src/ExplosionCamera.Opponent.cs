using UnityEngine;

public partial class ExplosionCamera : MonoBehaviour {

	/// <summary>
	/// Loads the opponent-explosion values, scaled by the factor that CycleCollisions gives from
	/// the crash's distance, and enables the glow. An own explosion still fading is not replaced.
	/// </summary>
	public void ExplodeOpponent(float factor) {
		if (isExplodeSelf) {
			return;
		}
		glowEffect.enabled = true;
		if (motionBlur != null) {
			motionBlur.enabled = true;
		}
		currentExplosionColor = opponentExplosionColor;
		currentGlowIntensity = opponentMaxGlowIntensity * factor;
		currentBlurSpread = opponentMaxBlurSpread * factor;
		currentMotionBlurAmount = opponentMaxMotionBlurAmount * factor;
		explosionDamping = opponentExplosionDamping;
		explosionGlowTintDamping = opponentExplosionGlowTintDamping;
		enabled = true;
	}
}
