/*
 * Checks that a row built from string cells returns the caller's default whenever a cell is absent
 * or cannot be parsed as the requested type.
 */
using System.Collections.Generic;
using Xunit;

public class JalralinLocalItemTests
{
	static JalralinLocalItem Row()
	{
		var item = new JalralinLocalItem();
		item.Init("potion", new Dictionary<string, string> { { "id", "12" }, { "price", "18446744073709551615" }, { "rate", "0.5" }, { "name", "Elixir" } });
		return item;
	}

	[Fact]
	public void BadOrMissingCellsFallBack()
	{
		var item = Row();
		Assert.Equal(-1, item.GetValue("name", -1));
		Assert.Equal(7UL, item.GetValue("missing", 7UL));
		Assert.Equal(2f, item.GetValue("name", 2f));
		Assert.Equal("null", item.GetValue("usetips", "null"));
	}
}
