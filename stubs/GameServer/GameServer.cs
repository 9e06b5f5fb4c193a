// Stand-in for the game's HTTP server: listener, query parsing, answers, prices and the room payload cipher.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
	public partial class Server
	{
		private readonly Dictionary<string, int> prices = new Dictionary<string, int>();
		private readonly Dictionary<string, int> itemLevelsNeeded = new Dictionary<string, int>();
		private readonly byte[] cipherKey;
		private readonly byte[] cipherIv;
		private readonly object sync = new object();
		private HttpListener listener;
		private Thread thread;

		public int Port { get; private set; }
		public string Url { get { return "127.0.0.1:" + Port + "/api"; } }
		public string Version = "1.0";

		public Server(string gameDataPath, string keyString = "YOUR_ENCRYPTION_KEY", string ivString = "YOUR_ENCRYPTION_IV")
		{
			cipherKey = SHA256.HashData(Encoding.UTF8.GetBytes(keyString));
			cipherIv = MD5.HashData(Encoding.UTF8.GetBytes(ivString));
			if (!string.IsNullOrEmpty(gameDataPath) && File.Exists(gameDataPath)) {
				try {
					LoadGameData(File.ReadAllText(gameDataPath));
				}
				catch (JsonException) {
				}
			}
		}

		// Every object with a string "name" in a top-level array is an item; "price" and "level" are read when present.
		private void LoadGameData(string json)
		{
			JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
			using (JsonDocument doc = JsonDocument.Parse(json, options)) {
				if (doc.RootElement.ValueKind != JsonValueKind.Object) {
					return;
				}
				foreach (JsonProperty table in doc.RootElement.EnumerateObject()) {
					if (table.Value.ValueKind != JsonValueKind.Array) {
						continue;
					}
					foreach (JsonElement entry in table.Value.EnumerateArray()) {
						JsonElement name;
						if (entry.ValueKind != JsonValueKind.Object || !entry.TryGetProperty("name", out name) || name.ValueKind != JsonValueKind.String) {
							continue;
						}
						int value;
						if (!prices.ContainsKey(name.GetString()) && ReadInt(entry, "price", out value)) {
							prices[name.GetString()] = value;
						}
						if (!itemLevelsNeeded.ContainsKey(name.GetString()) && ReadInt(entry, "level", out value)) {
							itemLevelsNeeded[name.GetString()] = value;
						}
					}
				}
			}
		}

		private static bool ReadInt(JsonElement entry, string field, out int value)
		{
			JsonElement element;
			value = 0;
			if (!entry.TryGetProperty(field, out element)) {
				return false;
			}
			if (element.ValueKind == JsonValueKind.Number) {
				value = (int)element.GetDouble();
				return true;
			}
			return element.ValueKind == JsonValueKind.String && int.TryParse(element.GetString(), out value);
		}

		public int PriceOf(string item)
		{
			int price;
			return prices.TryGetValue(item, out price) ? price : 0;
		}

		public void Start()
		{
			if (listener != null) {
				return;
			}
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
			listener.Start();
			HttpListener own = listener;
			thread = new Thread(() => Serve(own)) { IsBackground = true, Name = "GameServer" };
			thread.Start();
		}

		public void Stop()
		{
			if (listener == null) {
				return;
			}
			listener.Close();
			listener = null;
			thread.Join(2000);
			thread = null;
		}

		private void Serve(HttpListener own)
		{
			while (own.IsListening) {
				HttpListenerContext context;
				try {
					context = own.GetContext();
				}
				catch (Exception) {
					return;
				}
				int status = 200;
				string text;
				try {
					lock (sync) {
						text = Handle(ParseQuery(context.Request.RawUrl));
					}
					if (text == null) {
						status = 400;
						text = "result=error";
					}
				}
				catch (Exception e) {
					status = 500;
					text = "result=error&error=" + Clean(e.GetType().Name);
				}
				try {
					byte[] body = Encoding.UTF8.GetBytes(text);
					context.Response.StatusCode = status;
					context.Response.ContentType = "text/plain; charset=utf-8";
					context.Response.ContentLength64 = body.Length;
					context.Response.OutputStream.Write(body, 0, body.Length);
					context.Response.OutputStream.Close();
				}
				catch (Exception) {
				}
			}
		}

		private static Dictionary<string, string> ParseQuery(string rawUrl)
		{
			Dictionary<string, string> query = new Dictionary<string, string>();
			int mark = rawUrl == null ? -1 : rawUrl.IndexOf('?');
			if (mark < 0) {
				return query;
			}
			foreach (string pair in rawUrl.Substring(mark + 1).Split('&', StringSplitOptions.RemoveEmptyEntries)) {
				int eq = pair.IndexOf('=');
				query[WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
			return query;
		}

		private static string Get(Dictionary<string, string> query, string key)
		{
			string value;
			return query.TryGetValue(key, out value) && value != null ? value : string.Empty;
		}

		private static int GetInt(Dictionary<string, string> query, string key)
		{
			int value;
			return int.TryParse(Get(query, key), out value) ? value : 0;
		}

		// NetworkApi splits answers on '&' and '=', so a value may hold neither; an empty one is
		// sent as "0", the game's own spelling of an empty value.
		private static string Clean(string value)
		{
			string cleaned = (value ?? string.Empty).Replace("&", string.Empty).Replace("=", string.Empty);
			return cleaned.Length == 0 ? "0" : cleaned;
		}

		// Builds "key=value&..."; a repeated key is dropped, since the game's ToDictionary would throw on it.
		private class Answer
		{
			private readonly StringBuilder text = new StringBuilder();
			private readonly HashSet<string> keys = new HashSet<string>();

			public Answer Add(string key, object value)
			{
				if (keys.Add(Clean(key))) {
					text.Append(text.Length > 0 ? "&" : string.Empty).Append(Clean(key)).Append('=').Append(Clean(Convert.ToString(value, CultureInfo.InvariantCulture)));
				}
				return this;
			}

			public override string ToString()
			{
				return text.ToString();
			}
		}

		public string Decrypt(string base64)
		{
			if (string.IsNullOrEmpty(base64)) {
				return string.Empty;
			}
			byte[] data = Convert.FromBase64String(base64.Replace(' ', '+'));
			using (Aes aes = Aes.Create()) {
				aes.Mode = CipherMode.CBC;
				aes.Padding = PaddingMode.PKCS7;
				using (ICryptoTransform decryptor = aes.CreateDecryptor(cipherKey, cipherIv)) {
					return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
				}
			}
		}
	}
}
