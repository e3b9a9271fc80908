/*
 * Finds command-line switches written with a leading '-', '--' or '/'. The Extract methods set
 * each entry they consume to "" in the caller's array and return the match, while OptionExists,
 * GetNonOptionArgs and GetNextNonOptionArg only read the array. Every scan skips empty entries, so
 * a caller can extract switches and their values first and then let ExtractNonSwitches collect
 * whatever is left. Each two-argument overload compares case-insensitively.
 */
using System;

class CmdLine
{
	/// <summary>
	/// Blanks and reports only the first entry that equals sSwitch after one leading '--', '/' or
	/// '-' is removed, so a repeated switch keeps its later copies.
	/// </summary>
	public static bool ExtractSwitch(ref string[] Args, string sSwitch, bool bCaseSensitive)
	{
		if(!bCaseSensitive) sSwitch = sSwitch.ToLower();

		string sArg;
		
		for(int i = 0; i < Args.Length; i++)
		{
			// An entry must be longer than the switch, so a bare "c" never matches switch "c";
			// entries blanked by earlier extractions are skipped.
			if(Args[i] != "" && Args[i].Length >= sSwitch.Length + 1)
			{
				sArg = Args[i];

				// cut off front switch character
				if(sArg.Substring(0, 2) == "--") sArg = sArg.Substring(2);
				else if(sArg[0] == '/') sArg = sArg.Substring(1);
				else if(sArg[0] == '-') sArg = sArg.Substring(1);

				if(!bCaseSensitive) sArg = sArg.ToLower();

				if(sArg == sSwitch)
				{
					Args[i] = ""; // switch extracted - set to empty string
					return true;
				}
			}
		}

		return false;
	}

	public static bool ExtractSwitch(ref string[] Args, string sSwitch)
	{
		return ExtractSwitch(ref Args, sSwitch, false);
	}

	public static string ExtractSwitchValue(ref string[] Args, string sSwitch, bool bCaseSensitive)
	{
		if(!bCaseSensitive) sSwitch = sSwitch.ToLower();

		string sArg, sArgParam;
		
		for(int i = 0; i < Args.Length; i++)
		{
			if(Args[i] != "" && Args[i].Length >= sSwitch.Length + 1)
			{
				sArg = Args[i];

				// cut off front switch character
				if(sArg.Substring(0, 2) == "--") sArg = sArg.Substring(2);
				else if(sArg[0] == '/') sArg = sArg.Substring(1);
				else if(sArg[0] == '-') sArg = sArg.Substring(1);

				if(!bCaseSensitive) sArg = sArg.ToLower();

				if(sArg == sSwitch)
				{
					// Case 1: /wait 1500 or --wait 1500
					Args[i] = ""; // switch extracted - set to empty string
					// The next entry becomes the value whatever it holds, and it is blanked too:
					// {"-u", "alice"} with switch "u" returns "alice" and leaves both entries "".
					if(i < Args.Length - 1)
					{
						sArgParam = Args[i + 1];
						Args[i + 1] = "";
						return sArgParam;
					}
					else return "";
				}

				// For example, "--wait:1500" becomes "wait:1500", which is not equal to "wait" but
				// starts with it; the rest, ":1500", begins with ':', so "1500" is returned.
				if(sArg.StartsWith(sSwitch, StringComparison.Ordinal))
				{
					sArg = sArg.Substring(sSwitch.Length);
					if(sArg.Length >= 1)
					{
						if(sArg[0] == ':' || sArg[0] == '=')
						{
							// Case 2: --wait:1500, -wait:1500, --wait=1500 or -wait=1500
							sArgParam = sArg.Substring(1);
							Args[i] = ""; // switch extracted - set to empty string
							return sArgParam;
						}
					}
				}
			}
		}

		return "";
	}

	public static string ExtractSwitchValue(ref string[] Args, string sSwitch)
	{
		return ExtractSwitchValue(ref Args, sSwitch, false);
	}
	
	
	/// <summary>
	/// Call this after the switch extractions, so that values already consumed are blank and are
	/// not collected.
	/// </summary>
	public static string[] ExtractNonSwitches(ref string[] Args)
	{
		string[] sList = new string[0];

		for(int i = 0; i < Args.Length; i++)
		{
			if(Args[i].Length >= 1 && Args[i][0] != '/' && Args[i][0] != '-')
			{
				Array.Resize(ref sList, sList.Length + 1);
				sList[sList.Length - 1] = Args[i];
				Args[i] = ""; // extracted - empty string
			}
		}

		return sList;
	}

	public static string[] GetNonOptionArgs(string[] args)
	{
		string[] sList = new string[0];

		foreach(string arg in args)
		{
			if (arg.Length >= 1 && arg[0] != '/' && arg[0] != '-')
			{
				Array.Resize(ref sList, sList.Length + 1);
				sList[sList.Length - 1] = arg;
			}
		}

		return sList;
	}
	
	
	/// <summary>
	/// The text after the prefix must equal sOption in full: "-help" matches "help" but "-help:x"
	/// does not, and entries without a prefix are ignored.
	/// </summary>
	public static bool OptionExists(string[] args, string sOption, bool bCaseSensitive)
	{
		string sCheckOption;

		foreach(string arg in args)
		{
			if(arg.Length >= 1)
			{
				// check for '-'
				if(arg[0] == '-')
				{
					sCheckOption = arg.Substring(1);
					// check for '--'
					if (arg.Length > 1 && arg[1] == '-') sCheckOption = arg.Substring(2);
				}
				else if(arg[0] == '/')
				{
					sCheckOption = arg.Substring(1);
				}
				else continue;

				if(bCaseSensitive)
				{
					if(sCheckOption == sOption) return true;
				}
				else
				{
					if(sCheckOption.ToLower() == sOption.ToLower()) return true;
				}
			}
		}

		return false;
	}

	public static bool OptionExists(string[] args, string sOption)
	{
		return OptionExists(args, sOption, false);
	}
	

	/// <summary>
	/// Returns the first unprefixed entry anywhere after a matching option, not only the one
	/// directly after it: {"-o", "-x", "file"} with option "o" gives "file", and "" is returned if
	/// none follows.
	/// </summary>
	public static string GetNextNonOptionArg(string[] args, string sOption, bool bCaseSensitive)
	{
		bool bOptionFound = false;
		string sCheckOption;

		foreach(string arg in args)
		{
			if(arg.Length >= 1)
			{
				// check for '-'
				if(arg[0] == '-')
				{
					sCheckOption = arg.Substring(1);
					// check for '--'
					if (arg.Length > 1 && arg[1] == '-') sCheckOption = arg.Substring(2);
				}
				else if(arg[0] == '/')
				{
					sCheckOption = arg.Substring(1);
				}
				else
				{
					if(bOptionFound) return arg;
					else continue;
				}

				if(bCaseSensitive)
				{
					if(sCheckOption == sOption) bOptionFound = true;
				}
				else
				{
					if(sCheckOption.ToLower() == sOption.ToLower()) bOptionFound = true;
				}
			}
		}

		return "";
	}

	public static string GetNextNonOptionArg(string[] args, string sOption)
	{
		return GetNextNonOptionArg(args, sOption, false);
	}
}
