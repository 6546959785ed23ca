/*
 * Extension helpers for arrays. Add returns a new copy one element longer. Insert and Populate
 * overwrite elements of the given array in place and return that same array.
 */
using System;
using System.Linq;

public static class ArrayExtensions{

	public static T[] Add<T>(this T[] originalArray, T addItem) 
	{
		if (addItem == null) 
		{
			throw new ArgumentNullException("addItem");
		}

		var newArray = new T[] { addItem };

		if (originalArray == null) 
		{
			return newArray;
		}

		return originalArray.Concat(newArray).ToArray();
	}

	public static T[] Insert<T>(this T[] originalArray, T[] items, int offset) 
	{
		// Insert overwrites and does not shift. For a length-5 array, 2 items at offset 3 fit
		// (2+3=5) and replace indices 3 and 4, while offset 4 throws.
		if (items.Length + offset > originalArray.Length) 
		{
			throw new ArgumentOutOfRangeException();
		}

		int itemIndex = 0;

		for (int i = offset; i < offset+ items.Length; i++)
		{
			originalArray[i] = items[itemIndex];
			itemIndex++;
		}

		return originalArray;
	}

	public static T[] Populate<T> (this T[] array, T value) 
	{
		for (int i = 0; i < array.Length; ++i) 
		{
			array [i] = value;
		}
		return array;
	}
}
