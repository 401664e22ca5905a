/*
 * Builds an update package from an old and a new copy of an application. SaveMD5 walks the old
 * tree and writes one MD5 text file per file under md5Folder, and DiffFiles walks the new tree and
 * writes one xdelta3 patch per file under patchFolder. Both are coroutines that yield once per
 * file and recurse into subfolders by starting themselves by name, passing each folder's path
 * relative to its root so the output mirrors the source layout. Progress and tool output go
 * through DebugLog into a newest-first log string that OnGUI draws every frame.
 */
using UnityEngine;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;

/// <summary>
/// Bundles a root and a relative subfolder into one value, because starting a coroutine by name
/// passes a single argument.
/// </summary>
struct SaveMD5Dirs
{
public string oldRoot;
public string subDir;
	public SaveMD5Dirs(string oldRoot, string subDir)
	{
		this.oldRoot = oldRoot;
		this.subDir = subDir;
	}
}

struct DiffFilesDirs
{
public string newRoot;
public string oldRoot;
public string subDir;
	public DiffFilesDirs(string newRoot, string oldRoot, string subDir)
	{
		this.newRoot = newRoot;
		this.oldRoot = oldRoot;
		this.subDir = subDir;
	}
}

public class Diff : MonoBehaviour
{
	/// <summary>
	/// These paths are relative, so they resolve against the process working directory.
	/// </summary>
	private string newApp = @"App Versions\New";
	private string oldApp = @"App Versions\Old";
	private string patchFolder = @"Patch Files";
	private string md5Folder = @"MD5 Files";
	/// <summary>
	/// Holds the newest text first and is trimmed to at most 5000 characters by DebugLog.
	/// </summary>
	private string log = "";
	
	// Use this for initialization
	void Start ()
	{
		StartCoroutine("Go");	
	}
	
	private IEnumerator Go()
	{
		yield return 0;
	}
	
	private IEnumerator SaveMD5(SaveMD5Dirs dirs)
	{
		string[] fileList = Directory.GetFiles(dirs.oldRoot + Path.DirectorySeparatorChar + dirs.subDir);
		for (int i=0, count=fileList.Length; i<count; i++)
		{
			string file = fileList[i];	
			// For example, subDir "Data" and file "a.bin" give the output "MD5
			// Files\Data\a.bin.md5".
			string saveDir = md5Folder + Path.DirectorySeparatorChar + dirs.subDir;
			Directory.CreateDirectory(saveDir);
			string saveFile = saveDir + Path.DirectorySeparatorChar + Path.GetFileName(file) + ".md5";

			string md5 = MD5Hasher.Compute(file);
			// Passing false overwrites any existing hash file instead of appending to it.
			using(StreamWriter writer = new StreamWriter(saveFile, false))
			{
				writer.Write(md5);
			}
			DebugLog("MD5 hash made for \"" + file + "\"");
			
			yield return 0;
		}
		
		string[] dirList = Directory.GetDirectories(dirs.oldRoot + Path.DirectorySeparatorChar + dirs.subDir);
		for (int i=0, count=dirList.Length; i<count; i++)
		{
			string dir = dirList[i];
			// Removing the root prefix turns the full subfolder path back into a relative one, and
			// yield return waits for the nested walk to finish before the next sibling starts.
			yield return StartCoroutine("SaveMD5", new SaveMD5Dirs(dirs.oldRoot, dir.Replace(dirs.oldRoot + Path.DirectorySeparatorChar, "")));
		}
	}
	
	private IEnumerator DiffFiles(DiffFilesDirs dirs)
	{
		string[] fileList = Directory.GetFiles(dirs.newRoot + Path.DirectorySeparatorChar + dirs.subDir);
		for (int i=0, count=fileList.Length; i<count; i++)
		{
			string file = fileList[i];
			// Finds the matching old file by swapping the new root for the old root in the path
			// text.
			string oldFile = file.Replace(dirs.newRoot, dirs.oldRoot);
			bool fileCreated = false;
			if (!File.Exists(oldFile))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(oldFile));
				//Diff fails if the old file doesn't exist, so make an empty file to diff with
				using(StreamWriter writer = new StreamWriter(oldFile, false))
				{
					writer.Close();
				}
				// Records that the old file is a temporary empty placeholder and not part of the
				// old version.
				fileCreated = true;
			}
				
			string patchDir = patchFolder + Path.DirectorySeparatorChar + dirs.subDir;
			Directory.CreateDirectory(patchDir);
			string patchFile = patchDir + Path.DirectorySeparatorChar + Path.GetFileName(file) + ".patch";
			// DoDiff blocks until xdelta3 exits, so the patch file is complete before the log
			// line.
			DoDiff(oldFile, file, patchFile);	
			DebugLog("Patch made for \"" + file + "\" and \"" + oldFile + "\"");

			yield return 0;
			
			//if old file was originally empty, delete it again otherwise the patch script will patch it!
			if (fileCreated)
			{
				File.Delete(oldFile);	
			}
		}

		string[] dirList = Directory.GetDirectories(dirs.newRoot + Path.DirectorySeparatorChar + dirs.subDir);
		for (int i=0, count=dirList.Length; i<count; i++)
		{
			string dir = dirList[i];
			yield return StartCoroutine("DiffFiles", new DiffFilesDirs(dirs.newRoot, dirs.oldRoot, dir.Replace(dirs.newRoot + Path.DirectorySeparatorChar, "")));
		}
	}

	private void DoDiff(string oldFile, string newFile, string outFile)
	{
		Process p = new Process();
		switch(OSDetect.OS)
		{
			case OSType.Mac:
				p.StartInfo.FileName = @"Bin/./xdelta3";
				break;
			case OSType.Windows:
				p.StartInfo.FileName = @"Bin\xdelta3.exe";
				break;
		}
		// Calls xdelta3 with -e to encode and -s to use the old file as source; -f lets an
		// existing patch be overwritten, -9 and -S djw set the compression. Embedded quotes are
		// backslash-escaped.
		p.StartInfo.Arguments = "-9 -S djw -e -vfs \"" + oldFile.Replace("\"", "\\\"") + "\" \"" + newFile.Replace("\"", "\\\"") + "\" \"" + outFile.Replace("\"", "\\\"") + "\"";
		p.StartInfo.UseShellExecute = false;
		p.StartInfo.RedirectStandardOutput = true;
		p.StartInfo.RedirectStandardError = true;
		p.Start();
		DebugLog(p.StandardOutput.ReadToEnd());
		// Text written to standard error is logged as a warning.
		DebugLog(p.StandardError.ReadToEnd(), true);
		p.WaitForExit();
		p.Close();
	}
	
	private void DebugLog(string text)
	{
		DebugLog(text, false);
	}
	
	private void DebugLog(string text, bool error)
	{
		// Empty text adds nothing, so tool runs that print nothing leave the log unchanged.
		if (text != "")
		{
			if (!error)
			{
				UnityEngine.Debug.Log(text, this);
			}
			else
			{
				UnityEngine.Debug.LogWarning(text, this);	
			}
			// New text is put in front, so the loop drops whole lines from the end, the oldest
			// ones, until the log fits in 5000 characters.
			log = text + "\n" + log;
			while(log.Length > 5000)
			{
				log = log.Remove(log.LastIndexOf("\n"));	
			}
		}
	}

	void OnGUI ()
	{
		GUILayout.BeginVertical();
		GUILayout.Label(log);
		GUILayout.EndVertical();
	}
}
