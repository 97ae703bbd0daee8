// Stand-in for the game's servers, on one loopback port: the redeem-code server
// (/redeemCodeCheck) and the install-reward (affiliate) server (/production/getAdSource,
// /order/commit). The game's addresses stay as written; the example reaches this program through
// http_proxy=http://127.0.0.1:PORT. Each request is printed.
//   dotnet run --project stubs/Servers -- --port PORT --codes FILE --sources FILE
// Codes file: a line a code, tab-separated: code, itemId, value, state (0 good, or the error the
// server answers for it: 1004 no gift, 1005 closed, 1006 expired, 1007 not yet, 1011 out of uses).
// Sources file: the JSON that getAdSource answers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;

public static class Servers
{
	public static void Main(string[] args)
	{
		var options = new Dictionary<string, string>();
		for (int i = 0; i + 1 < args.Length; i += 2) options[args[i]] = args[i + 1];
		int port = int.Parse(options.GetValueOrDefault("--port", "18407"));
		var codes = new Dictionary<string, string[]>();
		foreach (string line in File.ReadAllLines(options["--codes"]))
		{
			string[] cells = line.Split('\t');
			if (cells.Length == 4) codes[cells[0]] = cells;
		}
		string sources = File.ReadAllText(options["--sources"]);
		var used = new HashSet<string>();

		var listener = new HttpListener();
		listener.Prefixes.Add("http://+:" + port + "/");
		listener.Start();
		Console.WriteLine("listening on 127.0.0.1:" + port);
		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			string raw = context.Request.RawUrl;
			Console.WriteLine("GET " + raw);
			var url = new Uri(new Uri("http://localhost/"), raw);
			var query = System.Web.HttpUtility.ParseQueryString(url.Query);
			string answer;
			if (url.AbsolutePath.EndsWith("/redeemCodeCheck"))
			{
				string code = query["redeem"] ?? "";
				if (!codes.TryGetValue(code, out string[] c)) answer = "{\"error\":1002}";
				else if (used.Contains(code)) answer = "{\"error\":1003}";
				else if (c[3] != "0") answer = "{\"error\":" + int.Parse(c[3]) + "}";
				else
				{
					used.Add(code);
					answer = "{\"error\":0,\"data\":[{\"itemId\":" + JsonSerializer.Serialize(c[1]) + ",\"value\":" + JsonSerializer.Serialize(c[2]) + "}]}";
				}
			}
			else if (url.AbsolutePath.EndsWith("/production/getAdSource")) answer = sources;
			else if (url.AbsolutePath.EndsWith("/order/commit"))
			{
				Console.WriteLine("committed install: sourceid=" + query["sourceid"] + " sid=" + query["sid"] + " value=" + query["value"]);
				answer = "{\"result\":\"ok\"}";
			}
			else { context.Response.StatusCode = 404; answer = "{}"; }
			byte[] body = Encoding.UTF8.GetBytes(answer);
			context.Response.ContentType = "application/json";
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
			Console.Out.Flush();
		}
	}
}
