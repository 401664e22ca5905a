/*
 * Finds the installed copy of the application named by Patcher.appName and reports progress
 * through a ProcessStatus, which callers poll with GetStatus before reading GetAppFolder.
 * StartDetection starts Go, which marks the status Busy, waits a frame, uses the platform default
 * folder when none was given, and then waits for FindAppFolder. FindAppFolder first checks one
 * expected location and then checks the immediate subfolders of the base folder, one per frame. It
 * ends in Success or Error. StopDetection stops both coroutines and sets the not-found message as
 * an Error.
 */
using UnityEngine;
using System.Collections;
using System.IO;

struct FindAppDirs
{
public string baseDir;
	
	public FindAppDirs(string baseDir)
	{
		this.baseDir = baseDir;
	}
}

public class FolderDetect : MonoBehaviour
{
	private ProcessStatus status;
	/// <summary>
	/// Stays empty until a search succeeds.
	/// </summary>
	private string appFolder = "";
	
	// Use this for initialization
	void Start ()
	{
		// The status is created here, so Start must run before StartDetection or StopDetection.
		status = new ProcessStatus(ProcessState.Idle, "Ready");
	}
	
	public void StartDetection(string baseDir)
	{
		string method = "Go";
		FindAppDirs dirs = new FindAppDirs(baseDir);
		// Starting the coroutine by its string name is what lets StopDetection stop it by that
		// name.
		StartCoroutine(method, dirs);
	}
	
	public void StopDetection()
	{
		StopCoroutine("FindAppFolder");
		StopCoroutine("Go");
		status.SetStatus(ProcessState.Error, GetStatusMessage(false));
	}
	
	private IEnumerator Go(FindAppDirs dirs)
	{
		status.SetStatus(ProcessState.Busy, "Searching for \"" + Patcher.appName + "\"");
		
		yield return 0;
		
		if (dirs.baseDir == "")
		{
			// An empty base folder means the platform default should be searched.
			dirs.baseDir = GetDefaultBaseDir();
		}

		yield return StartCoroutine("FindAppFolder", dirs);
	}
	
	public static string GetDefaultBaseDir()
	{
		string baseDir = "";
		switch(OSDetect.OS)
		{
			case OSType.Mac:
				// Goes two levels above the data folder. For example,
				// "/Applications/Patch.app/Contents" gives "/Applications/", the folder that holds
				// the patcher bundle.
				baseDir = Path.GetFullPath(Application.dataPath + "/../../");
				break;
			case OSType.Windows:
				baseDir = @"C:\Program Files";
				break;
		}
		return baseDir;
	}
	
	private IEnumerator FindAppFolder(FindAppDirs dirs)
	{
		bool found = false;
		
		switch(OSDetect.OS)
		{
			case OSType.Mac:
				//check base dir first
				if (File.Exists(Patcher.appName + ".app/Contents/MacOS/" + Patcher.appName))
				{
					appFolder = Patcher.appName + ".app";
					found = true;
					break;
				}
				
				if (!Directory.Exists(dirs.baseDir))
				{
					break;	
				}
				
				//check any subfolders
				string[] appList = Directory.GetDirectories(dirs.baseDir);
				for (int i=0, count=appList.Length; i<count; i++)
				{
					string app = appList[i];
					if (!found && File.Exists(app + "/Contents/MacOS/" + Patcher.appName))
					{
						appFolder = app;
						found = true;
						// This break leaves only the for loop. The break after the loop then
						// leaves the switch.
						break;
					}

					yield return 0;
				}
				break;
			case OSType.Windows:
				//check base dir first
				if (File.Exists(dirs.baseDir + @"\" + Patcher.appName + @"\" + Patcher.appName + ".exe"))
				{
					appFolder = dirs.baseDir + @"\" + Patcher.appName;
					found = true;
					break;
				}
				
				if (!Directory.Exists(dirs.baseDir))
				{
					break;	
				}
				
				//check any subfolders
				string[] dirList = Directory.GetDirectories(dirs.baseDir);
				for (int i=0, count=dirList.Length; i<count; i++)
				{
					string dir = dirList[i];
					Debug.Log("dir: " + dir);
					// Only one level below the base folder is searched. Deeper folders are never
					// examined.
					if (!found && File.Exists(dir + @"\" + Patcher.appName + ".exe"))
					{
						appFolder = dir;
						found = true;
						break;
					}
				
					yield return 0;
				}
				break;
		}
		
		if (found)
		{
			status.SetStatus(ProcessState.Success, GetStatusMessage(found));
		}
		else
		{
			status.SetStatus(ProcessState.Error, GetStatusMessage(found));
		}
		
		yield return 0;
	}

	private string GetStatusMessage(bool found)
	{
		string statusMsg = "";
		if (found)
		{
			// Appends to the current Busy text, giving for example "Searching for \"X\"...done".
			statusMsg = status.Description + "...done";
		}
		else
		{
			switch(OSDetect.OS)
			{
				case OSType.Mac:
					// The Mac message asks the user to move the patcher next to the application,
					// because the default search starts in the folder that holds the patcher
					// bundle.
					statusMsg = "\"" + Patcher.appName + "\" was not found.\n\nPlease move this patch application into the same folder as \"" + Patcher.appName + "\" (e.g. \"/Applications\") and run it again";
					break;
				case OSType.Windows:
					statusMsg = "\"" + Patcher.appName + "\" was not found";
					break;
			}
		}
		return statusMsg;
	}
	
	private void DebugLog(string text, bool error)
	{
		if (text != "")
		{
			if (!error)
			{
				Debug.Log(text);
			}
			else
			{
				Debug.LogWarning(text);	
			}
		}
	}
	
	public ProcessStatus GetStatus()
	{
		return status;	
	}

	public string GetAppFolder()
	{
		return appFolder;
	}
}
