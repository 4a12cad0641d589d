// Stand-in for the game's server (settings and highscores), written for this project; HTTP on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

/// <summary>
/// Serves serversettings.php (signed settings) and highscores.php (the protocol at the top of the
/// game's HighscoresManager) on http://127.0.0.1:PORT/. Scores live in memory only.
/// </summary>
public class GameServer {
	private readonly int _port;
	private readonly string _secret;
	private readonly List<string> _settingLines = new List<string>();
	private readonly object _lock = new object();
	private readonly Dictionary<string, Player> _players = new Dictionary<string, Player>();
	private readonly Dictionary<string, List<Entry>> _scores = new Dictionary<string, List<Entry>>();
	private readonly List<Dictionary<string, string>> _logs = new List<Dictionary<string, string>>();
	private int _nextId;
	private long _sequence;
	private HttpListener _listener;
	private Thread _thread;

	public GameServer(int port, string secret, IDictionary<string, string> settings) {
		if (port <= 0 || port > 65535) {
			throw new ArgumentOutOfRangeException("port");
		}
		_port = port;
		_secret = secret ?? throw new ArgumentNullException("secret");
		foreach (KeyValuePair<string, string> pair in settings ?? new Dictionary<string, string>()) {
			string value = pair.Value ?? string.Empty;
			if (pair.Key == string.Empty || pair.Key.IndexOfAny(new[] { '=', '\n', '\r' }) >= 0 || value.IndexOfAny(new[] { '\n', '\r' }) >= 0) {
				throw new ArgumentException("bad setting: " + pair.Key, "settings");
			}
			_settingLines.Add(pair.Key + "=" + value);
		}
	}

	public int Port => _port;

	public static int FreePort() {
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	public void Start() {
		if (_listener != null) {
			return;
		}
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + _port + "/");
		listener.Start();
		_listener = listener;
		_thread = new Thread(() => Serve(listener));
		_thread.IsBackground = true;
		_thread.Start();
	}

	public void Stop() {
		if (_listener == null) {
			return;
		}
		_listener.Close();
		_thread.Join();
		_listener = null;
		_thread = null;
	}

	void Serve(HttpListener listener) {
		while (true) {
			HttpListenerContext context;
			try {
				context = listener.GetContext();
			} catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) {
				return;
			}
			try {
				Answer(context);
			} catch (Exception e) {
				Console.Error.WriteLine("Server: " + e.Message);
				context.Response.Abort();
			}
		}
	}

	void Answer(HttpListenerContext context) {
		string raw = context.Request.RawUrl ?? "/";
		int q = raw.IndexOf('?');
		string path = q < 0 ? raw : raw.Substring(0, q);
		Dictionary<string, string> query = ParseQuery(q < 0 ? string.Empty : raw.Substring(q + 1));

		int status = 200;
		string body;
		if (context.Request.HttpMethod != "GET") {
			status = 405;
			body = "ERROR only GET";
		} else if (path == "/serversettings.php") {
			body = Settings();
		} else if (path == "/highscores.php") {
			lock (_lock) {
				body = Highscores(query);
			}
		} else {
			status = 404;
			body = "ERROR not found";
		}

		byte[] bytes = new UTF8Encoding(false).GetBytes(body);
		context.Response.StatusCode = status;
		context.Response.ContentType = "text/plain; charset=utf-8";
		context.Response.ContentLength64 = bytes.Length;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	/// <summary>
	/// The signature line (MD5 of the KEY=VALUE lines joined with nothing, then the secret), then the lines.
	/// </summary>
	string Settings() {
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(string.Join(string.Empty, _settingLines) + _secret));
		return string.Join("\n", new[] { Convert.ToHexString(hash).ToLowerInvariant() }.Concat(_settingLines));
	}

	string Highscores(Dictionary<string, string> query) {
		switch (Get(query, "action")) {
		case "ping": return "OK";
		case "register": return Register(query);
		case "submit": return Submit(query);
		case "list": return List(query);
		case "log": return Log(query);
		case null: return "ERROR missing action";
		default: return "ERROR unknown action";
		}
	}

	string Register(Dictionary<string, string> query) {
		string name = Get(query, "name");
		if (name == null) {
			return "ERROR missing name";
		}
		if (!NameFree(name, null)) {
			return "INVALIDNAME";
		}
		Player player = new Player { Id = (++_nextId).ToString(), Key = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant(), Name = name };
		_players[player.Id] = player;
		return "OK\n" + player.Id + "|" + player.Key;
	}

	string Submit(Dictionary<string, string> query) {
		string id = Get(query, "id"), key = Get(query, "key"), type = Get(query, "type"), name = Get(query, "name");
		int score, stars;
		if (id == null || key == null || name == null || !IsWord(type) || !Number(query, "score", out score) || !Number(query, "stars", out stars) || score < 0 || stars < 0) {
			return "ERROR bad parameters";
		}
		Player player;
		if (!_players.TryGetValue(id, out player) || player.Key != key) {
			return "UNKNOWNID";
		}
		if (!NameFree(name, player)) {
			return "INVALIDNAME";
		}
		player.Name = name;

		List<Entry> entries = Entries(type);
		Entry entry = entries.Find(e => e.Player == player);
		if (entry == null) {
			entries.Add(new Entry { Player = player, Score = score, Stars = stars, Sequence = ++_sequence });
		} else if (score > entry.Score) {
			entry.Score = score;
			entry.Stars = stars;
			entry.Sequence = ++_sequence;
		}
		// Best first; of equal scores, the one reached first.
		entries.Sort((a, b) => a.Score != b.Score ? b.Score.CompareTo(a.Score) : a.Sequence.CompareTo(b.Sequence));
		return "OK\n" + (entries.FindIndex(e => e.Player == player) + 1);
	}

	string List(Dictionary<string, string> query) {
		string type = Get(query, "type"), around = Get(query, "around");
		int count;
		if (!IsWord(type) || !Number(query, "count", out count) || count <= 0) {
			return "ERROR bad parameters";
		}
		List<Entry> entries = Entries(type);
		int start = 0;
		int index = around == null ? -1 : entries.FindIndex(e => e.Player.Id == around);
		if (index >= 0) {
			start = Math.Max(0, Math.Min(index - count / 2, entries.Count - count));
		}
		StringBuilder answer = new StringBuilder("OK");
		for (int i = start; i < entries.Count && i < start + count; i++) {
			Entry e = entries[i];
			answer.Append('\n').Append(i + 1).Append('|').Append(e.Score).Append('|').Append(e.Player.Name).Append('|').Append(e.Stars);
		}
		return answer.ToString();
	}

	string Log(Dictionary<string, string> query) {
		int unused;
		if (Get(query, "id") == null || Get(query, "level") == null || !IsWord(Get(query, "type")) || !IsWord(Get(query, "status"))) {
			return "ERROR bad parameters";
		}
		foreach (string field in new[] { "stars", "accuracy", "buildings", "points", "time" }) {
			if (!Number(query, field, out unused)) {
				return "ERROR bad " + field;
			}
		}
		_logs.Add(new Dictionary<string, string>(query));
		return "OK";
	}

	/// <summary>
	/// A name is taken when another player has it (letter case aside); empty names and names that
	/// would break a row (a '|' or a control character) are refused too.
	/// </summary>
	bool NameFree(string name, Player self) {
		return name.Trim() != string.Empty && name.IndexOf('|') < 0 && !name.Any(char.IsControl)
			&& !_players.Values.Any(other => other != self && string.Equals(other.Name, name, StringComparison.OrdinalIgnoreCase));
	}

	List<Entry> Entries(string type) {
		List<Entry> entries;
		return _scores.TryGetValue(type, out entries) ? entries : (_scores[type] = new List<Entry>());
	}

	static Dictionary<string, string> ParseQuery(string text) {
		Dictionary<string, string> query = new Dictionary<string, string>();
		foreach (string part in text.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
			int eq = part.IndexOf('=');
			string key = eq < 0 ? part : part.Substring(0, eq);
			string value = eq < 0 ? string.Empty : part.Substring(eq + 1);
			query[Uri.UnescapeDataString(key.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
		}
		return query;
	}

	static string Get(Dictionary<string, string> query, string key) {
		string value;
		return query.TryGetValue(key, out value) ? value : null;
	}

	static bool Number(Dictionary<string, string> query, string key, out int value) {
		return int.TryParse(Get(query, key), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value);
	}

	static bool IsWord(string text) {
		return !string.IsNullOrEmpty(text) && text.All(c => char.IsLetterOrDigit(c) || c == '_');
	}

	class Player {
		public string Id, Key, Name;
	}

	class Entry {
		public Player Player;
		public int Score, Stars;
		public long Sequence;
	}
}
