using UnityEngine;

public class OSDetect
{
	//only run detect once
	static bool detected;
	
	static OSType _os;
	public static OSType OS
	{
		get
		{
			// Detection result is cached; every later read returns the same OSType.
			if (!detected)
			{
				DetectOS();
			}

			return _os;
		}
	}
	
	private static void DetectOS()
	{
		switch(Application.platform)
		{
			//check for Mac OS
			case RuntimePlatform.OSXPlayer:				//Stand-alone application on Macintosh OS X
				_os = OSType.Mac;
				break;
			case RuntimePlatform.OSXEditor:				//Unity editor on Macintosh OS X
				_os = OSType.Mac;
				break;
			//check for Windows
			case RuntimePlatform.WindowsPlayer:			//Stand-alone application on Windows
				_os = OSType.Windows;
				break;
			case RuntimePlatform.WindowsEditor:			//Unity editor on Windows
				_os = OSType.Windows;
				break;
			// Any other platform falls here, so DoDiff and folder lookup do
			// nothing useful for OSType.Other.
			default:
				_os = OSType.Other;
				Debug.LogError("Unsupported operating system");
				break;
		}
		detected = true;
	}
}
