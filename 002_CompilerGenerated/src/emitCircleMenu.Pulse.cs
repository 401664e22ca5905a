using System.Collections;
using UnityEngine;

/// <summary>
/// The menu circle's pulse, which emitCircleMenu.Update starts: tints the circle's particles red and
/// emits more, then after colorTime back to blue and calm.
/// </summary>
public partial class emitCircleMenu {
	public IEnumerator MenuCircle() {
		Transform sonar = transform.Find("circle");
		if (!sonar) yield break;
		sonar.renderer.material.SetColor("_TintColor", Color.red);
		sonar.particleEmitter.maxEmission = 10.0f;
		yield return new WaitForSeconds(colorTime);
		sonar.renderer.material.SetColor("_TintColor", Color.blue);
		sonar.particleEmitter.maxEmission = 1.7f;
	}
}
