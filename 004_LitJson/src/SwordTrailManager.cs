/*
 * Keeps a single instance whose material is shared by the mesh objects that CreateSwordTrailObject
 * builds.
 */
using UnityEngine;

public class SwordTrailManager : MonoBehaviour {

	public Material mat;
	static private SwordTrailManager stm;

	void Awake()
	{
        if (stm == null)
        {
            stm = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
	}

    static public GameObject CreateSwordTrailObject()
    {
		GameObject obj = new GameObject("SwordTrailMesh");
        obj.AddComponent("MeshFilter");
        obj.AddComponent("MeshRenderer");
		if(stm != null)
		{
			// Without an instance, the new object gets no material.
			obj.renderer.sharedMaterial = stm.mat;
		}
        return obj;
    }
}
