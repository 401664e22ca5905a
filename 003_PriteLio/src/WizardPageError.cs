/*
 * End page that shows a failure message. Its only button is Close, which quits the application.
 */
using UnityEngine;

public class WizardPageError : WizardPage
{
	public WizardPageError (string errorText)
    {
		this.errorText = errorText;
	}
	
	public override void DoText ()
    {
		GUILayout.Label("Error: " + errorText + ".");
	}
	
	public override void DoButtons ()
    {
		if (GUILayout.Button("Close", GUILayout.Width(100)))
        {
			Application.Quit();
		}
	}
	
	private string errorText;
}
