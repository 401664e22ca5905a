using UnityEngine;

/// <summary>
/// Attach to a text object with a collider so the mouse events fire; action must name a public
/// method on GameController.
/// </summary>
[System.Serializable] public class Button : MonoBehaviour
{
    // The name of the method to call, e.g. "LoadLevelOne"
    public string action = "The name of the action";

    // The color to highlight with
    public Color highlightColor = Color.yellow;

    /// <summary>
    /// Enlarges from the 2x rest scale to 2.2x so hover stands out alongside the colour change.
    /// </summary>
    public void OnMouseEnter()
    {
        // change the color for the text
        guiText.material.color = highlightColor;

        // change the scale of the text
        transform.localScale = new Vector3(2.2f, 2.2f, 2.2f);
    }

    /// <summary>
    /// Restores white and the 2x scale, which must match the scale the button starts at.
    /// </summary>
    public void OnMouseExit()
    {
        // change the color back for the text
        guiText.material.color = Color.white;

        // change the scale of the text back to original
        transform.localScale = new Vector3(2, 2, 2);

    }

    /// <summary>
    /// Fails with a null reference if no GameController exists in the scene.
    /// </summary>
    public void OnMouseUp()
    {
        // cast to GameController since type of Object is known as GameController from FIndObjectOfType(typeof())
        GameController gameController = (GameController)FindObjectOfType(typeof(GameController));

        // have to cast the game manager into a gamecontroller type - so the find object 
        //goes looking for a script called gamecontroller - for the gameobj called game manager
        gameController.SendMessage(action);
    }
}
