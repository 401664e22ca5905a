/*
 * Starts patching on the Patcher component of the scene object named Patcher and shows its
 * progress text. The page has no buttons and moves on only when the status reaches Success or
 * Error.
 */
using UnityEngine;

public class WizardPagePatching : WizardPage
{
	public WizardPagePatching (string appFolder)
    {
		patcher = (Patcher)GameObject.Find("Patcher").GetComponent(typeof(Patcher));
		patcher.StartPatching(appFolder);
	}
	
	public override void DoText ()
    {
		GUILayout.Label(patcher.GetStatus().Description + ".");
	}
	
	public override void DoButtons ()
    {
		switch (patcher.GetStatus().State)
        {
            case ProcessState.Success:
                nextPage = new WizardPageSuccess();
                break;
            case ProcessState.Error:
                nextPage = new WizardPageError(patcher.GetStatus().Description);
                break;
		}
	}
	
	private Patcher patcher;
}
