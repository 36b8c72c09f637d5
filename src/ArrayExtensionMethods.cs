/// <summary>
/// Helpers for arrays.
/// </summary>
public static class ArrayExtensionMethods
{
	/// <summary>
	/// Sets every entry of the array to value (default: the type's default) and returns the same
	/// array.
	/// </summary>
	public static T[] Populate<T>(this T[] array, T value = default(T))
	{
		for (int i = 0; i < array.Length; ++i)
		{
			array[i] = value;
		}
		return array;
	}
}
