/*
 * Menu label that shifts its GUIText 5 pixels right while hovered and records hover and press in
 * the inside and click flags.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]
public class DifficultyButton : MonoBehaviour {
	public 	int 					level = 0;
	public	GUIText					text;

    public bool inside = false;
    public bool click = false;
    public float norm = 0;

    public void Start () {
        // norm records the resting x offset, so both hover handlers set absolute positions and
        // repeated enter and exit events cannot drift the text.
        norm = text.pixelOffset.x;
    }

    public void OnMouseEnter () {
        inside = true;
        Vector2 offset = text.pixelOffset;
        offset.x = norm + 5;
        text.pixelOffset = offset;
    }

    public void OnMouseExit () {
        inside = false;
        Vector2 offset = text.pixelOffset;
        offset.x = norm;
        text.pixelOffset = offset;
    }

    public void OnMouseDown () {
        click = true;
    }

    public IEnumerator OnMouseUp () {
        yield break;
    }
}
