/*
 * Shows a window listing every pad key name in a one-column grid; picking one stores its index,
 * and Update keeps calling RemapPadKey for that key each frame until it reports success.
 */
using UnityEngine;

public class ConfigurableInputTest : MonoBehaviour 
{
	private float winX 		= 10.0f;
	private float winY 		= 10.0f;
	/// <summary>
	/// -1 means no key is waiting to be remapped.
	/// </summary>
	private int config 		= -1;
	
	private void InputTestFunc(int id) 
	{
		int numKeys = ConfigurableInput.NumKeys();
		string[] str = new string[numKeys];
		
		for (int i = 0; i < numKeys; i++) 
		{
			str[i] = ConfigurableInput.GetPadKeyName((ConfigurableInput.Key)i);
		}
		Rect rect = new Rect(10, 30, 100, numKeys * 20);
		config = GUI.SelectionGrid(rect, config, str, 1);
	}
	
	private void OnGUI() 
	{	
		Rect winRect = new Rect(winX, winY, 150, 550);
		GUI.Window(0, winRect, InputTestFunc, "Input Setup");
	}
	
	private void Update()
	{
		if (config != -1) 
		{
			int numKeys = ConfigurableInput.NumKeys();
			if (config < numKeys) 
			{
				if (ConfigurableInput.RemapPadKey((ConfigurableInput.Key)config)) 
				{
					config = -1;
				}
			}
		}
	}
}
