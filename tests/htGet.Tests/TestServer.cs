// TestServer.cs - a local HTTP server for the tests: answers every request with the
// test's handler, on 127.0.0.1 at a free port.

using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace htGet.Tests
{
	/// <summary>
	/// Dispose closes the listener, which also ends the thread that accepts requests.
	/// </summary>
	sealed class TestServer : IDisposable
	{
		readonly HttpListener HL = new HttpListener();
		public readonly string sURI;

		public TestServer(Action<HttpListenerContext> Handler)
		{
			// HttpListener prefixes must end with a slash.
			sURI = "http://127.0.0.1:" + FreePort() + "/";
			HL.Prefixes.Add(sURI);
			HL.Start();

			Thread T = new Thread(() =>
			{
				// After Dispose closes the listener, GetContext throws and this catch ends the
				// loop.
				try
				{
					while(true)
					{
						HttpListenerContext HLC = HL.GetContext();
						// Each request is handled on the thread pool, so a slow handler does not
						// hold up the next request.
						ThreadPool.QueueUserWorkItem(_ =>
						{
							try
							{
								Handler(HLC);
								HLC.Response.Close();
							}
							catch
							{
								// client gone
							}
						});
					}
				}
				catch
				{
					// listener closed
				}
			});
			// As a background thread it cannot keep the test process alive once the tests finish.
			T.IsBackground = true;
			T.Start();
		}

		public static int FreePort()
		{
			// Port 0 makes the system pick a free loopback port, which is read back and then
			// released.
			TcpListener TL = new TcpListener(IPAddress.Loopback, 0);
			TL.Start();
			int iPort = ((IPEndPoint)TL.LocalEndpoint).Port;
			TL.Stop();
			return iPort;
		}

		public static void Write(HttpListenerContext HLC, string sBody)
		{
			byte[] bBody = Encoding.UTF8.GetBytes(sBody);
			HLC.Response.OutputStream.Write(bBody, 0, bBody.Length);
		}

		public void Dispose()
		{
			HL.Close();
		}
	}
}
