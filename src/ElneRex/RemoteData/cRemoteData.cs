using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Facebook.MiniJSON;

namespace ElneRex.RemoteData
{
	/// <summary>
	/// One remote data set (for example "tweakables" or "xpro"): the JSON text as fetched, and the
	/// same data as an XML tree for the Get...FromXml readers. The tree's root element is named after
	/// the set; each JSON key becomes a child element, list entries become "item" elements and values
	/// become the element text (numbers in invariant culture, booleans as "true"/"false").
	/// </summary>
	public class cRemoteData
	{
		/// <summary>
		/// True when the data differs from the copy the game kept from the previous fetch (or when
		/// there was no earlier copy).
		/// </summary>
		public bool m_bDataChanged = false;

		string		m_Name;
		string		m_JsonString	= string.Empty;
		int			m_nEntryCount	= 0;
		XmlDocument	m_Xml			= null;

		public cRemoteData(string name)
		{
			m_Name = name;
		}

		public string GetName()
		{
			return m_Name;
		}

		/// <summary>
		/// True once the set holds a JSON object with at least one key.
		/// </summary>
		public bool HasEntries()
		{
			return m_nEntryCount > 0;
		}

		/// <summary>
		/// Takes new JSON text for the set. Text that is not a JSON object is refused (false) and
		/// the old data is kept. previousJson is the copy kept from the last fetch, or null.
		/// </summary>
		public bool SetJsonString(string json, string previousJson)
		{
			Dictionary<string, object> dictionary = Json.Deserialize(json) as Dictionary<string, object>;
			if (dictionary == null)
			{
				return false;
			}

			XmlDocument xml = new XmlDocument();
			XmlElement root = xml.CreateElement(XmlConvert.EncodeLocalName(m_Name));
			xml.AppendChild(root);
			foreach (KeyValuePair<string, object> entry in dictionary)
			{
				AppendValue(xml, root, entry.Key, entry.Value);
			}

			m_bDataChanged = (string.CompareOrdinal(json, previousJson) != 0);
			m_JsonString = json;
			m_nEntryCount = dictionary.Count;
			m_Xml = xml;
			return true;
		}

		public string GetJsonString()
		{
			return m_JsonString;
		}

		/// <summary>
		/// The first element with this name below the root, else the root itself when the name is
		/// the set's name; null when neither exists or the set has no data yet. So both
		/// {"tweakables":{...}} and a plain {...} fetched as the set "tweakables" give the node that
		/// holds the values.
		/// </summary>
		public XmlNode GetNodeFromXML(string name)
		{
			if (m_Xml == null)
			{
				return null;
			}

			string localName = XmlConvert.EncodeLocalName(name);
			XmlNodeList nodes = m_Xml.DocumentElement.GetElementsByTagName(localName);
			if (nodes.Count > 0)
			{
				return nodes[0];
			}
			return (m_Xml.DocumentElement.Name == localName) ? m_Xml.DocumentElement : null;
		}

		public int GetIntFromXml(string name, XmlNode node, int defaultValue)
		{
			string text = GetChildText(name, node);
			int value;
			if (text != null && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
			{
				return value;
			}
			return defaultValue;
		}

		public float GetFloatFromXml(string name, XmlNode node, float defaultValue)
		{
			string text = GetChildText(name, node);
			float value;
			if (text != null && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			{
				return value;
			}
			return defaultValue;
		}

		/// <summary>
		/// Reads "true"/"false" (any case) or a number, where any value other than 0 is true.
		/// </summary>
		public bool GetBoolFromXml(string name, XmlNode node, bool defaultValue)
		{
			string text = GetChildText(name, node);
			if (text == null)
			{
				return defaultValue;
			}

			bool value;
			if (bool.TryParse(text, out value))
			{
				return value;
			}
			int number;
			if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
			{
				return number != 0;
			}
			return defaultValue;
		}

		public string GetStringFromXml(string name, XmlNode node, string defaultValue)
		{
			string text = GetChildText(name, node);
			return (text != null) ? text : defaultValue;
		}

		// The text of the direct child element with this name, or null.
		string GetChildText(string name, XmlNode node)
		{
			if (node == null)
			{
				return null;
			}

			string localName = XmlConvert.EncodeLocalName(name);
			foreach (XmlNode child in node.ChildNodes)
			{
				if (child.NodeType == XmlNodeType.Element && child.Name == localName)
				{
					return child.InnerText;
				}
			}
			return null;
		}

		static void AppendValue(XmlDocument xml, XmlElement parent, string key, object value)
		{
			XmlElement element = xml.CreateElement(XmlConvert.EncodeLocalName(key));
			parent.AppendChild(element);

			Dictionary<string, object> dictionary = value as Dictionary<string, object>;
			List<object> list = value as List<object>;
			if (dictionary != null)
			{
				foreach (KeyValuePair<string, object> entry in dictionary)
				{
					AppendValue(xml, element, entry.Key, entry.Value);
				}
			}
			else if (list != null)
			{
				foreach (object item in list)
				{
					AppendValue(xml, element, "item", item);
				}
			}
			else if (value is bool)
			{
				element.InnerText = ((bool)value) ? "true" : "false";
			}
			else if (value != null)
			{
				element.InnerText = Convert.ToString(value, CultureInfo.InvariantCulture);
			}
		}
	}
}
