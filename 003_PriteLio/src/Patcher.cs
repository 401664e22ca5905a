/*
 * Applies xdelta3 patches from the Patch Files folder beside Application.dataPath to an installed
 * application folder, and reports progress through a ProcessStatus that the caller polls with
 * GetStatus. Go runs PatchFiles over three fixed subfolders in turn. PatchFiles walks a patch
 * folder recursively, decodes each patch into a ".new" file, swaps it over the original, and on
 * Mac marks files in a MacOS folder as executable. A failure sets the status to Error, and later
 * steps check for that state before doing work. VerifyFiles walks MD5 files in the same way to
 * compare installed files with their expected hashes.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Diagnostics;

public class Patcher : MonoBehaviour
{
	/// <summary>
	/// These public statics are read by FolderDetect when it searches, and they appear in the error
	/// messages.
	/// </summary>
	public static string appName = "Global Conflicts - Palestine";
	public static string oldVersionNumber = "1.0 (download version)";
	public static string newVersionNumber = "1.2";
	
	private static string patchFolder = "Patch Files";
	private static string md5Folder = "MD5 Files";

	/// <summary>
	/// Created in Start, so StartPatching must not be called before Start has run.
	/// </summary>
	private ProcessStatus status;
	
	void Start ()
    {
		status = new ProcessStatus(ProcessState.Idle, "Ready");
	}

	public void StartPatching (string appFolder)
    {
		StartCoroutine("Go", appFolder);
	}
	
	/// <summary>
	/// Patches the three top-level subfolders in order; each one is skipped once the status holds
	/// Error, so a failure stops the rest. With no failure the status ends in Success.
	/// </summary>
	public IEnumerator Go (string appFolder)
    {
		// The installed folder becomes oldRoot. Each StartCoroutine call boxes a copy of the
		// struct, so changing subDir afterwards does not affect a walk that has already started.
		PatchFilesDirs patchFileDirs = new PatchFilesDirs(appFolder, Application.dataPath + Path.DirectorySeparatorChar + Patcher.patchFolder, "");
		patchFileDirs.subDir = "StreamingAssets";
		yield return StartCoroutine("PatchFiles", patchFileDirs);
		patchFileDirs.subDir = "Texture2D";
		yield return StartCoroutine("PatchFiles", patchFileDirs);
		patchFileDirs.subDir = "Mesh";
		yield return StartCoroutine("PatchFiles", patchFileDirs);
		if (status.State != ProcessState.Error)
        {
			status.SetStatus(ProcessState.Success, "Patching complete");
		}
	}

	IEnumerator PatchFiles (PatchFilesDirs dirs)
    {
		if (status.State != ProcessState.Error)
        {
			// With subDir "StreamingAssets" this lists "<dataPath>/Patch Files/StreamingAssets".
			string[] files = Directory.GetFiles(dirs.patchRoot + Path.DirectorySeparatorChar + dirs.subDir);
			for (int i = 0; i < files.Length; ++i)
            {
				string file = files[i];
				// Removes the extension and swaps roots. For example,
				// "<patchRoot>/Mesh/a.bin.patch" becomes "<appFolder>/Mesh/a.bin".
				string filePatched = file.Replace(Path.GetExtension(file), "");
				filePatched = filePatched.Replace(dirs.patchRoot, dirs.oldRoot);
				status.SetStatus(ProcessState.Busy, "Patching file \"" + filePatched + "\"");
				// Yielding lets the new status be shown before the blocking patch runs.
				yield return 0;
					
				// Check dest directory, make sure it is exist
				if (!File.Exists(filePatched))
				{
					Directory.CreateDirectory(Path.GetDirectoryName(filePatched));
					
					// If destination file is not exist, create temporary empty
					using (StreamWriter writer = new StreamWriter(filePatched, false))
					{
						writer.Close();
					}
				}

				// Attempt to patch.
				string newFile = filePatched +".new";
				// Decoding into a separate ".new" file leaves the original untouched until the
				// patch has produced output.
				DoPatch(filePatched, newFile, files[i]);
				
				//  patch if success done
				yield return 0;
				// Success is judged only by whether the ".new" file exists. The tool's exit code
				// is not checked.
				if (File.Exists(newFile))
				{
					Debug.Log("New file \"" + newFile + "\" created by patch");
					// The target is deleted first because File.Move throws when the destination
					// already exists.
					File.Delete(filePatched);
					yield return 0;
					File.Move(newFile, filePatched);
					Debug.Log("Replaced old file \"" + filePatched + "\" with new file \"" + newFile + "\"");
					// Compares the last segment of subDir with "MacOS". For example,
					// "Contents/MacOS" gives "MacOS". A subDir with no separator is compared
					// whole, because LastIndexOf returns -1 and adding 1 gives 0.
					if (OSDetect.OS == OSType.Mac && dirs.subDir.Substring(dirs.subDir.LastIndexOf(Path.DirectorySeparatorChar) + 1) == "MacOS")
					{
						MarkExecutable(filePatched);
						Debug.Log("Marked file " + filePatched + " as executable");
					}
					status.SetStatus(ProcessState.Busy, status.Description + "...done");
					yield return 0;
				}
                else
                {
					status.SetStatus(ProcessState.Error, "Patch failed. Could not patch file \"" + filePatched + "\"");
					yield return 0;
					// Leaves the file loop. The Error state then also skips this folder's
					// subfolders and every later step.
					break;
				}
			}
			
			if (status.State != ProcessState.Error)
            {
				string[] directories = Directory.GetDirectories(dirs.patchRoot + Path.DirectorySeparatorChar + dirs.subDir);
				for (int i = 0; i < directories.Length; ++i)
                {
					// Recurses with the subfolder path made relative again, so the same path text
					// is valid under both roots.
					yield return StartCoroutine("PatchFiles", new PatchFilesDirs(dirs.oldRoot, dirs.patchRoot, directories[i].Replace(dirs.patchRoot + Path.DirectorySeparatorChar, "")));
				}
			}
		}
	}
	
	void DoPatch (string oldFile, string newFile, string patchFile)
    {
		Process process = new Process();
        switch (OSDetect.OS)
        {
            case OSType.Mac:
                // On Mac the tool path is based on the data folder. On Windows it is relative to
                // the working directory.
                process.StartInfo.FileName = Application.dataPath + "/../Bin/./xdelta3";
                break;
            case OSType.Windows:
                process.StartInfo.FileName = "Bin\\xdelta3.exe";
                break;
        }
		// -d : decode
		// pathToSource, patchFile, outputPath
		process.StartInfo.Arguments = "-d -vfs " + QuoteArgument(oldFile) + " " + QuoteArgument(patchFile) + " " + QuoteArgument(newFile);
		process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
		process.StartInfo.UseShellExecute = false;
		process.Start();
		// Output is not redirected here, so the decode writes nothing to the log.
		process.WaitForExit();
		process.Close();
	}
	
	void MarkExecutable (string filename)
    {
		Process process = new Process();
		process.StartInfo.FileName = "chmod";
		// "+x" adds execute permission so the patched Mac binary can still be launched.
		process.StartInfo.Arguments = "+x " + QuoteArgument(filename);
		process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
		process.StartInfo.CreateNoWindow = true;
		process.StartInfo.UseShellExecute = false;
		process.StartInfo.RedirectStandardOutput = true;
		process.StartInfo.RedirectStandardError = true;
		process.Start();
		DebugLog(process.StandardOutput.ReadToEnd(), false);
		DebugLog(process.StandardError.ReadToEnd(), true);
		process.WaitForExit();
		process.Close();
	}
	
	private static string QuoteArgument (string value)
    {
		// Wraps the value in double quotes and backslash-escapes embedded quotes; null becomes "".
		// For example, a"b becomes "a\"b".
		return "\"" + (value ?? "").Replace("\"", "\\\"") + "\"";
	}
	
	IEnumerator VerifyFiles (VerifyFilesDirs dirs)
    {
		if (status.State != ProcessState.Error)
        {
			string[] files = Directory.GetFiles(dirs.md5Root + Path.DirectorySeparatorChar + dirs.subDir);
			for (int i = 0; i < files.Length; ++i)
            {
				// Files without the ".md5" extension are ignored.
				if (Path.GetExtension(files[i]) == ".md5")
                {
					// Strips ".md5" and swaps the MD5 root for the installed root to find the file
					// to check.
					string file = files[i].Replace(Path.GetExtension(files[i]), "");
					file = file.Replace(dirs.md5Root, dirs.oldRoot);
					status.SetStatus(ProcessState.Busy, "Verifying file \"" + file + "\"");
					yield return 0;
					if (File.Exists(file))
                    {
						if (MD5Hasher.Verify(file, files[i]))
                        {
							status.SetStatus(ProcessState.Busy, status.Description + "...done");
							yield return 0;
						}
                        else
                        {
							status.SetStatus(ProcessState.Error, "File is wrong version \"" + file + "\".\n\nThis patch can only be applied to " + appName + " " + oldVersionNumber);
							// Stops checking this folder at the first mismatch. The Error state
							// then skips all remaining folders.
							break;
						}
					}
                    else
                    {
						status.SetStatus(ProcessState.Error, "File not found \"" + file + "\".\n\nPlease reinstall " + appName + " " + oldVersionNumber + " and try again");
						break;
					}
				}
			}
			
			if (status.State != ProcessState.Error)
            {
				string[] directories = Directory.GetDirectories(dirs.md5Root + Path.DirectorySeparatorChar + dirs.subDir);
				for (int i = 0; i < directories.Length; ++i)
                {
					yield return StartCoroutine("VerifyFiles", new VerifyFilesDirs(dirs.oldRoot, dirs.md5Root, directories[i].Replace(dirs.md5Root + Path.DirectorySeparatorChar, "")));
				}
			}
		}
	}

	void DebugLog (string text, bool error)
    {
		// Empty tool output is skipped so that it does not log blank lines.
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
}
