/*
 * Starts the intro logo's ComeIn coroutine, gated by a host check when protectedForWebURL is set.
 * Start runs ComeIn at once when the field is empty or the platform is not a web player. On a web
 * player it compares the page host with protectedForWebURL and the loaded file name with a fixed
 * value. On any mismatch it writes an error into errortext instead of starting ComeIn.
 */
using System;
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class introductionLogoComeAndGo : MonoBehaviour
{
	public GUITexture whichObject = (GUITexture)null;
	public int waitForHowLong = 3;
	private float mstart = 0.5f * -1;
    internal float start{
        get{return this.mstart;}
    }

	private float mmid = 0.5f;
    internal float mid{
        get{return this.mmid;}
    }

	private float mend = 1.5f;
    internal float end{
        get{return this.mend;}
    }

	private float mspeed = 6;
    internal float speed{
        get{return this.mspeed;}
    }

	public GUIText errortext = (GUIText)null;
	public string protectedForWebURL = string.Empty;
	public introductionLogoComeAndGo()
	{
	}

	public IEnumerator ComeIn()
	{
		return new CompilerGenerated.IntroductionLogoComeInRoutine(this).GetEnumerator();
	}

	public IEnumerator ComeOut()
	{
		return new CompilerGenerated.IntroductionLogoComeOutRoutine(this).GetEnumerator();
	}

	public void Start()
	{
		bool flag = default(bool);
		if (this.protectedForWebURL == string.Empty)
		{
			this.StartCoroutine("ComeIn");
		}
		else
		{
			flag = false;
			string absoluteURL = Application.absoluteURL;
			if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
			{
				string url = this.protectedForWebURL;
				string[] srcURL = absoluteURL.Split(new char[1]{"/"[0]});
				string[] urlBreakDown = srcURL[2].Split(new char[1]{"."[0]});
				// url2 joins the second and third host labels, so a.b.c gives b.c. The host needs
				// at least three dot-separated labels for this indexing.
				string url2 = RuntimeServices.op_Addition(RuntimeServices.op_Addition(urlBreakDown[1], "."), urlBreakDown[2]);
				if (Application.srcValue != "dravevel.unity3d")
				{
					flag = true;
				}
				// The comparison ignores case, so B.C matches b.c.
				if (string.Compare(url2, url, true) != 0)
				{
					flag = true;
				}
				if (flag)
				{
					this.errortext.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Runs only on ", url), ". This pirate game is pirated ("), url2), ").");
				}
				else
				{
					this.StartCoroutine("ComeIn");
				}
			}
			else
			{
				this.StartCoroutine("ComeIn");
			}
		}
		return;
	}

	public void Main()
	{
		return;
	}
}
