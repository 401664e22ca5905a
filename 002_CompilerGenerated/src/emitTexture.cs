/*
 * Shows a burst from the child "circle" particle emitter while the fire button is held and a
 * selection flag is set. The flag is copied in Start from the "COselected" property of the
 * "PUSH-control 3" component on "Controlprefab", so Update only sees the value it had at Start
 * unless other code writes the public static field.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class emitTexture : MonoBehaviour
{
    public static Transform parentMesh;
    public float dist;
    public static bool COselected;
    private Transform sonar;

    public void Start()
    {
        COselected = RuntimeServices.UnboxBoolean(RuntimeServices.GetProperty(GameObject.Find("Controlprefab").GetComponent("PUSH-control 3"), "COselected"));
        // Assumes a child named "circle" that has a renderer and a particle emitter, which
        // changeColorOnClick uses.
        sonar = transform.Find("circle");
    }

    public void Update()
    {
        if (Input.GetButton("Fire1") && COselected)
            changeColorOnClick();
    }

    public void changeColorOnClick()
    {
        sonar.renderer.material.SetColor("_TintColor", Color.red);
        sonar.particleEmitter.maxEmission = 10.0f;
        sonar.renderer.material.SetColor("_TintColor", Color.blue);
        sonar.particleEmitter.maxEmission = 1.7f;
    }

    public void Main()
    {
    }
}
