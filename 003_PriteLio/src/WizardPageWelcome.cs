/*
 * First page: it states the version change, and Update starts folder detection with an empty base
 * directory while Close quits.
 */
using UnityEngine;

public class WizardPageWelcome : WizardPage
{
	public WizardPageWelcome ()
    {
		
	}
	
	public override void DoText ()
    {
		GUILayout.Label("This will update " + Patcher.appName + " from version " + Patcher.oldVersionNumber + " to version " + Patcher.newVersionNumber + ".\n\nClick Update to begin or Close to exit.");
	}
	
	public override void DoButtons ()
    {
		if (GUILayout.Button("Update", GUILayout.Width(100)))
        {
			nextPage = new WizardPageFolderDetection("");
		}
		
		if (GUILayout.Button("Close", GUILayout.Width(100)))
        {
			Application.Quit();
		}
	}
}
