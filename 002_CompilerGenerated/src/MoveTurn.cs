using UnityEngine;

[System.Serializable] public class MoveTurn : MonoBehaviour
{
    public MoveTurn() {
	}

    public void Update()
    {
        // allows you to "move" char back and forth and turn machine
        transform.Translate(Input.GetAxis("Vertical") * 0.25f, 0, 0);
        // Turns about local z by up to 3 degrees per frame.
        transform.Rotate(0, 0, Input.GetAxis("Horizontal") * 3);
    }
}
