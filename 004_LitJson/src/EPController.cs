/*
 * Spawns an EP element prefab, chosen by a number typed into an on-screen field, at this object's
 * position and rotation. Each press of the button destroys the instance kept in prefab, then loads
 * and instantiates the selected prefab through InstantiateEPELement.
 */
using System;
using UnityEngine;

public class EPController : MonoBehaviour
{
    private GameObject prefab;

    public static GameObject LoadEPElementPrefab(int index)
    {
        return Resources.LoadAssetAtPath("Assets/_BuildProducts/Prefabs/EPs/EPElements/epe[" + index.ToString() + "].prefab", typeof(GameObject)) as GameObject;
    }

    public static GameObject InstantiateEPELement(int index, Vector3 _position, Quaternion _rotation)
    {
        GameObject b = AssetLoader.Load("Prefabs/EPs/EPElements/epe[" + index.ToString() + "].prefab", typeof(GameObject), true, false, true) as GameObject;

        if (b != null)
        {
            return Instantiate(b, _position, _rotation) as GameObject;
        }

        return null;
    }

    void OnGUI()
    {
        Rect rect = new Rect(0, 25, 200, 20);
        // The leading "0" makes an empty field parse as 0 instead of failing.
        selection = Convert.ToInt32("0" + GUI.TextField(rect, selection.ToString() ?? ""));
        if (GUI.Button(new Rect(200, 25, 200, 20), "Emit Again"))
        {
            if (prefab != null)
            {
                DestroyImmediate(prefab);
            }

            prefab = InstantiateEPELement(selection, transform.position, transform.rotation);
        }
    }

    private int selection = 295;
}
