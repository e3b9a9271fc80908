// htGet.cs

using System;
using System.Net;
using System.IO;
using System.Text;

namespace htGet
{
	class Program
	{
		/// <summary>
		/// Settings that Main parses and passes by value to GetHeadContent.
		/// </summary>
		struct htGetParams
		{
			public bool bHead;
			public bool bContent;
			public bool bCookies;
			public bool bNoErrorMsg;
			public int iTimeout;
			public string sURI;
			public string sUserName;
			public string sPassword;
		}

		static void Main(string[] args)
		{
			htGetParams GP = new htGetParams();

			// sCmdLine refers to the same array as args, so the Extract calls below also blank
			// entries of args; the help check runs before any of them.
			string[] sCmdLine = args;

			if(args.Length < 1)
			{
				ShowHelp();
				return;
			}

			if(CmdLine.OptionExists(args, "?") || CmdLine.OptionExists(args, "help"))
			{
				ShowHelp();
				return;
			}

			GP.bCookies = CmdLine.ExtractSwitch(ref sCmdLine, "c");
			GP.bContent = CmdLine.ExtractSwitch(ref sCmdLine, "g");
			GP.bHead = CmdLine.ExtractSwitch(ref sCmdLine, "h");

			// If none of -c, -g or -h is given, the content is fetched; giving only -h or -c
			// prints just those sections.
			if(!(GP.bCookies || GP.bContent || GP.bHead)) GP.bContent = true;

			GP.sUserName = CmdLine.ExtractSwitchValue(ref sCmdLine, "u");
			GP.sPassword = CmdLine.ExtractSwitchValue(ref sCmdLine, "p");

			GP.bNoErrorMsg = CmdLine.ExtractSwitch(ref sCmdLine, "s");

			
			// Applying timeout parameter, default: 5000 ms

			try
			{
				// A missing -t yields "", which Convert.ToInt32 rejects with an exception, so the
				// catch sets 5000; values such as 200000 or negatives also fall back to 5000.
				GP.iTimeout = Convert.ToInt32(CmdLine.ExtractSwitchValue(ref sCmdLine, "t"));
				if(GP.iTimeout > 100000) GP.iTimeout = 5000;
				if(GP.iTimeout < 0) GP.iTimeout = 5000;
			}
			catch
			{
				GP.iTimeout = 5000;
			}


			// exactly one non-switch entry (the URI) is expected

			string[] sNonSwitches = CmdLine.ExtractNonSwitches(ref sCmdLine);
			if(sNonSwitches.Length != 1)
			{
				ShowHelp();
				return;
			}

			GP.sURI = sNonSwitches[0];


			// running the main code

			GetHeadContent(GP);
		}


		private static void ShowHelp()
		{
			Console.WriteLine("htGet 1.0");
			Console.WriteLine("Shows website content and/or HTTP headers of an URI.");
			Console.WriteLine("Copyright © 2007 Jane Sample");
			Console.WriteLine("<info@sample-tools.example> (www.sample-tools.example)");
			Console.WriteLine("");
			Console.WriteLine("Usage:");
			Console.WriteLine("  HTGET [-c] [-g] [-h] [-s] [-t] [-u User] [-p Password] <URI>");
			Console.WriteLine("");
			Console.WriteLine("Options:");
			Console.WriteLine("  -c   Shows the cookies.");
			Console.WriteLine("  -g   Gets the website content (default).");
			Console.WriteLine("  -h   Shows the HTTP header only.");
			Console.WriteLine("  -p   Sets the password for the authentication.");
			Console.WriteLine("  -u   Sets the user name for the authentication.");
			Console.WriteLine("  -s   Don't show error messages (silent).");
			Console.WriteLine("  -t   Sets the timeout.");
		}



		private static void GetHeadContent(htGetParams GP)
		{
			bool bSomethingDone = false;
			// Set to 1 once GetResponse returns, so the catch can tell a failed request from a
			// failure while reading or printing the response.
			int iConnectionEst = 0; // no connection established


			try
			{
				HttpWebRequest HWR = (HttpWebRequest)WebRequest.Create(GP.sURI);

				// HttpWebResponse.Cookies is filled only when the request has a CookieContainer,
				// so one is attached when -c is given.
				if(GP.bCookies) HWR.CookieContainer = new CookieContainer();

				// Credentials are set when either a user name or a password was given; the other
				// may be "".
				if(GP.sUserName != "" || GP.sPassword != "")
				{
					NetworkCredential NC = new NetworkCredential(GP.sUserName, GP.sPassword);
					HWR.PreAuthenticate = true;
					HWR.Credentials = NC;
				}

				if(GP.iTimeout > -1) HWR.Timeout = GP.iTimeout;
	
				HttpWebResponse HWRs = (HttpWebResponse)HWR.GetResponse();
				iConnectionEst = 1; // connection established

				// Sections print in the order headers, cookies, content, and bSomethingDone adds a
				// blank line before a section only if an earlier one printed.
				if(GP.bHead)
				{
					Console.WriteLine(HWRs.Headers.ToString().Trim());
					bSomethingDone = true;
				}

				if(GP.bCookies)
				{
					if(bSomethingDone) Console.WriteLine("");

					Console.WriteLine("Number of cookies: " + HWRs.Cookies.Count);
					if(HWRs.Cookies.Count > 0)
					{
						for(int i = 0; i < HWRs.Cookies.Count; i++)
						{
							Console.WriteLine("\r\nCookie {0}:", i + 1);
							Console.WriteLine("  Name:  {0}", HWRs.Cookies[i].Name);
							Console.WriteLine("  Value: {0}", HWRs.Cookies[i].Value);
						}
					}
					
					bSomethingDone = true;
				}

				if(GP.bContent)
				{
					StreamReader SR = new StreamReader(HWRs.GetResponseStream(), Encoding.UTF8);
					StringBuilder SB = new StringBuilder();
					// Reads the body as UTF-8, line by line, rejoining the lines with CRLF until
					// Peek reports the end of the stream.
					while(SR.Peek() != -1)
					{
						SB.Append(SR.ReadLine());
						SB.Append("\r\n");
					}
					SR.Close();

					if(bSomethingDone) Console.WriteLine("");

					Console.WriteLine(SB.ToString());
				}

				HWRs.Close();
			}
			catch(Exception E)
			{
				// Any failure sets exit code 1, even with -s, which only suppresses the message.
				Environment.ExitCode = 1;
				if(!GP.bNoErrorMsg)
				{
					// A WebException without a response means no reply was received, while an HTTP
					// error status carries a response, so its message is printed instead.
					if(iConnectionEst == 0 && E is WebException WE && WE.Response == null) Console.WriteLine("The host is not reachable.");
					else if(iConnectionEst == 0) Console.WriteLine(E.Message);
					else Console.WriteLine("No data available.");
				}
			}
		}
	}
}
