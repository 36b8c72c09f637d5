// Stands in for I2 Localization's I2.Loc.LocalizationManager. There is one language (English);
// its texts come from the plain term table I2/Terms.csv ("term,text", one term a line) that ships
// beside the Stubs assembly. A text may be written in double quotes ("" inside for a quote) when
// it holds a comma. A term not in the table has no translation: TryGetTermTranslation answers
// false with an empty text, and GetTranslation answers an empty text.

using System;
using System.Collections.Generic;
using System.IO;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		private const string TERMS_FILE = "Terms.csv";

		private static Dictionary<string, string> m_Terms = null;

		public static bool TryGetTermTranslation(string Term, out string Translation)
		{
			if (!string.IsNullOrEmpty(Term) && GetTerms().TryGetValue(Term, out Translation))
			{
				return true;
			}

			Translation = string.Empty;
			return false;
		}

		public static string GetTranslation(string Term)
		{
			string translation;
			TryGetTermTranslation(Term, out translation);
			return translation;
		}

		private static Dictionary<string, string> GetTerms()
		{
			if (m_Terms == null)
			{
				m_Terms = LoadTerms();
			}
			return m_Terms;
		}

		private static Dictionary<string, string> LoadTerms()
		{
			Dictionary<string, string> terms = new Dictionary<string, string>(StringComparer.Ordinal);

			string folder = Path.GetDirectoryName(typeof(LocalizationManager).Assembly.Location);
			if (string.IsNullOrEmpty(folder))
			{
				folder = AppContext.BaseDirectory;
			}
			string path = Path.Combine(folder, "I2", TERMS_FILE);
			if (!File.Exists(path))
			{
				UnityEngine.Debug.LogWarning("I2 Localization: term table not found at " + path);
				return terms;
			}

			bool bHeader = true;
			foreach (string line in File.ReadAllLines(path))
			{
				if (bHeader)
				{
					// The first line names the columns.
					bHeader = false;
					continue;
				}

				int comma = line.IndexOf(',');
				if (comma <= 0)
				{
					continue;
				}

				string term = line.Substring(0, comma);
				string text = line.Substring(comma + 1);
				if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
				{
					text = text.Substring(1, text.Length - 2).Replace("\"\"", "\"");
				}
				terms[term] = text;
			}

			return terms;
		}
	}
}
