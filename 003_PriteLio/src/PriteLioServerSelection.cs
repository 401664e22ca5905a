/*
 * Draws the server and channel picker: a scrollable list where each server toggles open to show
 * its channels with status labels, plus Connect, My Account, Homepage and Quit buttons. Awake
 * builds the server status list and finds the CnServerSelectionMode component that these four
 * buttons hand off to. Clicking a channel stores the server and channel indices, and Connect calls
 * Login only once both are non-zero. The list's content height is measured while drawing and used
 * by the next frame's scroll view.
 */
using UnityEngine;
using System.Collections;

public class PriteLioServerSelection : MonoBehaviour
{
	public Vector2 scrollpos = new Vector2(0.0f,0.0f);

	public Texture				bgTexture;
	Rect						fullWindowPos;
	public GUISkin				skinCurSkin;
	public int					iScrollViewHeight;
	CnServerSelectionMode		serverSelectionMode;

	/// <summary>
	/// Entries are built for indices 0 through iSERVER_NUM, but drawing starts at 1, so entry 0 is
	/// never shown.
	/// </summary>
	private int					iSERVER_NUM = 1;
	private Rect				rectButtonPos = new Rect(37, 57, 272, 17);

	/// <summary>
	/// iStatus and each iShardStatus use 0 closed, 1 empty, 2 normal and 3 busy. Any other value
	/// draws no status label.
	/// </summary>
	public struct stServerInfo
	{
		public int		iStatus;
		public int[]	iShardStatus;
	}
	public ArrayList arrServerList = new ArrayList();

	public int					iServerSelected;
	public int					iShardSelected;

	/// <summary>
	/// Indexed by server number; true means that server is expanded to list its channels.
	/// </summary>
	private bool[]				bButtonPressed;

	void Awake()
	{
		fullWindowPos = new Rect(0, 0, Screen.width, Screen.height);

		bButtonPressed = new bool[iSERVER_NUM+1];

		for(int i=0; i<iSERVER_NUM+1; i++)
		{
			stServerInfo	stSvInfo;

			stSvInfo.iStatus = 1;		// 1 means 'EMPTY'
			// There are 26 slots so channels can be numbered 1 to 25; slot 0 is never read.
			stSvInfo.iShardStatus = new int[26];
			for(int j=0; j<26; j++)
			{
				// 0 means 'close'
				// 1 means 'empty'
				// 2 means 'normal'
				// 3 means 'busy'
				stSvInfo.iShardStatus[j] = 0;
			}
			arrServerList.Add(stSvInfo);

			bButtonPressed[i] = false;
		}

		// The starting content height grows by 402 per server. DoShardSelectWindow replaces it
		// with the measured height at the end of each pass.
		iScrollViewHeight	+= iSERVER_NUM * 402;
		serverSelectionMode	= GetComponent(typeof(CnServerSelectionMode)) as CnServerSelectionMode;
	}

	void Update()
	{

	}

	void OnGUI()
	{
		GUI.depth = 10;
		GUI.skin = skinCurSkin;
		
		GUI.DrawTexture(fullWindowPos, bgTexture,ScaleMode.ScaleToFit);
		
		DoShardSelectWindow();
		if(GUI.Button( new Rect( Screen.width/2 + 160, Screen.height/2 + 180, 200, 27 ), "My Account"))
		{
			OnMyAccount();
		}
		if(GUI.Button( new Rect( Screen.width/2 + 160, Screen.height/2 + 212, 200, 27 ), "Homepage"))
		{
			OnHomepage();
		}
		if(GUI.Button( new Rect( Screen.width/2 + 198, Screen.height/2 + 244, 125, 27 ), "Quit", (GUIStyle)"RedButton"))
		{
			OnQuit();
		}
	}

	private void DoShardSelectWindow()
	{
		GUI.BeginGroup( new Rect( Screen.width/2+73, Screen.height/2-160, 375, 330 ), "", (GUIStyle)"SSbox" );
		GUI.Label(new Rect(45, 15, 120, 26), "Server / Channel");
		GUI.Label(new Rect(275, 15, 50, 26), "Status");
		GUI.Label(new Rect(37, 46, 295, 235), "", (GUIStyle)"SSBoxInside");
		Rect tempViewRect = new Rect(37, 50, 293, 227);
		Vector2 tempPos = scrollpos;
		Rect tempScrollRect = new Rect(37, 50, 272, iScrollViewHeight);
		// Begin returns the new scroll position and is closed by GUI.EndScrollView below. The
		// content rect uses the height measured on the previous pass.
		scrollpos = PriteLioScrollWheel.Begin(tempViewRect,tempPos,tempScrollRect);
		Rect	eachButton = rectButtonPos;
		for(int i=1; i<iSERVER_NUM+1; i++)
		{
			stServerInfo	stSvInfo = (stServerInfo)arrServerList[i];
			
			// Each server keeps its own toggle value, so servers open and close independently.
			bButtonPressed[i] = GUI.Toggle(eachButton, bButtonPressed[i], "", (GUIStyle)"SSButtonServer");
			GUI.color = Color.white;
			if(bButtonPressed[i] == true)
			{
				GUI.Label(new Rect(63, eachButton.y, 175, 18), "- Server " + i.ToString() + " ----------------"	, (GUIStyle)"Font16");
			}
			else
			{
				GUI.Label(new Rect(63, eachButton.y, 175, 18), "+ Server " + i.ToString() + " ----------------"	, (GUIStyle)"Font16");
			}
			if(stSvInfo.iStatus == 0)
			{
				GUI.color = Color.gray;
				GUI.Label(new Rect(232, eachButton.y, 50, 18), "CLOSED", (GUIStyle)"Font16");
				GUI.color = Color.white;
			}
			else if(stSvInfo.iStatus == 1)
			{
				GUI.color = Color.green;
				GUI.Label(new Rect(232, eachButton.y, 50, 18), "EMPTY", (GUIStyle)"Font16");
				GUI.color = Color.white;
			}
			else if(stSvInfo.iStatus == 2)
			{
				GUI.color = Color.yellow;
				GUI.Label(new Rect(232, eachButton.y, 50, 18), "NORMAL", (GUIStyle)"Font16");
				GUI.color = Color.white;
			}
			else if(stSvInfo.iStatus == 3)
			{
				GUI.color = Color.red;
				GUI.Label(new Rect(232, eachButton.y, 50, 18), "BUSY", (GUIStyle)"Font16");
				GUI.color = Color.white;;
			}

			if(bButtonPressed[i] == true)
			{
				// An expanded server takes 22 px for its header, 18 px per channel and 20 px
				// after, which is 492 px for 25 channels.
				eachButton.y += 22;

				for(int j=1; j<26; j++)
				{
					if(GUI.Button(new Rect(eachButton.x, eachButton.y, eachButton.width, 16), "", (GUIStyle)"SSButtonServer"))
					{
						ServerSelected(i, j);
					}
					// The highlight is drawn over the button of the channel clicked last.
					if(i == iServerSelected && j == iShardSelected){
						GUI.Label(new Rect(eachButton.x, eachButton.y, eachButton.width, 16), "", (GUIStyle)"SSButtonSelected");
					}
					GUI.color = Color.white;
					GUI.Label(new Rect(91, eachButton.y, 112, 18), "- Channel " + j.ToString() + "  -------"	, (GUIStyle)"Font14");
					
					if(stSvInfo.iShardStatus[j] == 0)
					{
						GUI.color = Color.gray;
						GUI.Label(new Rect(205, eachButton.y, 45, 16), "CLOSED", (GUIStyle)"Font14");
						GUI.color = Color.white;
					}
					else if(stSvInfo.iShardStatus[j] == 1)
					{
						GUI.color = Color.green;
						GUI.Label(new Rect(205, eachButton.y, 45, 16), "EMPTY", (GUIStyle)"Font14");
						GUI.color = Color.white;
					}
					else if(stSvInfo.iShardStatus[j] == 2)
					{
						GUI.color = Color.yellow;
						GUI.Label(new Rect(205, eachButton.y, 45, 16), "NORMAL", (GUIStyle)"Font14");
						GUI.color = Color.white;
					}
					else if(stSvInfo.iShardStatus[j] == 3)
					{
						GUI.color = Color.red;
						GUI.Label(new Rect(205, eachButton.y, 45, 16), "BUSY", (GUIStyle)"Font14");
						GUI.color = Color.white;
					}
					eachButton.y += 18;
				}
			}
			else
			{
				// A collapsed server advances 10 + 20 = 30 px.
				eachButton.y += 10;
			}
			eachButton.y += 20;
		}
		GUI.EndScrollView();

		if( GUI.Button( new Rect( 113, 290, 135, 28 ), "Connect") )
		{
			OnConnect();
		}

		GUI.EndGroup();

		// Measured from the first row: one collapsed server gives 30 and one expanded server gives
		// 492.
		iScrollViewHeight = (int)(eachButton.y - rectButtonPos.y);
	}

	private void ServerSelected(int iServer, int iShard)
	{
		iServerSelected	= iServer;
		iShardSelected	= iShard;
	}

	private void OnConnect()
	{
		// Both indices start at 0, and clicks only store values of 1 or more, so 0 means nothing
		// was picked. In that case a system message box is shown instead of logging in.
		if(iServerSelected == 0 || iShardSelected == 0)
		{
			cnSystemMessageManager.SendSystemMessageBox(gameObject, 250, "", "", (string[])null);
			return;
		}

		serverSelectionMode.Login();
	}

	private void OnMyAccount()
	{
		serverSelectionMode.MyAccount();
	}

	private void OnHomepage()
	{
		serverSelectionMode.Homepage();
	}

	private void OnQuit()
	{
		serverSelectionMode.Quit();
	}
}
