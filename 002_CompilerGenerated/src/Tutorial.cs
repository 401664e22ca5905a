/*
 * Runs the tutorial level's doors and pause menu. Each frame it reads the activated flags of three
 * named activation objects through late-bound property lookups and stores them in static fields.
 * It destroys door one when the box is active, and door two when both fields are active. Escape or
 * the pause menu toggles pause by setting Time.timeScale to 0 or 1, and OnDestroy sets it back to
 * 1. OnGUI draws a lost box when no object named PSHEMprefab 2 exists, and a pause box while
 * paused, each with restart and menu buttons.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class Tutorial : MonoBehaviour
{
    public static bool boxActive1;

    public static bool fieldactive1A;

    public static bool fieldactive1B;

    public GameObject DoorPrefab1;

    public GameObject DoorPrefab2;

    public Transform destroyedDoor;

    private Transform DoorExplosion;

    private GameObject PSHEM;

    public GUISkin customSkin;

    public bool pause;

    public virtual void Start() => this.pause = false;

    public virtual void Update()
    {
        if (Input.GetKeyDown("escape")) this.escape();

        // Looked up again every frame; OnGUI reads a null result as the lost state.
        this.PSHEM = GameObject.Find("PSHEMprefab 2");

        boxActive1 = RuntimeServices.UnboxBoolean(RuntimeServices.GetProperty(GameObject.Find("BoxActivation1").GetComponent("BoxActivated"), "activated"));

        fieldactive1A = RuntimeServices.UnboxBoolean(RuntimeServices.GetProperty(GameObject.Find("FieldActivation1A").GetComponent("FieldActivated"), "activated"));


        fieldactive1B = RuntimeServices.UnboxBoolean(RuntimeServices.GetProperty(GameObject.Find("FieldActivation1B").GetComponent("FieldActivated"), "activated"));

        // After Destroy the reference compares equal to null, so the null check stops the door
        // being destroyed again while the flag stays true.
        if (boxActive1 && this.DoorPrefab1 != null) this.destroyDoor(this.DoorPrefab1);

        if (fieldactive1A && fieldactive1B && this.DoorPrefab2 != null) this.destroyDoor(this.DoorPrefab2);
    }

    public virtual void destroyDoor(GameObject door)
    {
        door.renderer.material.SetColor("_TintColor", Color.green);

        this.DoorExplosion = (Transform) UnityEngine.Object.Instantiate(this.destroyedDoor, door.transform.position, Quaternion.identity);

        UnityEngine.Object.Destroy(door);
    }

    public virtual void escape()
    {
        if (RuntimeServices.EqualityOperator(this.pause, false)) this.pause = true; else this.pause = false;
        Time.timeScale = this.pause ? 0f : 1f;
    }

    public virtual void OnDestroy() => Time.timeScale = 1f;

    public virtual void OnGUI()
    {
        GUI.skin = this.customSkin;

        int pausedBox = 500;

        // Centres the 500-wide box: on a 1280-wide screen num = 640 - 250 = 390.
        int num = (Screen.width / 2) - (pausedBox / 2);

        if (this.PSHEM == null)
        {
            GUI.Box(new Rect(num, (Screen.height / 2) - 80, (float) pausedBox, 130), "\n\nyou LOST all your PSHEMs!");

            if (GUI.Button(new Rect((Screen.width / 2) - 130, Screen.height / 2, 120, 20), "restart level")) Application.LoadLevel(Application.loadedLevel);


            if (GUI.Button(new Rect((Screen.width / 2) + 10, Screen.height / 2, 120, 20), "back to menu")) Application.LoadLevel(0);
        }

        if (this.pause)
        {
            GUI.Box(new Rect(num, (Screen.height / 2) - 80, (float) pausedBox, 130), "\n\ngame paused");

            if (GUI.Button(new Rect((Screen.width / 2) - 190, Screen.height / 2, 120, 20), "back to game"))
                this.escape();


            if (GUI.Button(new Rect((Screen.width / 2) - 60, Screen.height / 2, 120, 20), "restart level"))
                Application.LoadLevel(Application.loadedLevel);


            if (GUI.Button(new Rect((Screen.width / 2) + 70, Screen.height / 2, 120, 20), "back to menu")) Application.LoadLevel(0);
        }
    }

    public virtual void Main()
    {
    }
}
