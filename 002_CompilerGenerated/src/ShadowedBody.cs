/*
 * Puts every renderer under this object on layer 1 while a raycast finds something in the
 * direction set by the "Sun mover" object, and on layer 0 otherwise. The renderer list is gathered
 * once in Start, so renderers added later are not switched.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ShadowedBody : MonoBehaviour
{
    public float mySize;

    private Transform mover;

    private UnityScript.Lang.Array rens = new UnityScript.Lang.Array();

    public void Start()
    {
        this.mover = GameObject.Find("Sun mover").transform;
        this.rens = (UnityScript.Lang.Array)(System.Array)this.gameObject.GetComponentsInChildren(typeof(Renderer));
    }

    public void Update()
    {
        Vector3 position = this.mover.position;
        // Moves the mover here briefly to take a point 200 units along its local -z, then puts it
        // back, so only the mover's rotation decides the direction.
        this.mover.position = this.transform.position;
        Vector3 vector = this.mover.TransformPoint(new Vector3(0f, 0f, -200f));
        this.mover.position = position;
        Vector3 normalized = (vector - this.transform.position).normalized;
        RaycastHit raycastHit = default(RaycastHit);
        // The ray starts mySize along the direction, skipping that first stretch, and looks up to
        // 200 units.
        bool flag = Physics.Raycast(this.transform.position + normalized * this.mySize, normalized, out raycastHit, 200f);
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(this.rens);
        while (enumerator.MoveNext())
        {
            Renderer renderer = (Renderer)RuntimeServices.Coerce(enumerator.Current, typeof(Renderer));
            if (flag)
            {
                renderer.gameObject.layer = 1;
            }
            else
            {
                renderer.gameObject.layer = 0;
            }
        }
    }

    public void Main()
    {
    }
}
