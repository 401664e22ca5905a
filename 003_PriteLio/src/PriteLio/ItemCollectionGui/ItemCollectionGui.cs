/*
 * Draws a centered, draggable IMGUI window from the data of table 41, and reads and changes
 * registration only through ItemCollectionManager. SetupGUI centers the rect on the current
 * screen. Each frame, OnGUI applies the UI scale and hands DrawWindow to GUI.Window. DrawWindow
 * rebuilds each category's item list every frame and opens only the category held in
 * SelectedGroup.
 */
using System.Collections.Generic;
using Helpers;
using UnityEngine;

namespace PriteLio.ItemCollectionGui
{
	/// <summary>
	/// The item collection window: overall progress and health bonus, the categories with their
	/// counts, and the items of the chosen category; a registered item can be taken out again.
	/// Items go in from the bag's item menu.
	/// </summary>
	public class ItemCollectionGui : CnBehaviour
	{
		public Rect WindowRect = new Rect(0f, 0f, 420f, 460f);
		/// <summary>
		/// -1 means no category is open; clicking the open category's button sets it back to -1.
		/// </summary>
		public int SelectedGroup = -1;
		private Vector2 scroll;

		public void SetupGUI()
		{
			// Centers using the window's own size: on a screen 1280 wide with width 420, x becomes
			// 430.
			WindowRect.x = (Screen.width - WindowRect.width) * 0.5f;
			WindowRect.y = (Screen.height - WindowRect.height) * 0.5f;
		}

		private static ItemCollectionTableScript Table
		{
			get { return TableContainer.GetTable(41) as ItemCollectionTableScript; }
		}

		public override void OnGUI()
		{
			Cached.GlobalUIScaler.ApplyUIScale(GlobalUIScaler.GUIAnchor.Center);
			GUI.depth = 5;
			// GUI.Window returns the rect after any drag, so assigning it back keeps the window
			// where the user moved it.
			WindowRect = GUI.Window(37, WindowRect, DrawWindow, "ITEM COLLECTION");
		}

		private void DrawWindow(int id)
		{
			ItemCollectionTableScript t = Table;
			GUILayout.Label(string.Format("Collected {0} / {1} ({2:0}%)", ItemCollectionManager.RegisteredCount, ItemCollectionManager.TotalCollectable, ItemCollectionManager.CollectionRate * 100f));
			GUILayout.Label("Health bonus: +" + ItemCollectionManager.GetCurrentHealthBonus());
			if (t != null && t.m_pCategoryData != null && t.m_pCollectionData != null)
			{
				scroll = GUILayout.BeginScrollView(scroll);
				foreach (ItemCollectionCategoryElement cat in t.m_pCategoryData)
				{
					if (cat == null) continue;
					List<ItemCollectionElement> items = ItemsOf(t, cat.m_iCategoryGroup);
					// Rechecks every item of the category against ItemCollectionManager on each
					// frame.
					int done = items.FindAll(e => ItemCollectionManager.IsRegistered(e.m_iItemType, e.m_iItemID)).Count;
					string label = string.Format("{0}  {1}/{2}  (HP +{3})", cat.m_strCategoryName, done, items.Count, cat.m_iHealth);
					if (GUILayout.Button(label))
						SelectedGroup = SelectedGroup == cat.m_iCategoryGroup ? -1 : cat.m_iCategoryGroup;
					// Categories that are not selected show only their button.
					if (SelectedGroup != cat.m_iCategoryGroup) continue;
					foreach (ItemCollectionElement e in items)
					{
						bool registered = ItemCollectionManager.IsRegistered(e.m_iItemType, e.m_iItemID);
						GUILayout.BeginHorizontal();
						GUILayout.Label((registered ? "[x] " : "[ ] ") + ItemName(e));
						// Short-circuit evaluation skips GUILayout.Button for unregistered items,
						// so only registered items get a Remove button.
						if (registered && GUILayout.Button("Remove", GUILayout.Width(80f)))
							ItemCollectionManager.Unregister(e.m_iItemType, e.m_iItemID);
						GUILayout.EndHorizontal();
					}
				}
				GUILayout.EndScrollView();
			}
			if (GUILayout.Button("Close"))
				GuiHelper.ShowGUI(this, false);
			// Called last, so the buttons drawn above still get their clicks and the rest of the
			// window works as the drag handle.
			GUI.DragWindow();
		}

		private static List<ItemCollectionElement> ItemsOf(ItemCollectionTableScript t, int group)
		{
			List<ItemCollectionElement> items = new List<ItemCollectionElement>();
			foreach (ItemCollectionElement e in t.m_pCollectionData)
				if (e != null && e.m_iCategoryGroup == group) items.Add(e);
			return items;
		}

		private static string ItemName(ItemCollectionElement e)
		{
			// Looks up the string entry only when the item type has a table; with no table or no
			// entry the name falls back to "Item" plus the ID.
			StringTableElement s = TableContainer.GetItemTable((InventoryManagerScript.sItemType)e.m_iItemType) != null ? ItemHelper.GetStringElement(e.m_iItemType, e.m_iItemID) : null;
			return s != null ? s.m_strName : "Item " + e.m_iItemID;
		}
	}
}
