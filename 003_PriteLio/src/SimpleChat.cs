/*
 * Keeps one chat log and window that survive scene loads and mirror each sent message to other
 * peers. Each send path first appends the message locally through ApplyGlobalChatText. Then, when
 * a client or server connection exists, it calls the same method as an RPC on the other peers,
 * changing the type where needed so each side shows its own label. Update handles the Return
 * toggle and the quick-message keys, while GlobalChatWindow draws the log and, outside a game, the
 * text input, all sharing the entries list, scroll position and input text.
 */
using System.Collections;

using UnityEngine;

using RenraVelLogging;
using log4net;

[RequireComponent (typeof(NetworkView))]
public class SimpleChat : MonoBehaviour {
	private static readonly RenraVelLogger log = new RenraVelLogger(typeof(SimpleChat));
	public static SimpleChat instance = null;

	/// <summary>
	/// Type codes stored in ChatEntry.type. GlobalChatWindow picks each line's prefix from them,
	/// and any other value draws an empty row.
	/// </summary>
	private const int CHAT_OTHER = 0;
	private const int CHAT_SELF = 1;
	private const int NETWORK_MSG = 2;
	private const int GAME_MSG = 3;

	public static SimpleChat Instance {
		get { return instance; }
	}
	
	public Transform mainConfiguration;
	public GUISkin skin = null;
	public bool showChat = false;

	private class ChatEntry {
		public string sender = "";
		public string text = "";
		public int type = CHAT_SELF;
	}
	
	private string inputField = "";
	private IList entries = new ArrayList();
	private Vector2 scrollPosition;
	private Rect window;
	private StartupGUI startupGUI;
	
	void Awake()
	{
		// A second copy destroys its own GameObject, so the first instance stays the only one.
		if( instance != null && instance != this) {
			// self destruction
			DestroyImmediate(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		// mainConfiguration must be assigned and carry a StartupGUI component, because Update, the
		// window and every send path read startupGUI.
		startupGUI = (StartupGUI)mainConfiguration.GetComponent(typeof(StartupGUI));
	}
	
	
	void Start ()
	{
		// Puts this NetworkView into the current chat group taken from NetworkManager.
		networkView.group = NetworkManager.Instance.CurrentChatGroup;
	}
	
	void Update ()
	{
	    if (GameData.Instance.IsNetworkActive)
	    {
		    // In a game, the four letter keys send fixed messages only while the chat is shown,
		    // and Return toggles the chat either way.
		    if( startupGUI.isInGame) {
				if (showChat)
				{
					if (Input.GetKeyDown("o"))
					{
						SendChatMessage("Team divide!");
					}
					if (Input.GetKeyDown("p"))
					{
						SendChatMessage("Team gather!");
					}
					if (Input.GetKeyDown("k"))
					{
						SendChatMessage("Harr harr, we won!");
					}
					if (Input.GetKeyDown("l"))
					{
						SendChatMessage("OH NOOO!");
					}
				}
		        if (Input.GetKeyDown(KeyCode.Return))
		        {
		            showChat = !showChat;
		        }
			}
			else if (Input.GetKeyDown(KeyCode.Return))
			{
				// Outside a game, Return only opens the chat and starts focusing its input field.
				showChat = true;
				StartCoroutine(FocusControl());
			}
		}
	}
	
	public void CloseChatWindow()
	{
		showChat = false;
		// Clears the input and drops every logged entry, rather than only hiding the window.
		inputField = "";
		entries = new ArrayList();
	}
	
    public IEnumerator FocusControl()
    {
	    // Waits two frame ends, then focuses the control named in GlobalChatWindow. In a game it
	    // does nothing.
	    if( !startupGUI.isInGame) {
	        yield return new WaitForEndOfFrame();
	        yield return new WaitForEndOfFrame();
	        GUI.FocusControl("Chat input field");
	    }
    }
		
	// Make the contents of the window
	
	public void GlobalChatWindow (int id)
	{
		scrollPosition = GUILayout.BeginScrollView(scrollPosition);
		
		// Each label is as wide as the window's inner width less the scrollbar width, its margins
		// and 4 more pixels, so wrapped lines fit beside the scrollbar. wideOption spans the full
		// inner width for the rows below the log.
		GUILayoutOption option = GUILayout.Width(window.width - GUI.skin.window.padding.left - GUI.skin.window.padding.right - GUI.skin.verticalScrollbar.fixedWidth - GUI.skin.verticalScrollbar.margin.left - GUI.skin.verticalScrollbar.margin.right - 4);
		GUILayoutOption wideOption = GUILayout.Width(window.width - GUI.skin.window.padding.left - GUI.skin.window.padding.right);
		
		GUIStyle tempStyle = new GUIStyle(GUI.skin.label);

		tempStyle.wordWrap = true;
		GUIStyle inputStyle = new GUIStyle(GUI.skin.textField);
		inputStyle.wordWrap = true;
		foreach(ChatEntry entry in entries) {
			GUILayout.BeginHorizontal();
			
			switch(entry.type) {
				case CHAT_SELF:
				{
					GUILayout.Label("You: " + entry.text, tempStyle, option);
					break;
				}
				
				case CHAT_OTHER:
				{
					GUILayout.Label(entry.sender + ": " + entry.text, tempStyle, option);
					break;
				}
				
				case NETWORK_MSG:
				{
					GUILayout.Label("NETWORK: " + entry.text, tempStyle, option);
					break;
				}
				
				case GAME_MSG:
				{
					GUILayout.Label(entry.text, tempStyle, option);
					break;
				}
			}
			
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.Space(3);
		}	
		
		GUILayout.EndScrollView();
		if( startupGUI.isInGame) {
			GUILayout.Label("[o] Team divide!, [p] Team gather!", wideOption);
			GUILayout.Label("[k] Harr harr, we won!, [L] OH NOOO!", wideOption);
   		} else {
			// Return is read from the raw event before the text field is drawn. With text, it
			// sends the text and clears the field; with an empty field, it releases window focus.
			// Any key press scrolls the log to its end.
			if (Event.current.type == EventType.KeyDown) {
				if (Event.current.keyCode == KeyCode.Return) {
					if (inputField.Length > 0)
					{
						SendChatMessage(inputField);
						inputField = "";
					} else {
			            GUI.UnfocusWindow();
					}
				}
		
		        scrollPosition.y = 1000000.0f;
			}
			// This name must match the one FocusControl focuses.
			GUI.SetNextControlName("Chat input field");
			inputField = GUILayout.TextField(inputField, inputStyle, wideOption);
		}
		GUI.DragWindow();
	}
	
	private void SendChatMessage(string str)
	{
	    // The local copy is typed as the player's own line, and peers receive it as CHAT_OTHER
	    // along with the sender's name.
	    ApplyGlobalChatText(str, CHAT_SELF, startupGUI.PlayerSelfData.PlayerName);
	    if (Network.isClient || Network.isServer)
		    networkView.RPC("ApplyGlobalChatText", RPCMode.Others, str, CHAT_OTHER, startupGUI.PlayerSelfData.PlayerName);
	}

	public void SendNetworkMessage(string player, string msg)
	{
	    // Locally the text starts with "YOU", while peers get the given player name in front of
	    // the message.
	    ApplyGlobalChatText("YOU " + msg, NETWORK_MSG, startupGUI.PlayerSelfData.PlayerName);
	    if (Network.isClient || Network.isServer)
	    networkView.RPC("ApplyGlobalChatText", RPCMode.Others, player + " " + msg, NETWORK_MSG, startupGUI.PlayerSelfData.PlayerName);
	}

	public void SendGameMessage(string msg)
	{
		ApplyGlobalChatText(msg, GAME_MSG, startupGUI.PlayerSelfData.PlayerName);
	    if (Network.isClient || Network.isServer)
		    networkView.RPC("ApplyGlobalChatText", RPCMode.Others, msg, GAME_MSG, startupGUI.PlayerSelfData.PlayerName);
	}
	
	[RPC]
	public void ApplyGlobalChatText(string str, int type, string senderName)
	{
		log.DebugFormat("RPC-Call started: ApplyGlobalChatText(str={0}, type={1}, senderName={2})", str, type, senderName);
		ChatEntry entry = new ChatEntry();
		entry.sender = senderName;
		entry.text = str;
		entry.type = type;

		// Runs both locally and as an RPC from peers. Only the newest 20 entries are kept, so the
		// 21st add removes the oldest.
		entries.Add(entry);

		if (entries.Count > 20)
			entries.RemoveAt(0);
		
        // The scroll view clamps this large offset to its bottom, which shows the newest entry.
        scrollPosition.y = 1000000.0f;
		
		log.DebugFormat("RPC-Call finished: ApplyGlobalChatText(str={0}, type={1}, senderName={2})", str, type, senderName);
	}
}
