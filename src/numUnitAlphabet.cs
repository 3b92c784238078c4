/*
 * A non-negative big integer for game values, built on BigInteger; each value it holds is clamped
 * to zero or more. It prints plain digits or a short form with one letter per thousands step,
 * scales by a float through decimal, and divides into a float ratio.
 */
using System.Globalization;
using System.Numerics;

public class numUnitAlphabet
{
	private BigInteger num;

	public numUnitAlphabet()
	{
		num = BigInteger.Zero;
	}

	public numUnitAlphabet(string str)
	{
		setStringToNum(str);
	}

	private numUnitAlphabet(BigInteger value)
	{
		num = value.Sign < 0 ? BigInteger.Zero : value;
	}

	public void setStringToNum(string str)
	{
		BigInteger value;
		if (!BigInteger.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
		{
			double d;
			double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
			// Text that is not an integer is tried as a double, so "1.5e3" gives 1500; text that
			// cannot be parsed leaves d at 0.
			value = double.IsInfinity(d) || double.IsNaN(d) ? BigInteger.Zero : new BigInteger(d);
		}
		num = value.Sign < 0 ? BigInteger.Zero : value;
	}

	public void setZero()
	{
		num = BigInteger.Zero;
	}

	public bool IsZero()
	{
		return num.IsZero;
	}

	public string getNumToString()
	{
		return num.ToString(CultureInfo.InvariantCulture);
	}

	//1000 단위마다 A, B, ... Z, AA, AB ...
	public string getAlphabetStr()
	{
		string digits = getNumToString();
		// Worked example: 1234567 has 7 digits, so unit is 2 and head is 1, and "1" plus ".23"
		// plus "B" gives 1.23B.
		int unit = (digits.Length - 1) / 3;
		if (unit == 0)
			return digits;

		int head = digits.Length - unit * 3;
		string str = digits.Substring(0, head);
		string below = digits.Substring(head, 3 - head).TrimEnd('0');
		if (below.Length > 0)
			str += "." + below;

		string alphabet = string.Empty;
		// Unit 26 gives Z and unit 27 gives AA.
		for (int u = unit; u > 0; u = (u - 1) / 26)
			alphabet = (char)('A' + (u - 1) % 26) + alphabet;

		return str + alphabet;
	}

	public static numUnitAlphabet operator +(numUnitAlphabet a, numUnitAlphabet b)
	{
		return new numUnitAlphabet(a.num + b.num);
	}

	public static numUnitAlphabet operator -(numUnitAlphabet a, numUnitAlphabet b)
	{
		return new numUnitAlphabet(a.num - b.num);
	}

	public static numUnitAlphabet operator *(numUnitAlphabet a, float b)
	{
		decimal rate = (decimal)b;
		decimal scale = 1m;
		// Scale counts decimal places, so 1.25f becomes 125/100, and 1000 times 1.25 is 1250 with
		// any remainder truncated.
		for (int i = rate.Scale; i > 0; i--)
			scale *= 10m;
		return new numUnitAlphabet(a.num * new BigInteger(rate * scale) / new BigInteger(scale));
	}

	public static float operator /(numUnitAlphabet a, numUnitAlphabet b)
	{
		int shift = (int)System.Math.Max(0, b.num.GetBitLength() - 900);
		return (float)((double)(a.num >> shift) / (double)(b.num >> shift));
	}

	public static bool operator <(numUnitAlphabet a, numUnitAlphabet b)
	{
		return a.num < b.num;
	}

	public static bool operator >(numUnitAlphabet a, numUnitAlphabet b)
	{
		return a.num > b.num;
	}
}
