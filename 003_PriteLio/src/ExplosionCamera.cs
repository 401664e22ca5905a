/*
 * Drives a short post-effect flash on a camera. ExplodeSelf switches on the glow and optional
 * motion blur, loads the own-explosion peak and damping values, and enables this component. Each
 * frame, Update eases the glow tint toward finalColor and the intensity, spread and blur back
 * toward rest. It switches everything off once the blur amount drops below switchOffThreshold. If
 * the glow is turned off elsewhere, Update stops itself on its next frame.
 */
using UnityEngine;

[RequireComponent(typeof(MotionBlur))]
[RequireComponent(typeof(GlowEffect))]
public partial class ExplosionCamera : MonoBehaviour {
	// parameters for your own explosion
	public float ownExplosionDamping;
	public float ownExplosionGlowTintDamping;
	public float opponentExplosionDamping;
	public float opponentExplosionGlowTintDamping;
	/// <summary>
	/// Compared with the decaying motion-blur amount, which only approaches 0, so it must be above
	/// 0 for the effect to end.
	/// </summary>
	public float switchOffThreshold;
	
	public Color ownExplosionColor;
	public float ownMaxGlowIntensity;
	public float ownMaxBlurSpread;
	public float ownMaxMotionBlurAmount;

	// parameters for an opponent's explosion
	public Color opponentExplosionColor;
	public float opponentMaxGlowIntensity;
	public float opponentMaxBlurSpread;
	public float opponentMaxMotionBlurAmount;
	
	// default parameters
	private Color currentExplosionColor;
	private float currentGlowIntensity;
	private float currentBlurSpread;
	private float currentMotionBlurAmount;
	
	/// <summary>
	/// Loaded when an explosion starts; Update reads only these.
	/// </summary>
	private float explosionDamping;
	private float explosionGlowTintDamping;
	
	private Color finalColor;
	private GlowEffect glowEffect;
	private MotionBlur motionBlur;
	
	private bool isExplodeSelf;
	
	void Awake() {
		glowEffect = (GlowEffect) GetComponent(typeof(GlowEffect));
		motionBlur = (MotionBlur) GetComponent(typeof(MotionBlur));
		
		// default state off
		glowEffect.enabled = false;
		// Every use of motionBlur is null-checked.
		if (motionBlur != null) {
			motionBlur.enabled = false;
		}
	}
	
	void Update() {
		// When the glow was switched off from outside, the component disables itself without
		// touching the effects.
		if (!glowEffect.enabled) {
			enabled = false;
			return;
		}
		
		// Lerp with t = damping × deltaTime is a frame-rate-dependent decay: with damping 2 at 60
		// fps, each frame closes about 3.3% of the remaining gap. Blur spread rests at 0.5, not 0.
		currentExplosionColor = Color.Lerp(currentExplosionColor, finalColor, explosionGlowTintDamping * Time.deltaTime);
		currentGlowIntensity = Mathf.Lerp(currentGlowIntensity, 0f, explosionDamping * Time.deltaTime);
		currentBlurSpread = Mathf.Lerp(currentBlurSpread, 0.5f, explosionDamping * Time.deltaTime);
		currentMotionBlurAmount = Mathf.Lerp(currentMotionBlurAmount, 0f, explosionDamping * Time.deltaTime);
		
		glowEffect.glowTint = currentExplosionColor;
		glowEffect.glowIntensity = currentGlowIntensity;
		glowEffect.blurSpread = currentBlurSpread;
		if (motionBlur != null) {
			motionBlur.blurAmount = currentMotionBlurAmount;
		}
		
		// Only the motion-blur amount decides the end, so glow intensity may still be above zero
		// when it is cut.
		if (currentMotionBlurAmount < switchOffThreshold) {
			glowEffect.enabled = false;
			if (motionBlur != null) {
				motionBlur.enabled = false;
			}
			this.enabled = false;
			this.isExplodeSelf = false;
		}
	}
	
	public void ExplodeSelf() {
		isExplodeSelf = true;
		
		glowEffect.enabled = true;
		if (motionBlur != null) {
			motionBlur.enabled = true;
		}
		
		currentExplosionColor = ownExplosionColor;
		currentGlowIntensity = ownMaxGlowIntensity;
		currentBlurSpread = ownMaxBlurSpread;
		currentMotionBlurAmount = ownMaxMotionBlurAmount;
		explosionDamping = ownExplosionDamping;
		explosionGlowTintDamping = ownExplosionGlowTintDamping;

		// Enabled last, so Update starts on the next frame with all values loaded.
		enabled = true;
	}
}
