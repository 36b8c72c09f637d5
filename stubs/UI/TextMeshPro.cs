/*
 * Stand-in for TextMeshPro (namespace TMPro): TMP_Text and its two components, TextMeshProUGUI
 * (canvas) and TextMeshPro (world space). They keep their text; nothing is laid out or drawn.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : MaskableGraphic
	{
		// "{0}" or "{0:N}", where N is the number of decimal places.
		private static readonly Regex msc_Placeholder = new Regex(@"\{0(?::(\d+))?\}");

		[UnityEngine.SerializeField]
		protected string m_text = string.Empty;

		public virtual string text
		{
			get { return m_text; }
			set { m_text = value; }
		}

		public void SetText(string text)
		{
			this.text = text;
		}

		/// <summary>
		/// Sets the text from a format as TextMeshPro does: "{0}" becomes the number, and "{0:N}"
		/// the number with N decimal places (the digits after the colon are the count of decimals,
		/// so "{0:0}" rounds to a whole number and "{0:2}" gives two decimals; halves round away from
		/// zero).
		/// </summary>
		public void SetText(string text, float arg0)
		{
			this.text = msc_Placeholder.Replace(text, match =>
			{
				if (match.Groups[1].Success)
				{
					int l_nDecimals = int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
					double l_Rounded = System.Math.Round((double)arg0, l_nDecimals, System.MidpointRounding.AwayFromZero);
					return l_Rounded.ToString("F" + l_nDecimals, CultureInfo.InvariantCulture);
				}
				// Plain digits, never an exponent.
				return arg0.ToString("0.#########", CultureInfo.InvariantCulture);
			});
		}

		/// <summary>
		/// Nothing is meshed here.
		/// </summary>
		public void ForceMeshUpdate()
		{
		}
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}

	public class TextMeshPro : TMP_Text
	{
	}
}
