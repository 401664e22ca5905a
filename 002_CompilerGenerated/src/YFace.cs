/*
 * Each frame turns the object to face the main camera, rotating only about the vertical axis.
 */
using UnityEngine;

[System.Serializable]
public class YFace : MonoBehaviour
{
    public YFace()
    {
    }
    
    public void Update()
    {
        if (!UnityEngine.Camera.main)
        {
            return;
        }
        Vector3 v1 = UnityEngine.Camera.main.transform.position - this.transform.position;
        // Zeroing height keeps the object upright.
        v1.y = 0;
        this.transform.rotation = UnityEngine.Quaternion.LookRotation(v1);
    }
    
    public void Main()
    {
    }
}
