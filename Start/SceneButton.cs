using UnityEngine;

// A clickable object of the scene that sends a message to a script (the scene's buttons).
public class SceneButton : MonoBehaviour
{
    public Component target;
    public string message;

    public void OnMouseUp()
    {
        target.SendMessage(message);
    }
}
