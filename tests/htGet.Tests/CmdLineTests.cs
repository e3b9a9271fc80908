// CmdLineTests.cs - the parsing calls of CmdLine as a caller uses them.

using Xunit;

namespace htGet.Tests
{
	public class CmdLineTests
	{
		[Fact]
		public void SwitchIsFoundInEachFormAndEmptiedOnceExtracted()
		{
			foreach(string sArg in new[] { "/x", "-x", "--x", "-X" })
			{
				string[] args = { "uri", sArg };
				Assert.True(CmdLine.ExtractSwitch(ref args, "x"));
				// The matched argument is replaced by an empty string rather than removed, so the
				// other arguments keep their positions, and a second search for the same switch
				// then returns false.
				Assert.Equal(new[] { "uri", "" }, args);
				Assert.False(CmdLine.ExtractSwitch(ref args, "x"));
			}

			string[] sCase = { "-X" };
			// With true as the third argument the name must match case exactly, so "x" misses "-X"
			// and "X" finds it.
			Assert.False(CmdLine.ExtractSwitch(ref sCase, "x", true));
			Assert.True(CmdLine.ExtractSwitch(ref sCase, "X", true));
		}

		[Fact]
		public void SwitchValueIsTakenFromNextArgumentOrAfterColonOrEquals()
		{
			string[] sNext = { "-t", "1500", "uri" };
			Assert.Equal("1500", CmdLine.ExtractSwitchValue(ref sNext, "t"));
			// Both the switch and the separate argument holding its value are blanked.
			Assert.Equal(new[] { "", "", "uri" }, sNext);

			string[] sColon = { "-t:1500" };
			Assert.Equal("1500", CmdLine.ExtractSwitchValue(ref sColon, "t"));
			Assert.Equal("", sColon[0]);

			string[] sEquals = { "--t=1500" };
			Assert.Equal("1500", CmdLine.ExtractSwitchValue(ref sEquals, "t"));

			string[] sMissing = { "--", "uri" };
			// A bare "--" is not the switch t, and a switch that is absent yields an empty string.
			Assert.Equal("", CmdLine.ExtractSwitchValue(ref sMissing, "t"));
		}

		[Fact]
		public void NonSwitchesAndOptionsAreFoundInOneList()
		{
			string[] args = { "-a", "one", "/b", "two", "--c" };

			// "one" and "two" count as non-options although each follows a switch, and this call
			// leaves args unchanged, as the extraction below still finds both.
			Assert.Equal(new[] { "one", "two" }, CmdLine.GetNonOptionArgs(args));
			Assert.True(CmdLine.OptionExists(args, "B"));
			Assert.True(CmdLine.OptionExists(args, "c"));
			Assert.False(CmdLine.OptionExists(args, "B", true));
			Assert.False(CmdLine.OptionExists(args, "one"));
			Assert.Equal("two", CmdLine.GetNextNonOptionArg(args, "b"));
			// "--c" is the last argument, so nothing follows it and the result is an empty string.
			Assert.Equal("", CmdLine.GetNextNonOptionArg(args, "c"));

			Assert.Equal(new[] { "one", "two" }, CmdLine.ExtractNonSwitches(ref args));
			// Extraction blanks the non-switches in place and leaves the switches at their
			// indices.
			Assert.Equal(new[] { "-a", "", "/b", "", "--c" }, args);
		}
	}
}
