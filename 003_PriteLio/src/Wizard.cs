/*
 * Hosts the patch wizard by drawing one centered panel on each GUI pass and handing its body text
 * and right-aligned button row to the current page. Pages only record a pending transition while
 * they draw. Update then swaps to that page, so a page change takes effect between GUI passes.
 * Start must set the first page before Update or OnGUI runs, because both use it.
 */
using UnityEngine;

public class Wizard : MonoBehaviour
{
	public GUIStyle background;
	
	public int textMarginTop = 167;
	public int textMarginBottom = 121;
	public int textMarginSides = 22;
	
	void Start ()
    {
		currentPage = new WizardPageWelcome();
	}
	
	void OnGUI ()
    {
		GUILayout.BeginArea(GetCenterRect(background.fixedWidth, background.fixedHeight), background);
		GUILayout.BeginHorizontal();
		GUILayout.Space(textMarginSides);
		GUILayout.BeginVertical();
		GUILayout.Space(textMarginTop);
		GUILayout.Label(Patcher.appName + " " + Patcher.newVersionNumber + " Patch");
		GUILayout.Space(2);
		currentPage.DoText();
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		currentPage.DoButtons();
		GUILayout.EndHorizontal();
		GUILayout.Space(textMarginBottom);
		GUILayout.EndVertical();
		GUILayout.Space(textMarginSides);
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}
	
	void Update()
    {
		currentPage = currentPage.GetNextPage();
	}
	
	private Rect GetCenterRect (float width, float height)
    {
		// For example, an 800x600 screen and a 400x300 background give a rect at (200, 150).
		Rect rect = new Rect((Screen.width - width) / 2, (Screen.height - height) / 2, width, height);
		return rect;
	}
	
	private WizardPage currentPage;
}
