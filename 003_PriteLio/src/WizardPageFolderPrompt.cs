/*
 * Lets the user type the game folder and then restarts detection from it. The text is kept in a
 * static field, so it survives when this page is rebuilt after a failed detection. On Update the
 * typed path is cut down to a base directory, made absolute and passed to a new detection page.
 */
using UnityEngine;
using System.IO;

public class WizardPageFolderPrompt : WizardPage {

	public WizardPageFolderPrompt (string appFolder)
    {
		// A detected folder takes priority. Otherwise the OS default is filled in only when the
		// field is still empty, so earlier input is kept.
		if (appFolder != "")
        {
			prompt = appFolder;
		}
        else if (prompt == "")
        {
            switch (OSDetect.OS)
            {
                case OSType.Mac:
                    prompt = FolderDetect.GetDefaultBaseDir() + Path.DirectorySeparatorChar + Patcher.appName + ".app";
                    break;
                case OSType.Windows:
                    prompt = "" + FolderDetect.GetDefaultBaseDir() + Path.DirectorySeparatorChar + Patcher.appName;
                    break;
            }
		}
	}
	
	public override void DoText ()
    {
		GUILayout.Label("Please enter the location of your game folder:");
		prompt = GUILayout.TextField(prompt);
		GUILayout.Label("\nClick Update to begin or Close to exit.");
	}
	
	public override void DoButtons ()
    {
		if (GUILayout.Button("Update", GUILayout.Width(100)))
        {
			// Protect from trailing backslashes
			string findRoot = prompt;
			
			// Remove any trailing backslashes, you silly user.
			if (BackslashCount(findRoot) > 1)
            {
				// Both slash kinds count as separators, and stripping stops before only one
				// separator is left.
				while (findRoot.Length > 0 && (BackslashCount(findRoot) > 1 && (findRoot[findRoot.Length - 1] == '\\' || findRoot[findRoot.Length - 1] == '/')))
                {
					findRoot = findRoot.Remove(findRoot.Length - 1);
				}
					
				// Safety check - is our location still pointing at the .app
				if (BackslashCount(findRoot) > 1)
                {
					// Steps up to the parent: for example, C:\Games\App\ is stripped to
					// C:\Games\App and then becomes C:\Games.
					findRoot = Path.GetDirectoryName(findRoot);
				}
			}
            else if (BackslashCount(findRoot) == 1)
            {
				// With a single separator the path is kept up to and including it, so C:\Games
				// becomes C:\.
				findRoot = findRoot.Substring(0, findRoot.IndexOfAny(new char[] { '\\', '/' }) + 1);
			}
			
			findRoot = Path.GetFullPath(findRoot);
			nextPage = new WizardPageFolderDetection(findRoot);
		}
		
		if (GUILayout.Button("Close", GUILayout.Width(100)))
        {
			Application.Quit();
		}
	}
	
	private int BackslashCount (string dir)
    {
		int count = 0;
		foreach (char letter in dir)
        {
			if (letter == '\\' || letter == '/')
            {
				++count;
			}
		}
		return count;
	}
	
	private static string prompt = "";
}
