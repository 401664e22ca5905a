/*
 * Final page after patching succeeds; Close quits the application.
 */
using UnityEngine;

public class WizardPageSuccess : WizardPage {

	public WizardPageSuccess ()
    {
	
	}
	
	public override void DoText ()
    {
		GUILayout.Label("Update complete.");
	}
	
	public override void DoButtons ()
    {
		if (GUILayout.Button("Close", GUILayout.Width(100)))
        {
			Application.Quit();
		}
	}
}
