// Stand-in for the game's server, on 127.0.0.1: GET serves files (the hint texts at hint/<path>.txt)
// from a folder, and POST takes the logs that the game posts, printing one line per post.
// Usage: GameServer <folder> [port]   (port 0 or none: any free port); runs until stdin closes or Ctrl+C.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public sealed class GameServer : IDisposable
{
	readonly string root;
	readonly HttpListener listener = new HttpListener();
	readonly List<string> posts = new List<string>();

	/// <summary>The server's address with a trailing slash, e.g. http://127.0.0.1:5123/</summary>
	public string BaseUrl { get; }

	/// <summary>One line per POST received: "&lt;path&gt; key=value key=value …".</summary>
	public IReadOnlyList<string> Posts
	{
		get { lock (posts) return posts.ToArray(); }
	}

	public GameServer(string root, int port = 0)
	{
		this.root = Path.GetFullPath(root);
		if (port == 0)
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		BaseUrl = "http://127.0.0.1:" + port + "/";
		listener.Prefixes.Add(BaseUrl);
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); }
			catch (Exception) { return; }
			try { Answer(context); }
			catch (Exception e) { Console.Error.WriteLine("GameServer: " + e.Message); }
		}
	}

	void Answer(HttpListenerContext context)
	{
		HttpListenerRequest request = context.Request;
		string path = Uri.UnescapeDataString(request.RawUrl.Split('?')[0]);
		if (request.HttpMethod == "POST")
		{
			string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
			string line = path + " " + string.Join(" ", Fields(request.ContentType ?? "", body));
			lock (posts) posts.Add(line);
			Console.WriteLine("POST " + line);
			Reply(context.Response, 200, Encoding.UTF8.GetBytes("OK"));
			return;
		}
		string file = Path.GetFullPath(Path.Combine(root, path.TrimStart('/')));
		if (request.HttpMethod == "GET" && file.StartsWith(root + Path.DirectorySeparatorChar) && File.Exists(file))
		{
			Console.WriteLine("GET " + path);
			Reply(context.Response, 200, File.ReadAllBytes(file));
		}
		else
		{
			Console.WriteLine("GET " + path + " (404)");
			Reply(context.Response, 404, Encoding.UTF8.GetBytes("Not Found"));
		}
	}

	/// <summary>The posted fields as key=value, from a URL-encoded or multipart form; any other body as it is.</summary>
	static IEnumerable<string> Fields(string contentType, string body)
	{
		if (contentType.StartsWith("multipart/form-data"))
		{
			string boundary = "--" + contentType.Split("boundary=")[1].Trim('"');
			foreach (string part in body.Split(boundary).Where(p => p.Contains("name=\"")))
			{
				int nameAt = part.IndexOf("name=\"") + 6;
				string name = part.Substring(nameAt, part.IndexOf('"', nameAt) - nameAt);
				int valueAt = part.IndexOf("\r\n\r\n") + 4;
				yield return name + "=" + part.Substring(valueAt).TrimEnd('\r', '\n');
			}
		}
		else if (contentType.StartsWith("application/x-www-form-urlencoded") || contentType == "")
		{
			foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
				yield return Uri.UnescapeDataString(pair.Replace('+', ' '));
		}
		else
			yield return body;
	}

	static void Reply(HttpListenerResponse response, int status, byte[] content)
	{
		response.StatusCode = status;
		response.ContentType = "text/plain; charset=utf-8";
		response.ContentLength64 = content.Length;
		response.OutputStream.Write(content, 0, content.Length);
		response.Close();
	}

	public void Dispose()
	{
		listener.Close();
	}

	static int Main(string[] args)
	{
		if (args.Length < 1 || !Directory.Exists(args[0]))
		{
			Console.Error.WriteLine("usage: GameServer <folder> [port]");
			return 2;
		}
		using (var server = new GameServer(args[0], args.Length > 1 ? int.Parse(args[1]) : 0))
		{
			Console.WriteLine("GameServer: serving " + Path.GetFullPath(args[0]) + " at " + server.BaseUrl);
			var stop = new ManualResetEventSlim();
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			new Thread(() => { while (Console.In.ReadLine() != null) { } stop.Set(); }) { IsBackground = true }.Start();
			stop.Wait();
		}
		return 0;
	}
}
