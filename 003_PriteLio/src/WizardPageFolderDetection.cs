/*
 * Runs automatic game-folder detection and shows its progress. The constructor finds the
 * FolderDetect component on the scene object named Patcher and starts it from the given base
 * directory. On each GUI pass the detector's status decides the next step: Success leads to
 * patching, while Error or Cancel leads to a platform-specific fallback.
 */
using UnityEngine;

public class WizardPageFolderDetection : WizardPage
{
	public WizardPageFolderDetection (string baseDir)
    {
		detector = (FolderDetect)GameObject.Find("Patcher").GetComponent(typeof(FolderDetect));
		detector.StartDetection(baseDir);
	}
	
	public override void DoText ()
    {
		GUILayout.Label (detector.GetStatus().Description + ".");
	}
	
	public override void DoButtons ()
    {
		switch (detector.GetStatus().State)
        {
            case ProcessState.Success:
                nextPage = new WizardPagePatching(detector.GetAppFolder());
                break;
            case ProcessState.Error:
                nextPage = GetFolderNotFoundPage();
                break;
		}
		
		if (GUILayout.Button("Cancel", GUILayout.Width(100)))
        {
			detector.StopDetection();
			nextPage = GetFolderNotFoundPage();
		}
	}
	
	/// <summary>
	/// On Mac the detector's message is shown as an error. On Windows the user can type the folder,
	/// with the detector's reported folder filled in.
	/// </summary>
	private WizardPage GetFolderNotFoundPage () {
		WizardPage page = null;
        switch (OSDetect.OS)
        {
            case OSType.Mac:
                page = new WizardPageError(detector.GetStatus().Description);
                break;
            case OSType.Windows:
                page = new WizardPageFolderPrompt(detector.GetAppFolder());
                break;
        }
		return page;
	}
	
	private FolderDetect detector;
}
