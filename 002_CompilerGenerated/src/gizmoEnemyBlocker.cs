/*
 * An empty component; its single member, Main, has an empty body.
 */
using UnityEngine;
 
 [System.Serializable]
public class gizmoEnemyBlocker : MonoBehaviour {
public void Main() {
}
}
