/*
 * Pins the name and number of every member of four enums, so a renamed or renumbered member fails
 * the test.
 */
using System;
using System.Linq;
using odabagui;
using Xunit;

public class EnumTests
{
	private static string Numbers(Type type)
	{
		// Enum.GetNames orders members by value read as unsigned. That is why LT_undefined=-1
		// comes after Header=2 in the expected LineTypes text.
		return string.Join(" ", Enum.GetNames(type).Select(name => name + "=" + (int)Enum.Parse(type, name)));
	}

	[Fact]
	public void EnumsKeepTheirNumbers()
	{
		Assert.Equal("undefined=0 Extent=1 PropertyPath=2 View=3 Enumeration=4 UserDefined=5 ResourceExtent=6 SystemVariable=7 FieldPath=8", Numbers(typeof(DataReferenceTypes)));
		Assert.Equal("DropUndefined=0 DropCopy=1 DropMove=2 DropLink=3", Numbers(typeof(DropTypes)));
		Assert.Equal("Data=0 Static=1 Header=2 LT_undefined=-1", Numbers(typeof(LineTypes)));
		Assert.Equal("AnyStyle=0 Helvetica=2 Times=4 Courier=6 OldEnglish=7 System=8", Numbers(typeof(StyleHints)));
	}
}
