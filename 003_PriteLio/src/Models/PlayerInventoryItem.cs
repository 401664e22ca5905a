using UnityEngine;

namespace Models
{
	/// <summary>
	/// One item as the inventory windows show it: where it sits (slot type and slot), what it is
	/// (type, id, option) and how it is drawn. Table data and strings are looked up from type and id.
	/// </summary>
	public class PlayerInventoryItem
	{
		public int iSlotType;
		public int SlotID;
		public int BankSlotID;
		public int iQuickSlot;
		public string Name = "";
		public int iTimeLimit;
		public Texture icon;
		public Texture subIcon;
		public int IconID;
		public InventoryManagerScript.sItemType ItemType;
		public int iID;
		public int iOpt;
		public bool IsEquipped;
		public bool isOtherItem;
		public int iTaros;
		public int DyeColor;
		public int iNanoGroupID = -1;
		public NanoSlotDef NanoSlotDef;
		public sNano selNano;
		private int rarity = -1;

		public PlayerInventoryItem()
		{
		}

		public PlayerInventoryItem(int iSlotType, int SlotID, string Name, int iTimeLimit, int iID, InventoryManagerScript.sItemType ItemType, bool IsEquipped = false)
		{
			this.iSlotType = iSlotType;
			this.SlotID = SlotID;
			this.Name = Name;
			this.iTimeLimit = iTimeLimit;
			this.iID = iID;
			this.ItemType = ItemType;
			this.IsEquipped = IsEquipped;
		}

		public PlayerInventoryItem(int iSlotType, int SlotID, string Name, int iTimeLimit, Texture icon, InventoryManagerScript.sItemType ItemType, int iID, int iOpt, bool IsEquipped = false, Texture subIcon = null, NanoSlotDef NanoSlotDef = null, int iNanoGroupID = -1)
			: this(iSlotType, SlotID, Name, iTimeLimit, iID, ItemType, IsEquipped)
		{
			this.icon = icon;
			this.iOpt = iOpt;
			this.subIcon = subIcon;
			this.NanoSlotDef = NanoSlotDef;
			this.iNanoGroupID = iNanoGroupID;
		}

		/// <summary>
		/// An item seen on another player (inspect): no bag slot of ours, rarity given by the sender.
		/// </summary>
		public PlayerInventoryItem(int iID, int iSlot, int iRarity, Texture icon, InventoryManagerScript.sItemType itemType, int x, int y, int rot, bool isOtherItem)
		{
			this.iID = iID;
			SlotID = iSlot;
			rarity = iRarity;
			this.icon = icon;
			ItemType = itemType;
			this.isOtherItem = isOtherItem;
		}

		/// <summary>The item's row in its type's table, or null for an empty slot or a type with no table.</summary>
		public BaseTableElement iTableData
		{
			get
			{
				if (iID <= 0) return null;
				BaseTableObject table = TableContainer.GetItemTable(ItemType);
				return table == null ? null : table.GetAt(0, iID);
			}
		}

		public StringTableElement ItemStringData
		{
			get
			{
				BaseTableElement item = iTableData;
				if (item == null) return null;
				return TableContainer.GetTableData(TableContainer.GetItemTableID(ItemType), 1, item.m_iItemName) as StringTableElement;
			}
		}

		public int iRarity
		{
			get
			{
				if (rarity >= 0) return rarity;
				BaseTableElement item = iTableData;
				return item == null ? 0 : item.m_iRarity;
			}
		}
	}
}
