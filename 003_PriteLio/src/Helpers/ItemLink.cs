/*
 * Converts item-link tokens of the form {i:type:id:enchant[:combi[:dyeHex]]} embedded in text.
 * Encode builds them, and Expand swaps valid ones for bracketed item names and reports where each
 * landed. RemoveTyped drops them, and ToUpperOutsideTokens uppercases the text around them. All
 * the scanners share ParseBody, so they agree on which tokens are valid, and anything that fails
 * parsing stays as literal text. LayerHelper picks a terrain texture name under a raycast hit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Helpers;
using UnityEngine;

namespace Helpers
{
	public class ItemLink
	{
		private const string PREFIX = "{i:";

		public const int MaxLinksPerLine = 6;

		/// <summary>
		/// Where one expanded link sits in Expand's output, as a start and length in characters,
		/// plus the values parsed from its token.
		/// </summary>
		public class Span
		{
			public int start;
			public int length;
			public int type;
			public int id;
			public int enchant;
			public int combi;
			public int dye;
		}

		public static bool IsLinkableType(int type)
		{
			return type >= 0 && type <= 7
				|| type == 9
				|| type == 10;
		}
		public static bool TypeHasEnchant(int type)
		{
			if (type >= 0 && type <= 6)
			{
				return true;
			}
			return type == 10;
		}

		public static bool TypeHasCombi(int type)
		{
			return type >= 0 && type <= 3;
		}
		public static int CombiOf(int type, int iOpt)
		{
			if (!ItemLink.TypeHasCombi(type))
			{
				return 0;
			}
			return ItemHelper.GetCombiID(iOpt);
		}

		/// <summary>
		/// The link enchant is the stored level minus one, held to 0 through 99. A low-16-bit value
		/// of 6 links as +5, while 0 or 1 give 0.
		/// </summary>
		public static int EnchantOf(int type, int iOpt)
		{
			if (!ItemLink.TypeHasEnchant(type))
			{
				return 0;
			}
			int num = ItemHelper.GetEnchantLevel(iOpt) - 1;
			if (num < 0)
			{
				num = 0;
			}
			if (num > 99)
			{
				num = 99;
			}
			return num;
		}
		/// <summary>
		/// Combi is written whenever dye is set, even as 0, so that the dye lands in the fifth
		/// field. Dye is written as uppercase hex of its unsigned bits: Encode(1, 1234, 5, 0, 255)
		/// gives {i:1:1234:5:0:FF}.
		/// </summary>
		public static string Encode(int type, int id, int enchant, int combi, int dye)
		{
			string text = "{i:" + type + ":" + id + ":" + enchant;
			if (dye != 0)
			{
				string text2 = text;
				text = string.Concat(new string[]
				{
					text2,
					":",
					combi.ToString(),
					":",
					((uint)dye).ToString("X")
				});
			}
			else if (combi != 0)
			{
				text = text + ":" + combi;
			}
			return text + "}";
		}

		/// <summary>
		/// When combi linking is toggled on in localized settings and the type supports combis, the
		/// name comes from the combi ID instead of the item ID. A failed or empty lookup falls back
		/// to Item plus that ID, and a positive enchant appends +N.
		/// </summary>
		public static string GetName(int type, int id, int enchant, int combi)
		{
			int num = id;
			if (combi > 0 && ItemLink.TypeHasCombi(type) && localized.combine == eCombine.toggle)
			{
				num = combi;
			}
			string text = null;
			try
			{
				StringTableElement stringElement = ItemHelper.GetStringElement(type, num);
				if (stringElement != null)
				{
					text = stringElement.m_strName;
				}
			}
			catch (Exception)
			{
				text = null;
			}
			if (text == null || text.Length == 0)
			{
				text = "Item " + num;
			}
			if (enchant > 0)
			{
				text = text + " +" + enchant;
			}
			return text;
		}

		public static string Display(int type, int id, int enchant, int combi)
		{
			return "[" + ItemLink.GetName(type, id, enchant, combi) + "]";
		}
		public static bool Contains(string text)
		{
			return text != null && text.IndexOf("{i:") >= 0;
		}

		/// <summary>
		/// Replaces up to six valid tokens with their display names; later tokens and malformed
		/// ones are left as written. Spans record positions in the returned string, not in raw.
		/// </summary>
		public static string Expand(string raw, ArrayList spansOut)
		{
			if (raw == null)
			{
				return "";
			}
			if (raw.IndexOf("{i:") < 0)
			{
				return raw;
			}
			StringBuilder stringBuilder = new StringBuilder(raw.Length + 48);
			int num = 0;
			int num2 = 0;
			while (num < raw.Length)
			{
				int num3 = raw.IndexOf("{i:", num);
				if (num3 < 0)
				{
					stringBuilder.Append(raw, num, raw.Length - num);
					break;
				}
				int num4 = raw.IndexOf('}', num3);
				int num6;
				int num5;
				int num9;
				int num8;
				int num7;
				if (num2 < 6 && num4 > num3 && ItemLink.ParseBody(raw.Substring(num3 + 3, num4 - num3 - 3), out num6, out num5, out num9, out num8, out num7))
				{
					stringBuilder.Append(raw, num, num3 - num);
					string text = ItemLink.Display(num6, num5, num9, num8);
					if (spansOut != null)
					{
						spansOut.Add(new ItemLink.Span
						{
							start = stringBuilder.Length,
							length = text.Length,
							type = num6,
							id = num5,
							enchant = num9,
							combi = num8,
							dye = num7
						});
					}
					stringBuilder.Append(text);
					num2++;
					num = num4 + 1;
				}
				else
				{
					// On failure, only the three prefix characters are copied and scanning resumes
					// after them. A broken body is then copied by later passes, and a valid token
					// inside it can still expand.
					stringBuilder.Append(raw, num, num3 + 3 - num);
					num = num3 + 3;
				}
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Gives the same text as Expand, with tokens shown as bracketed names, but without
		/// collecting spans.
		/// </summary>
		public static string Strip(string raw)
		{
			return ItemLink.Expand(raw, null);
		}
		/// <summary>
		/// Deletes every valid token with no six-link limit, setting removed when at least one
		/// went; malformed ones stay.
		/// </summary>
		public static string RemoveTyped(string raw, out bool removed)
		{
			removed = false;
			if (raw == null)
			{
				return "";
			}
			if (raw.IndexOf("{i:") < 0)
			{
				return raw;
			}
			StringBuilder stringBuilder = new StringBuilder(raw.Length);
			int num = 0;
			while (num < raw.Length)
			{
				int num2 = raw.IndexOf("{i:", num);
				if (num2 < 0)
				{
					stringBuilder.Append(raw, num, raw.Length - num);
					break;
				}
				int num3 = raw.IndexOf('}', num2);
				int num5;
				int num4;
				int num8;
				int num7;
				int num6;
				if (num3 > num2 && ItemLink.ParseBody(raw.Substring(num2 + 3, num3 - num2 - 3), out num5, out num4, out num8, out num7, out num6))
				{
					stringBuilder.Append(raw, num, num2 - num);
					removed = true;
					num = num3 + 1;
				}
				else
				{
					stringBuilder.Append(raw, num, num2 + 3 - num);
					num = num2 + 3;
				}
			}
			return stringBuilder.ToString();
		}
		/// <summary>
		/// Keeps each span from a prefix to the next closing brace unchanged, valid or not. This
		/// way {i: stays lowercase, and the tokens still match the case-sensitive prefix search.
		/// </summary>
		public static string ToUpperOutsideTokens(string raw)
		{
			if (raw == null)
			{
				return "";
			}
			if (raw.IndexOf("{i:") < 0)
			{
				return raw.ToUpper();
			}
			StringBuilder stringBuilder = new StringBuilder(raw.Length);
			int num = 0;
			while (num < raw.Length)
			{
				int num2 = raw.IndexOf("{i:", num);
				int num3 = ((num2 < 0) ? (-1) : raw.IndexOf('}', num2));
				if (num2 < 0 || num3 < 0)
				{
					stringBuilder.Append(raw.Substring(num).ToUpper());
					break;
				}
				stringBuilder.Append(raw.Substring(num, num2 - num).ToUpper());
				stringBuilder.Append(raw, num2, num3 - num2 + 1);
				num = num3 + 1;
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// The body is the text between {i: and the brace, at most 40 characters, split into 3 to 5
		/// colon fields: decimal type, id, enchant and combi, then hex dye. Accepts only linkable
		/// types, id 1 to 99999, enchant 0 to 99 and combi 0 to 65535; dye is not range-checked.
		/// </summary>
		private static bool ParseBody(string body, out int type, out int id, out int enchant, out int combi, out int dye)
		{
			type = 0;
			id = 0;
			enchant = 0;
			combi = 0;
			dye = 0;
			if (body == null || body.Length == 0 || body.Length > 40)
			{
				return false;
			}
			string[] array = body.Split(new char[] { ':' });
			if (array.Length < 3 || array.Length > 5)
			{
				return false;
			}
			if (!ItemLink.ParseInt(array[0], out type) || !ItemLink.ParseInt(array[1], out id) || !ItemLink.ParseInt(array[2], out enchant))
			{
				return false;
			}
			if (array.Length >= 4 && !ItemLink.ParseInt(array[3], out combi))
			{
				return false;
			}
			if (array.Length >= 5 && !ItemLink.ParseHex(array[4], out dye))
			{
				return false;
			}
			return ItemLink.IsLinkableType(type)
				&& id > 0 && id < 100000
				&& enchant >= 0 && enchant <= 99
				&& combi >= 0 && combi <= 65535;
		}

		/// <summary>
		/// Unsigned decimal only, at most six digits, so 999999 is the largest value and no
		/// overflow can occur.
		/// </summary>
		private static bool ParseInt(string s, out int value)
		{
			value = 0;
			if (s == null || s.Length == 0 || s.Length > 6)
			{
				return false;
			}
			int num = 0;
			foreach (char c in s)
			{
				if (c < '0' || c > '9')
				{
					return false;
				}
				num = num * 10 + (c - '0');
			}
			value = num;
			return true;
		}
		/// <summary>
		/// Up to eight hex digits of either case fill a uint, which is cast to int, so FFFFFFFF
		/// yields -1; Encode prints it back through uint.
		/// </summary>
		private static bool ParseHex(string s, out int value)
		{
			value = 0;
			if (s == null || s.Length == 0 || s.Length > 8)
			{
				return false;
			}
			uint num = 0u;
			foreach (char c in s)
			{
				int num2;
				if (c >= '0' && c <= '9')
				{
					num2 = c - '0';
				}
				else if (c >= 'A' && c <= 'F')
				{
					num2 = c - 'A' + 10;
				}
				else
				{
					if (c < 'a' || c > 'f')
					{
						return false;
					}
					num2 = c - 'a' + 10;
				}
				num = (num << 4 | (uint)num2);
			}
			value = (int)num;
			return true;
		}
	}
	public class LayerHelper
	{
		/// <summary>
		/// Keys match anywhere in a terrain texture name, ignoring case; a lower value means higher
		/// priority.
		/// </summary>
		public static Dictionary<string, int> layerPriority = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
		{
			{
				"Tile_block",
				0
			},
			{
				"Surface_0",
				2
			},
			{
				"Tile_Road",
				3
			},
			{
				"tile_dt_",
				4
			},
			{
				"tile_0",
				5
			},
			{
				"Tile_Grass",
				99
			}
		};
		/// <summary>
		/// Sets the layer on the object and on every child whose Transform GetComponentsInChildren
		/// returns, which excludes inactive children.
		/// </summary>
		public static void SetLayerAllChildren(GameObject gameObject, string layerName)
		{
			foreach (Component component in gameObject.GetComponentsInChildren(typeof(Transform)))
			{
				Transform transform = (Transform)component;
				transform.gameObject.layer = LayerMask.NameToLayer(layerName);
			}
		}

		public static void SetLayerAllChildren(GameObject gameObject, int layer)
		{
			foreach (Component component in gameObject.GetComponentsInChildren(typeof(Transform)))
			{
				Transform transform = (Transform)component;
				transform.gameObject.layer = layer;
			}
		}
		/// <summary>
		/// Maps the hit point into the alphamap grid and sums a 1x1 sample per texture. Among
		/// textures whose name matches a priority key with a weight of at least 0.35, it takes the
		/// lowest priority, preferring the heavier one on ties. Road at 0.4 beats grass at 0.6,
		/// since 3 ranks before 99. Without such a match, it returns the heaviest texture, or None,
		/// OutOfBounds or Unknown.
		/// </summary>
		public static string GetTerrainTextureLayer(RaycastHit hit, float minBlend = 0.01f)
		{
			TerrainCollider terrainCollider = hit.collider as TerrainCollider;
			if (terrainCollider == null)
			{
				return "None";
			}
			TerrainData terrainData = terrainCollider.terrainData;
			Vector3 vector = hit.collider.transform.position;
			Vector3 vector2 = hit.point - vector;
			float num = vector2.x / terrainData.size.x;
			float num2 = vector2.z / terrainData.size.z;
			int num3 = Mathf.FloorToInt(num * (float)terrainData.alphamapWidth);
			int num4 = Mathf.FloorToInt(num2 * (float)terrainData.alphamapHeight);
			if (num3 < 0 || num4 < 0 || num3 >= terrainData.alphamapWidth || num4 >= terrainData.alphamapHeight)
			{
				return "OutOfBounds";
			}
			int num5 = 1;
			int num6 = num5 / 2;
			float[,,] alphamaps = terrainData.GetAlphamaps(Mathf.Clamp(num3 - num6, 0, terrainData.alphamapWidth - num5), Mathf.Clamp(num4 - num6, 0, terrainData.alphamapHeight - num5), num5, num5);
			int length = alphamaps.GetLength(2);
			float[] array = new float[length];
			for (int i = 0; i < alphamaps.GetLength(0); i++)
			{
				for (int j = 0; j < alphamaps.GetLength(1); j++)
				{
					for (int k = 0; k < length; k++)
					{
						array[k] += alphamaps[i, j, k];
					}
				}
			}
			string text = null;
			int num7 = int.MaxValue;
			float num8 = 0f;
			for (int l = 0; l < length; l++)
			{
				string name = terrainData.splatPrototypes[l].texture.name;
				foreach (KeyValuePair<string, int> keyValuePair in LayerHelper.layerPriority)
				{
					if (name.IndexOf(keyValuePair.Key, StringComparison.OrdinalIgnoreCase) >= 0)
					{
						int value = keyValuePair.Value;
						float num9 = array[l];
						if (num9 >= 0.35f && (value < num7 || (value == num7 && num9 > num8)))
						{
							num7 = value;
							num8 = num9;
							text = name;
						}
					}
				}
			}
			if (text == null)
			{
				int num10 = -1;
				float num11 = 0f;
				for (int m = 0; m < length; m++)
				{
					if (array[m] > num11)
					{
						num11 = array[m];
						num10 = m;
					}
				}
				if (num10 == -1)
				{
					return "Unknown";
				}
				return terrainData.splatPrototypes[num10].texture.name;
			}
			else
			{
				return text;
			}
		}
	}
}
