// Stand-in for the game's servers: the dispatch server (POST, answers the dispatch of the asked
// language with its hosts pointing back here), the files/config host (GET, serves the sample
// content), the report host (POST /user/<id>, answers "success") and the purchase host (POST
// /purchases/<id> refuses every purchase; GET answers an empty record). Listens on 127.0.0.1 only.
// Its own folder content/ (copied beside the program) is searched first: it holds what is newer on
// the server than the offline content (a dispatch naming the report and purchase hosts, a chapter with a fourth level);
// a product with content of its own has its server's in content/<the product's folder>.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Server
{
	public class StubServer : IDisposable
	{
		private readonly HttpListener listener = new HttpListener();
		private readonly string[] contentRoots;
		public string BaseUrl { get; private set; }
		/// <summary>Every request seen, as "METHOD path body", for the host's log and tests.</summary>
		public readonly List<string> Requests = new List<string>();

		public StubServer(string contentRoot, int port = 0, string product = null)
		{
			contentRoots = new[] { Path.Combine(AppContext.BaseDirectory, "content", product ?? ""), contentRoot };
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			BaseUrl = "http://127.0.0.1:" + port;
			listener.Prefixes.Add(BaseUrl + "/");
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		private void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (Exception) { return; }
				try { Answer(context); }
				catch (Exception e) { Reply(context, 500, Encoding.UTF8.GetBytes(e.Message)); }
			}
		}

		private void Answer(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			string path = Uri.UnescapeDataString(request.Url.AbsolutePath).TrimStart('/');
			string body = new StreamReader(request.InputStream).ReadToEnd();
			lock (Requests) Requests.Add(request.HttpMethod + " /" + path + request.Url.Query + " " + body);
			if (request.HttpMethod == "POST" && path.StartsWith("user/"))
			{
				Reply(context, 200, Encoding.UTF8.GetBytes("success"));
				return;
			}
			if (path.StartsWith("purchases/"))
			{
				// Verification refuses every purchase; the record holds nothing, as the stand-in has no cipher key to write one.
				Reply(context, 200, Encoding.UTF8.GetBytes(request.HttpMethod == "POST" ? "refused" : ""));
				return;
			}
			if (request.HttpMethod == "POST" && path.Contains("dispatch"))
			{
				string lang = LanguageOf(request.Url.PathAndQuery);
				// A dispatch of one type (as /dispatch/regular) may have its own file, e.g. the regular one carrying messages.
				string type = Path.GetFileName(path);
				string file = FindFile("dispatch-" + lang + "-tablet-hd-" + type + ".json") ?? FindFile("dispatch-" + lang + "-tablet-hd.json") ?? FindFile("dispatch-en-tablet-hd.json");
				Reply(context, file == null ? 404 : 200, file == null ? new byte[0] : Encoding.UTF8.GetBytes(File.ReadAllText(file).Replace("{host}", BaseUrl)));
				return;
			}
			if (request.HttpMethod == "POST")
			{
				Reply(context, 200, Encoding.UTF8.GetBytes("{}"));
				return;
			}
			string found = FindFile(path);
			Reply(context, found == null ? 404 : 200, found == null ? new byte[0] : File.ReadAllBytes(found));
		}

		/// <summary>The two-letter language named in the dispatch URL (a "lang"/"locale"/"language" parameter or a path segment), else English.</summary>
		private static string LanguageOf(string pathAndQuery)
		{
			Match m = Regex.Match(pathAndQuery, @"(?:lang|locale|language)=([A-Za-z]{2})\b");
			if (!m.Success)
				m = Regex.Match(pathAndQuery, @"[/-]([a-z]{2})(?:[/?-]|$)");
			return m.Success ? m.Groups[1].Value.ToLower() : "en";
		}

		/// <summary>A file of the content folders (the server's own first): the path as asked, or under jsons/, or by its name alone.</summary>
		private string FindFile(string path)
		{
			if (path.Length == 0)
				return null;
			foreach (string contentRoot in contentRoots)
			{
				if (!Directory.Exists(contentRoot))
					continue;
				foreach (string candidate in new[] { Path.Combine(contentRoot, path), Path.Combine(contentRoot, "jsons", path) })
					if (File.Exists(candidate))
						return candidate;
				string[] byName = Directory.GetFiles(contentRoot, Path.GetFileName(path), SearchOption.AllDirectories);
				if (byName.Length > 0)
					return byName[0];
			}
			return null;
		}

		private static void Reply(HttpListenerContext context, int status, byte[] data)
		{
			context.Response.StatusCode = status;
			context.Response.ContentLength64 = data.Length;
			context.Response.OutputStream.Write(data, 0, data.Length);
			context.Response.Close();
		}

		public void Dispose()
		{
			listener.Close();
		}
	}
}
