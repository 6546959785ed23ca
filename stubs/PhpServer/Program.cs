// Stand-in for the web server in front of the game's PHP scripts: an HTTP listener on 127.0.0.1 that reads each
// POSTed form (url-encoded, or multipart with the RideData file) and hands it to the script stand-ins in DriftServer,
// and answers the Steam web API's player summary and the avatars it names (SteamWebApi).
// Port: the first argument, else the environment variable PHP_STANDIN_PORT, else 0 (a free port). The first line
// printed is "PhpServer listening on http://127.0.0.1:<port>/"; it runs until it is killed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace PhpServer
{
	static class Program
	{
		static int Main(string[] args)
		{
			System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
			string setting = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("PHP_STANDIN_PORT");
			int port = 0;
			if (!string.IsNullOrEmpty(setting) && (!int.TryParse(setting, out port) || port < 0 || port > 65535))
			{
				Console.Error.WriteLine("usage: PhpServer [port]   (or PHP_STANDIN_PORT; 0 = a free port)");
				return 2;
			}
			HttpListener listener = Listen(ref port);
			Console.WriteLine("PhpServer listening on http://127.0.0.1:" + port + "/");
			var server = new DriftServer();
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				try
				{
					Serve(server, context);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("PhpServer: " + e.Message);
				}
			}
		}

		// HttpListener cannot take port 0, so a free port is found with a TcpListener first (retried if taken since).
		static HttpListener Listen(ref int port)
		{
			for (int attempt = 0; ; attempt++)
			{
				int tryPort = port;
				if (tryPort == 0)
				{
					var probe = new TcpListener(IPAddress.Loopback, 0);
					probe.Start();
					tryPort = ((IPEndPoint)probe.LocalEndpoint).Port;
					probe.Stop();
				}
				var listener = new HttpListener();
				listener.Prefixes.Add("http://127.0.0.1:" + tryPort + "/");
				try
				{
					listener.Start();
					port = tryPort;
					return listener;
				}
				catch (HttpListenerException)
				{
					listener.Close();
					if (port != 0 || attempt >= 10)
					{
						throw;
					}
				}
			}
		}

		static void Serve(DriftServer server, HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			string[] path = request.Url.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			DriftServer.Reply reply;
			if (path.Length == 0 && request.HttpMethod == "GET")
			{
				// PHPBinding.FindActiveServer only needs the base address to answer without error.
				reply = DriftServer.Text(200, "drift_test server stand-in");
			}
			else if (path.Length == 2 && path[0] == "drift_test" && request.HttpMethod == "POST")
			{
				reply = server.Handle(path[1], ReadForm(request));
			}
			else if (request.Url.AbsolutePath == SteamWebApi.PlayerSummaries && request.HttpMethod == "GET")
			{
				reply = SteamWebApi.PlayerSummariesReply(request.Url);
			}
			else if (path.Length == 2 && path[0] == "avatars" && request.HttpMethod == "GET")
			{
				reply = SteamWebApi.AvatarReply();
			}
			else
			{
				reply = DriftServer.Text(404, "Not found");
			}
			Console.WriteLine(request.HttpMethod + " " + request.Url.AbsolutePath + " -> " + reply.Status);
			HttpListenerResponse response = context.Response;
			response.StatusCode = reply.Status;
			response.ContentType = reply.Binary ? "application/octet-stream" : "text/plain; charset=utf-8";
			response.ContentLength64 = reply.Body.Length;
			response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
			response.Close();
		}

		// Field name -> value bytes (text fields as UTF-8), as PHP would fill $_POST and $_FILES.
		static Dictionary<string, byte[]> ReadForm(HttpListenerRequest request)
		{
			byte[] body;
			using (var memory = new MemoryStream())
			{
				request.InputStream.CopyTo(memory);
				body = memory.ToArray();
			}
			var form = new Dictionary<string, byte[]>();
			string type = request.ContentType ?? string.Empty;
			Match boundary = Regex.Match(type, "boundary=\"?([^\";]+)\"?");
			if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) && boundary.Success)
			{
				ReadMultipart(body, boundary.Groups[1].Value, form);
			}
			else
			{
				foreach (string pair in Encoding.ASCII.GetString(body).Split('&'))
				{
					if (pair.Length == 0)
					{
						continue;
					}
					int equals = pair.IndexOf('=');
					string name = Unescape(equals < 0 ? pair : pair.Substring(0, equals));
					string value = equals < 0 ? string.Empty : Unescape(pair.Substring(equals + 1));
					form[name] = Encoding.UTF8.GetBytes(value);
				}
			}
			return form;
		}

		static string Unescape(string text)
		{
			return Uri.UnescapeDataString(text.Replace('+', ' '));
		}

		// Parts are "--boundary CRLF headers CRLF CRLF data CRLF", closed by "--boundary--".
		static void ReadMultipart(byte[] body, string boundary, Dictionary<string, byte[]> form)
		{
			byte[] mark = Encoding.ASCII.GetBytes("--" + boundary);
			byte[] headEnd = Encoding.ASCII.GetBytes("\r\n\r\n");
			int at = IndexOf(body, mark, 0);
			while (at >= 0)
			{
				int start = at + mark.Length + 2;
				int next = IndexOf(body, mark, start);
				int dataStart = IndexOf(body, headEnd, start);
				if (next < 0 || dataStart < 0 || dataStart > next)
				{
					return;
				}
				string head = Encoding.UTF8.GetString(body, start, dataStart - start);
				Match name = Regex.Match(head, "[; ]name=\"([^\"]*)\"");
				if (name.Success)
				{
					dataStart += headEnd.Length;
					var value = new byte[Math.Max(0, next - 2 - dataStart)];
					Array.Copy(body, dataStart, value, 0, value.Length);
					form[name.Groups[1].Value] = value;
				}
				at = next;
			}
		}

		static int IndexOf(byte[] data, byte[] pattern, int from)
		{
			for (int i = from; i <= data.Length - pattern.Length; i++)
			{
				int j = 0;
				while (j < pattern.Length && data[i + j] == pattern[j])
				{
					j++;
				}
				if (j == pattern.Length)
				{
					return i;
				}
			}
			return -1;
		}
	}
}
