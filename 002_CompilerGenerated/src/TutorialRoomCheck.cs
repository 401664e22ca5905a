/*
 * Shows tutorial hint text for the room the object is in. While it overlaps a trigger named room1
 * to room9, OnTriggerStay sets room to the matching number 1 to 9. OnGUI then draws that room's
 * label in a 400-wide box near the bottom-left of the screen. Leaving a trigger does not reset
 * room, so the last hint stays up until another room trigger is touched.
 */
using System;
using UnityEngine;

[Serializable]
public class TutorialRoomCheck : MonoBehaviour
{
    /// <summary>
    /// 0 means no room yet, and OnGUI draws nothing for it.
    /// </summary>
    public int room = 0;

    public int textheight;

    public int vert;

    public GUISkin customSkin;

    public virtual void Start()
    {
        this.textheight = 200;

        // Places the 200-high label 40 pixels above the bottom edge; on a 768-high screen vert =
        // 768 - 200 - 40 = 528. It is computed only once, so a later change of screen size does
        // not move the label.
        this.vert = Screen.height - this.textheight - 40;
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// A collider whose name matches none of these leaves room unchanged.
    /// </summary>
    public virtual void OnTriggerStay(Collider other)
    {
        if (other.name == "room1") this.room = 1;

        if (other.name == "room2") this.room = 2;

        if (other.name == "room3") this.room = 3;

        if (other.name == "room4") this.room = 4;

        if (other.name == "room5") this.room = 5;

        if (other.name == "room6") this.room = 6;

        if (other.name == "room7") this.room = 7;

        if (other.name == "room8") this.room = 8;

        if (other.name == "room9") this.room = 9;
    }

    public virtual void OnGUI()
    {
        GUI.skin = this.customSkin;

        if (this.room == 1)
            GUI.Label(new Rect(40, this.vert, 400, this.textheight),
                      "Click with your mouse on the star, the so called FLARE. With the FLARE you control your game.\nIf you keep pressing, the little white discs will move away. They are called PSHEMs. You have to take care of them!\nIf you keep pressing both mouse-buttons, they will follow your FLARE. Then try to interact your PSHEMs with the other objects!\nTo proceed to the next upper room, use the keyboard-arrows or the WASD-keys.");

        if (this.room == 2) GUI.Label(new Rect(40, this.vert, 400, this.textheight), "There is another door-puzzle: \nYou have to activate both rectangles by placing on each plate one disc.\nTo receive two discs, you simply have to split your single disc!\nClick on the disc to split your disc as many times you want!");

        if (this.room == 3) GUI.Label(new Rect(40, this.vert, 400, this.textheight), "These triangles can copy the disc that touches them.");

        if (this.room == 4) GUI.Label(new Rect(40, this.vert, 400, this.textheight), "Be careful! You can destroy this EAP\nby sending your PHSEMs to it!\nBut you will have to sacrify your PSHEMs!\nThe animated lines indicate the dangerousness of the EAP.\nObserve and learn...");

        if (this.room == 5) GUI.Label(new Rect(40, this.vert, 400, this.textheight), "Have you ever tried double-clicking somewhere?\nThis could help you controlling your FLARE...");

        // Room 6 shows an empty label.
        if (this.room == 6) GUI.Label(new Rect(40, this.vert, 400, this.textheight), System.String.Empty);

        if (this.room == 7) GUI.Label(new Rect(40, this.vert, 400, this.textheight), "This EAP is stronger than the others before.\nDo you see the difference of the animated lines?");

        if (this.room == 8) GUI.Label(new Rect(40, this.vert, 400, this.textheight), "EAPs with such strong pulsating lines are the most dangerous ones!\nThey even attract your PHSEMs! \nYou cannot destroy these ones!");

        if (this.room == 9) GUI.Label(new Rect(40, this.vert, 400, this.textheight), "That's the goal of your PSHEM! The saving light!");
    }

    public virtual void Main()
    {
    }
}
