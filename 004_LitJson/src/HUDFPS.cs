/*
 * Keeps a 100-slot FPS history, and Show draws a colored label for the minimum over part of it.
 */
using UnityEngine;

public class HUDFPS : MonoBehaviour
{
	public bool m_Show = false;
	public bool m_SoundShow = false;
    
	float[] m_FPSHistory = new float[100];
    
	float m_LastTime = 0;
	int m_Counter = 0;
	string SoundOut;
	
	/// <summary>
	/// Reads slots i through i+batch-1, so i+batch must not exceed 100. Minimum FPS of 12 gives
	/// red, 18 gives yellow, 25 gives blue, and 30 or more gives green.
	/// </summary>
	void Show(int i, int batch)
	{
		float low = m_FPSHistory[i];
		float high = m_FPSHistory[i];
		float average = 0;

		for(int j = 0; j < batch; ++j)
		{
			low = Mathf.Min(low, m_FPSHistory[i + j]);
			high = Mathf.Max(high, m_FPSHistory[i + j]);
			average += m_FPSHistory[i + j];
		}
		average /= (float)batch;

		if (low < 15f)
			GUI.color = Color.red;
		else if (low < 20)
			GUI.color = Color.yellow;
		else if(low < 30)
			GUI.color = Color.blue;
		else
			GUI.color = Color.green;

		GUILayout.Label(string.Format("{0:F2} min FPS", low));
	}

}
