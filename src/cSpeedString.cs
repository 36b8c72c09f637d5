using System.Text;

/// <summary>
/// A reusable text buffer for strings rebuilt every frame (timers, scores): Append and Clear work on
/// string_builder, which callers may also edit directly; string_base is the current text.
/// </summary>
public class cSpeedString
{
	public StringBuilder string_builder;

	public cSpeedString(int capacity)
	{
		string_builder = new StringBuilder(capacity);
	}

	public string string_base
	{
		get { return string_builder.ToString(); }
	}

	public void Clear()
	{
		string_builder.Length = 0;
	}

	public void Append(int value)
	{
		string_builder.Append(value);
	}

	public void Append(string value)
	{
		string_builder.Append(value);
	}
}
