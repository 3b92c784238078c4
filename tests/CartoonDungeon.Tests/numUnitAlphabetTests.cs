/*
 * Checks numUnitAlphabet, the whole-number type used for hp and damage: arithmetic that neither
 * overflows nor keeps fractions, and the short text with unit letters.
 */
using Xunit;

public class numUnitAlphabetTests
{
	[Fact]
	public void ArithmeticKeepsWholeNumbersAndStopsAtZero()
	{
		numUnitAlphabet gold = new numUnitAlphabet("999999999999999999999");
		gold += new numUnitAlphabet("1");
		Assert.Equal("1000000000000000000000", gold.getNumToString());

		// Multiplying by a float drops the fraction: 1500 × 0.7 is 1050, and 10 × 0.05 is 0.5,
		// which becomes zero.
		Assert.Equal("1050", (new numUnitAlphabet("1500") * 0.7f).getNumToString());
		Assert.Equal("3", (new numUnitAlphabet("1") * 3).getNumToString());
		Assert.Equal(0.25f, new numUnitAlphabet("250") / new numUnitAlphabet("1000"));

		numUnitAlphabet hp = new numUnitAlphabet("100");
		// Taking 250 from 100 stops at zero rather than going negative.
		hp -= new numUnitAlphabet("250");
		Assert.True(hp.IsZero());
		Assert.True((new numUnitAlphabet("10") * 0.05f).IsZero());
		Assert.True(new numUnitAlphabet("999") < new numUnitAlphabet("1000"));
	}

	[Fact]
	public void TextShowsThreeDigitsWithTheUnitLetter()
	{
		Assert.Equal("999", new numUnitAlphabet("999").getAlphabetStr());
		Assert.Equal("1A", new numUnitAlphabet("1000").getAlphabetStr());
		Assert.Equal("1.05A", new numUnitAlphabet("1050").getAlphabetStr());
		// Each letter is a further factor of 1000, shown with three significant digits: 12345678
		// is 12.3B.
		Assert.Equal("12.3B", new numUnitAlphabet("12345678").getAlphabetStr());
		// 1.23e80 is 123Z, so Z stands for 10^78, and 10^81 is then written 1AA.
		Assert.Equal("123Z", new numUnitAlphabet("123" + new string('0', 78)).getAlphabetStr());
		Assert.Equal("1AA", new numUnitAlphabet("1" + new string('0', 81)).getAlphabetStr());
		Assert.Equal("0", new numUnitAlphabet(string.Empty).getAlphabetStr());
	}
}
