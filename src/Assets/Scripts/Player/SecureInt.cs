using System;
using UnityEngine;
using Firebase.Analytics;

/// <summary>
/// Secure int with its value to obscure the value of the actual int
/// </summary>
public class SecureInt
{
	#region Private

	long value;
	int a, b, c;
	int displayValue;

	#endregion

	#region Public

	public int Value
	{
		get
		{
			return (int)((value - a - b) / c);
		}
	}

	/// <summary>
	/// Stores value*c + a + b, with a the current millisecond and b seeded from it. Example: a=500,
	/// b=200 gives c=300, so 7 is stored as 2800 and Value returns (2800-700)/300 = 7.
	/// </summary>
	public SecureInt(int _value = 0)
	{
		a = DateTime.Now.Millisecond;
		System.Random rand = new System.Random(a);
		b = rand.Next(1, 1000);
		c = a - b;
		// The long cast keeps the product from overflowing int.
		value = (long)_value * c + a + b;
		displayValue = _value;
	}

	public void Add ( int _increment )
	{
		value = (long)(Value + _increment) * c + a + b;
		displayValue = Value;
	}

	#endregion
}
