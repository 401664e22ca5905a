/*
 * Stores an int transformed with a per-instance random key and an offset from 0 to 511. GetValue
 * returns its argument if it matches, otherwise the stored value.
 */
using System;

public class ValueWrapper
{
	private int key;
	private int hash;
	private int offset;

	public ValueWrapper()
	{
		key = randomNumberGenerator.Next();
		offset = randomNumberGenerator.Next() % 512;
	}

	private	int Encrypt(int value)
	{
		// Example: with offset 3 and key 6, the value 10 becomes 13 XOR 6 = 11. Decrypt gives 11
		// XOR 6 = 13, minus 3 = 10.
		return (int)((value + offset) ^ key);
	}

	private	int Decrypt(int value)
	{
		return (int)((value ^ key) - offset);
	}

	public int SetValue(int value)
	{
		hash = Encrypt(value);
		return value;
	}

	public int GetValue(int value)
	{
		if(hash == Encrypt(value))
		{
			return (int)value;
		}
		else
		{
			return Decrypt(hash);
		}
	}

	static private System.Random randomNumberGenerator = new System.Random();
}
