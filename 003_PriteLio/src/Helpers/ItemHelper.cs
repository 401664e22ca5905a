/*
 * Helpers for item options, inventory slot drawing and item table lookups. An item's iOpt packs a
 * combination ID in its high 16 bits and an enchant level in its low 16 bits. The name and icon
 * lookups go from the item's row to an entry in its table's sub-tables.
 */
using CustomXDT.Tables;
using Models;
using UnityEngine;

namespace Helpers
{
	public class ItemHelper
	{
		/// <summary>
		/// Example: iOpt 196613 (0x00030005) gives combi 3 here and enchant level 5 below.
		/// </summary>
		public static int GetCombiID(int iOpt)
		{
			return iOpt >> 16 & 65535;
		}

		public static int GetEnchantLevel(int iOpt)
		{
			return iOpt & 65535;
		}
		public static int PackCombiEnchant(int combiID, int enchantLevel)
		{
			return combiID << 16 | (enchantLevel & 65535);
		}

		/// <summary>
		/// Values under 65536 carry no combi and pass through; larger ones are split and repacked
		/// in the same layout.
		/// </summary>
		public static int GetEnchantOpt(int currentOpt)
		{
			if (currentOpt < 65536)
			{
				return currentOpt;
			}
			int combiID = ItemHelper.GetCombiID(currentOpt);
			int enchantLevel = ItemHelper.GetEnchantLevel(currentOpt);
			return ItemHelper.PackCombiEnchant(combiID, enchantLevel);
		}
		public static bool IsLevelStampedCrate(PlayerInventoryItem item)
		{
			return item != null
				&& item.ItemType == InventoryManagerScript.sItemType.eItemType_Chest
				&& item.iTimeLimit > 0;
		}

		/// <summary>
		/// Draws the text in black, one pixel down and right, as a shadow while keeping the current
		/// alpha. It then restores GUI.color before drawing the text normally.
		/// </summary>
		public static void DrawStackCount(Rect countPos, string text)
		{
			Color color = GUI.color;
			GUI.color = new Color(0f, 0f, 0f, color.a);
			GUI.Label(new Rect(countPos.x + 1f, countPos.y + 1f, countPos.width, countPos.height), text);
			GUI.color = color;
			GUI.Label(countPos, text);
		}

		/// <summary>
		/// A chest with a positive iTimeLimit shows that value as a level in a small label at the
		/// slot's lower left, using the skin's enchantlevel style.
		/// </summary>
		public static void DrawCrateStamp(Rect slotPos, PlayerInventoryItem item)
		{
			if (!IsLevelStampedCrate(item))
			{
				return;
			}

			GUI.Label(
				new Rect(slotPos.x + 1f, slotPos.y + slotPos.height - 14f, 30f, 12f),
				"Lv" + item.iTimeLimit,
				"enchantlevel");
		}

		public static BaseTableElement GetItem(int itemType, int itemID)
		{
			return TableContainer.GetItemTable((InventoryManagerScript.sItemType)itemType).GetAt(0, itemID);
		}

		public static IconElement GetIconElement(int itemType, int itemID)
		{
			BaseTableElement item = ItemHelper.GetItem(itemType, itemID);
			int itemTableID = TableContainer.GetItemTableID((InventoryManagerScript.sItemType)itemType);
			int iIcon = item.m_iIcon;
			return (IconElement)TableContainer.GetTableData(itemTableID, 2, iIcon);
		}

		public static StringTableElement GetStringElement(int itemType, int itemID)
		{
			BaseTableElement item = ItemHelper.GetItem(itemType, itemID);
			int itemTableID = TableContainer.GetItemTableID((InventoryManagerScript.sItemType)itemType);
			int iItemName = item.m_iItemName;
			return (StringTableElement)TableContainer.GetTableData(itemTableID, 1, iItemName);
		}
	}
}
