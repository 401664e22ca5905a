/*
 * An empty behaviour: its Update and Main do nothing.
 */
using System;

[Serializable]
public class NewBehaviourScript : UnityEngine.MonoBehaviour
{
	public NewBehaviourScript()
	{
	}

	public void Update()
	{
	}

	public void Main()
	{
	}
}
