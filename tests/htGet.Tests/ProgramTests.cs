// ProgramTests.cs - runs htGet through its own entry point, as a user does, against a
// local TestServer. All tests that capture the console stay in this class.

using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Xunit;

namespace htGet.Tests
{
	public class ProgramTests
	{
		static readonly string NL = Environment.NewLine;
		/// <summary>
		/// Holds the exit code of the last Run, because Run resets Environment.ExitCode to 0 before
		/// returning.
		/// </summary>
		static int iExitCode;

		/// <summary>
		/// Calls the program's entry point through reflection and returns all console output as one
		/// string; Console.Out is shared by the whole process, which is why every test that
		/// redirects it stays in this one class.
		/// </summary>
		static string Run(params string[] args)
		{
			TextWriter Old = Console.Out;
			StringWriter SW = new StringWriter();
			Console.SetOut(SW);
			try
			{
				typeof(CmdLine).Assembly.EntryPoint.Invoke(null, new object[] { args });
			}
			finally
			{
				// The console and exit code are restored in finally so that an exception from the
				// program cannot leave output redirected or pass a failure code on to the next
				// run.
				Console.SetOut(Old);
				iExitCode = Environment.ExitCode;
				Environment.ExitCode = 0;
			}
			return SW.ToString();
		}

		static TestServer PageServer()
		{
			// Each request gets a custom header, two cookies and a two-line UTF-8 body with "\n"
			// line ends.
			return new TestServer(HLC =>
			{
				HLC.Response.Headers.Add("X-Test", "yes");
				HLC.Response.AppendCookie(new Cookie("first", "1"));
				HLC.Response.AppendCookie(new Cookie("second", "2"));
				TestServer.Write(HLC, "line one\nline two: grüße\n");
			});
		}

		[Fact]
		public void HelpIsShownWithoutArgumentsForHelpOptionsAndForTwoURIs()
		{
			// The last case passes two URIs, and the program answers it with usage text.
			foreach(string[] args in new string[][] { new string[0], new[] { "-?" }, new[] { "-help" }, new[] { "http://127.0.0.1/a", "http://127.0.0.1/b" } })
			{
				string sOut = Run(args);
				Assert.StartsWith("htGet 1.0", sOut);
				Assert.Contains("Usage:", sOut);
			}
		}

		[Fact]
		public void ContentIsPrintedByDefaultAndWithG()
		{
			using(TestServer TS = PageServer())
			{
				// The "\n" line ends come back as "\r\n" with one more newline after the content,
				// and the non-ASCII text arrives intact.
				Assert.Equal("line one\r\nline two: grüße\r\n" + NL, Run(TS.sURI));
				Assert.Equal("line one\r\nline two: grüße\r\n" + NL, Run("-g", TS.sURI));
				Assert.Equal(0, iExitCode);
			}
		}

		[Fact]
		public void HeadersArePrintedWithoutContent()
		{
			using(TestServer TS = PageServer())
			{
				string sOut = Run("-h", TS.sURI);
				Assert.Contains("X-Test: yes", sOut);
				Assert.DoesNotContain("line one", sOut);
			}
		}

		[Fact]
		public void CookiesAreCountedAndListed()
		{
			using(TestServer TS = PageServer())
			{
				string sOut = Run("-c", TS.sURI);
				Assert.Contains("Number of cookies: 2", sOut);
				Assert.Contains("  Name:  first" + NL + "  Value: 1", sOut);
				Assert.Contains("  Name:  second" + NL + "  Value: 2", sOut);
				Assert.DoesNotContain("line one", sOut);
			}
		}

		[Fact]
		public void HeadersCookiesAndContentComeInThatOrder()
		{
			using(TestServer TS = PageServer())
			{
				string sOut = Run("-h", "-c", "-g", TS.sURI);
				int iHead = sOut.IndexOf("X-Test: yes");
				int iCookies = sOut.IndexOf("Number of cookies: 2");
				int iContent = sOut.IndexOf("line one\r\n");
				// A part missing from the output gives -1 from IndexOf and fails the check; the
				// output is passed as the message so a failure shows it.
				Assert.True(iHead >= 0 && iHead < iCookies && iCookies < iContent, sOut);
			}
		}

		[Fact]
		public void AuthenticationSendsUserAndPassword()
		{
			// HTTP Basic authentication sends the base64 of "user:password" in ASCII.
			string sExpected = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("User:Secret"));
			using(TestServer TS = new TestServer(HLC =>
			{
				if(HLC.Request.Headers["Authorization"] == sExpected)
				{
					TestServer.Write(HLC, "welcome\n");
				}
				else
				{
					// Any other header gets 401 with a Basic challenge; the wrong password yields
					// the error text and exit code 1.
					HLC.Response.StatusCode = 401;
					HLC.Response.AddHeader("WWW-Authenticate", "Basic realm=\"htGet\"");
				}
			}))
			{
				Assert.Equal("welcome\r\n" + NL, Run("-u", "User", "-p", "Secret", TS.sURI));
				Assert.Equal("The remote server returned an error: (401) Unauthorized." + NL, Run("-u", "User", "-p", "Wrong", TS.sURI));
				Assert.Equal(1, iExitCode);
			}
		}

		[Fact]
		public void ErrorsArePrintedUnlessSilentAndEndWithExitCode1()
		{
			// The port was free a moment ago and nothing listens on it, so the connection fails.
			string sURI = "http://127.0.0.1:" + TestServer.FreePort() + "/";
			Assert.Equal("The host is not reachable." + NL, Run(sURI));
			// -s hides the message, but the exit code is still 1.
			Assert.Equal("", Run("-s", sURI));
			Assert.Equal(1, iExitCode);
			// A relative path is rejected as a URI.
			Assert.StartsWith("Invalid URI", Run("page.html"));
		}

		[Fact]
		public void TimeoutIsAppliedAndFallsBackTo5000()
		{
			using(TestServer TS = new TestServer(HLC =>
			{
				// 1500 ms is longer than the 500 ms timeout and shorter than the 5000 ms fallback.
				Thread.Sleep(1500);
				TestServer.Write(HLC, "late\n");
			}))
			{
				Assert.Equal("The host is not reachable." + NL, Run("-t", "500", TS.sURI));
				// "abc" is not a number, so the 5000 ms fallback applies and the late reply is
				// printed.
				Assert.Equal("late\r\n" + NL, Run("-t", "abc", TS.sURI));
			}
		}
	}
}
