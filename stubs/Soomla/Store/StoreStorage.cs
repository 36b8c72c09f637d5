// Stands in for Soomla Store's storage: Soomla.Store.VirtualGoodsStorage (a good's current
// upgrade) and, internal here, the key-value store behind the balances. Balances of currencies
// and goods, equipped goods and current upgrades are kept in the plain text file
// "soomla_store.txt" in Application.persistentDataPath, one "key=value" a line
// ("balance.<itemId>=<n>", "equipped.<itemId>=true", "upgrade.<goodItemId>=<upgradeItemId>"),
// loaded by SoomlaStore.Initialize and written again after every change.

using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Soomla.Store
{
	public class VirtualGoodsStorage
	{
		public static UpgradeVG GetCurrentUpgrade(VirtualGood good)
		{
			string upgradeItemId = StoreStorage.GetUpgrade(good.ItemId);
			if (string.IsNullOrEmpty(upgradeItemId))
			{
				return null;
			}
			return StoreInfo.GetItemByItemId(upgradeItemId) as UpgradeVG;
		}

		/// <summary>
		/// Sets (or with null clears) the good's current upgrade and raises OnGoodUpgrade.
		/// </summary>
		internal static void AssignCurrentUpgrade(VirtualGood good, UpgradeVG upgrade)
		{
			StoreStorage.SetUpgrade(good.ItemId, upgrade == null ? string.Empty : upgrade.ItemId);
			StoreEvents.OnGoodUpgrade?.Invoke(good, upgrade);
		}
	}

	internal static class StoreStorage
	{
		private const string FILE_NAME = "soomla_store.txt";
		private const string BALANCE_PREFIX = "balance.";
		private const string EQUIPPED_PREFIX = "equipped.";
		private const string UPGRADE_PREFIX = "upgrade.";

		private static Dictionary<string, string> m_Values = new Dictionary<string, string>();
		private static string m_FilePath = null;

		public static void Load()
		{
			m_Values = new Dictionary<string, string>();
			m_FilePath = Path.Combine(Application.persistentDataPath, FILE_NAME);
			if (!File.Exists(m_FilePath))
			{
				return;
			}

			foreach (string line in File.ReadAllLines(m_FilePath))
			{
				int equals = line.IndexOf('=');
				if (equals > 0)
				{
					m_Values[line.Substring(0, equals)] = line.Substring(equals + 1);
				}
			}
		}

		public static int GetBalance(string itemId)
		{
			string value;
			int balance;
			if (m_Values.TryGetValue(BALANCE_PREFIX + itemId, out value) && int.TryParse(value, out balance))
			{
				return balance;
			}
			return 0;
		}

		public static void SetBalance(string itemId, int balance)
		{
			Set(BALANCE_PREFIX + itemId, balance.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		public static bool IsEquipped(string itemId)
		{
			string value;
			return m_Values.TryGetValue(EQUIPPED_PREFIX + itemId, out value) && value == "true";
		}

		public static void SetEquipped(string itemId, bool equipped)
		{
			Set(EQUIPPED_PREFIX + itemId, equipped ? "true" : null);
		}

		public static string GetUpgrade(string goodItemId)
		{
			string value;
			if (m_Values.TryGetValue(UPGRADE_PREFIX + goodItemId, out value))
			{
				return value;
			}
			return string.Empty;
		}

		public static void SetUpgrade(string goodItemId, string upgradeItemId)
		{
			Set(UPGRADE_PREFIX + goodItemId, string.IsNullOrEmpty(upgradeItemId) ? null : upgradeItemId);
		}

		/// <summary>
		/// Sets a value (null removes it) and writes the file.
		/// </summary>
		private static void Set(string key, string value)
		{
			if (value == null)
			{
				m_Values.Remove(key);
			}
			else
			{
				m_Values[key] = value;
			}
			Save();
		}

		private static void Save()
		{
			if (m_FilePath == null)
			{
				m_FilePath = Path.Combine(Application.persistentDataPath, FILE_NAME);
			}

			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, string> kv in m_Values)
			{
				text.Append(kv.Key).Append('=').Append(kv.Value).Append('\n');
			}

			Directory.CreateDirectory(Path.GetDirectoryName(m_FilePath));
			File.WriteAllText(m_FilePath, text.ToString());
		}
	}
}
