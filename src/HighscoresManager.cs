// Highscore protocol with the game's server (the host ServerSettings names; the test host in debug
// builds). Every request is a GET of <server>/highscores.php?action=...; query values are URL-escaped.
// The answer is plain text, one item per line. Its first line is "OK", "INVALIDNAME" (the name is
// refused), "UNKNOWNID" (the id and key are not registered) or "ERROR <message>".
//   action=ping                                          -> OK
//   action=register&name=N                               -> OK, then "<id>|<key>"
//   action=submit&id=I&key=K&type=T&score=S&name=N&stars=R
//                                                        -> OK, then "<rank>" (the rank of that id
//                                                           for type T); INVALIDNAME; UNKNOWNID
//   action=list&type=T&count=C[&around=I]                -> OK, then up to C rows "rank|score|name|stars",
//                                                           best first: the top rows, or with
//                                                           around=I the rows centred on I's rank
//   action=log&id=I&level=L&type=T&status=G&stars=R&accuracy=A&buildings=B&points=P&time=S
//                                                        -> OK (a level's result; -1 = not known)
// T is the HighScoreType name (Campaign, Challenge), G the GameEndStatus name (Win, Lost, Quit),
// L the level's key (e.g. Easy_3). A profile keeps one score per type; a new submit replaces it
// only when it is higher. Ranks start at 1.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Online highscores: registration of the profile with the server, score submits, the rows around
/// the player's rank and the top rows, and the level result log. Requests run as coroutines on the
/// GameManager, and each answer comes back through a callback.
/// </summary>
public class HighscoresManager {
	private const string Server = "http://games.server.example";
	private const string TestServer = "http://test.server.example";
	private const int PivotRows = 10;
	private const int TopRows = 20;
	private const string ConnectionError = "Could not reach the highscore server. Please try again later.";

	private MonoBehaviour _runner;
	private string _url;

	public HighscoresManager(MonoBehaviour runner) {
		_runner = runner;
		_url = (Debug.isDebugBuild ? TestServer : Server) + "/highscores.php";

		HighScoresPivot = new List<HighScore>();
		Highscores = new List<HighScore>();
		LastError = string.Empty;

		RecheckInternetAvailable();
	}

	/// <summary>
	/// Whether the last request reached the server; false until the first answer.
	/// </summary>
	public bool IsInternetAvailable { get; private set; }

	/// <summary>
	/// The rows around the player's rank after the last submit, the player's row Marked.
	/// </summary>
	public List<HighScore> HighScoresPivot { get; private set; }

	/// <summary>
	/// The top rows from the last LoadTop.
	/// </summary>
	public List<HighScore> Highscores { get; private set; }

	public bool ErrorLastLoad { get; private set; }

	public string LastError { get; private set; }

	public void RecheckInternetAvailable() {
		_runner.StartCoroutine(Request("action=ping"));
	}

	/// <summary>
	/// Registers the current profile first if it has no server id and key. A refused name goes to
	/// onInvalidName (or, without one, counts as an error); every other outcome ends in onDone, with
	/// ErrorLastLoad and LastError telling whether HighScoresPivot was loaded.
	/// </summary>
	public void SubmitHighscoreCallback(HighScoreType type, int score, string name, int stars, Action onDone, Action onInvalidName) {
		_runner.StartCoroutine(DoSubmit(type, score, name, stars, onDone, onInvalidName));
	}

	/// <summary>
	/// Loads the top rows of a highscore list into Highscores, then calls onDone.
	/// </summary>
	public void LoadTop(HighScoreType type, Action onDone) {
		_runner.StartCoroutine(DoLoadTop(type, onDone));
	}

	public void SubmitLog(Level level, GameEndStatus status, int stars, int accuracy, int buildings, int points) {
		float time = GameManager.instance.FirstStageStartTime >= 0 ? Time.time - GameManager.instance.FirstStageStartTime : -1;

		string query = "action=log"
			+ "&id=" + Escape((string)Profiles.Current.ServerID)
			+ "&level=" + Escape(level.key)
			+ "&type=" + level.HighScoreType
			+ "&status=" + status
			+ "&stars=" + stars
			+ "&accuracy=" + accuracy
			+ "&buildings=" + buildings
			+ "&points=" + points
			+ "&time=" + (int)time;

		_runner.StartCoroutine(Request(query));
	}

	IEnumerator DoSubmit(HighScoreType type, int score, string name, int stars, Action onDone, Action onInvalidName) {
		Profile profile = Profiles.Current;
		Answer answer = null;

		// A server that has lost the registration answers UNKNOWNID; the profile then registers
		// again, once.
		for (int attempt = 0; attempt < 2; attempt++) {
			if ((string)profile.ServerID == string.Empty || (string)profile.ServerKey == string.Empty) {
				WWW register = Send("action=register&name=" + Escape(name));
				yield return register;
				answer = Receive(register);

				if (answer.Status == AnswerStatus.InvalidName) {
					FinishInvalidName(onDone, onInvalidName);
					yield break;
				}
				string[] idKey = answer.Status == AnswerStatus.Ok && answer.Lines.Count > 0 ? answer.Lines[0].Split('|') : null;
				if (idKey == null || idKey.Length != 2) {
					FinishError(answer, onDone);
					yield break;
				}

				profile.RegisterServerInfo(name, idKey[0], idKey[1]);
				profile.Save();
			}

			string query = "action=submit"
				+ "&id=" + Escape((string)profile.ServerID)
				+ "&key=" + Escape((string)profile.ServerKey)
				+ "&type=" + type
				+ "&score=" + score
				+ "&name=" + Escape(name)
				+ "&stars=" + stars;
			WWW submit = Send(query);
			yield return submit;
			answer = Receive(submit);

			if (answer.Status != AnswerStatus.UnknownId) {
				break;
			}
			profile.ResetServerInfo();
			profile.Save();
		}

		if (answer.Status == AnswerStatus.InvalidName) {
			FinishInvalidName(onDone, onInvalidName);
			yield break;
		}
		int rank;
		if (answer.Status != AnswerStatus.Ok || answer.Lines.Count == 0 || !int.TryParse(answer.Lines[0], out rank)) {
			FinishError(answer, onDone);
			yield break;
		}

		string listQuery = "action=list&type=" + type + "&count=" + PivotRows + "&around=" + Escape((string)profile.ServerID);
		WWW list = Send(listQuery);
		yield return list;
		answer = Receive(list);

		List<HighScore> rows = ReadRows(answer);
		if (rows == null) {
			FinishError(answer, onDone);
			yield break;
		}
		foreach (HighScore row in rows) {
			row.Marked = row.Rank == rank;
		}

		HighScoresPivot = rows;
		ErrorLastLoad = false;
		LastError = string.Empty;
		if (onDone != null) {
			onDone();
		}
	}

	IEnumerator DoLoadTop(HighScoreType type, Action onDone) {
		WWW list = Send("action=list&type=" + type + "&count=" + TopRows);
		yield return list;
		Answer answer = Receive(list);

		List<HighScore> rows = ReadRows(answer);
		if (rows == null) {
			FinishError(answer, onDone);
			yield break;
		}

		Highscores = rows;
		ErrorLastLoad = false;
		LastError = string.Empty;
		if (onDone != null) {
			onDone();
		}
	}

	void FinishInvalidName(Action onDone, Action onInvalidName) {
		if (onInvalidName != null) {
			onInvalidName();
			return;
		}
		ErrorLastLoad = true;
		LastError = "The name was not accepted.";
		if (onDone != null) {
			onDone();
		}
	}

	void FinishError(Answer answer, Action onDone) {
		ErrorLastLoad = true;
		LastError = answer.Status == AnswerStatus.Error && answer.Message != string.Empty ? answer.Message : ConnectionError;
		if (onDone != null) {
			onDone();
		}
	}

	/// <summary>
	/// Null unless the answer is OK and every row reads as rank|score|name|stars.
	/// </summary>
	List<HighScore> ReadRows(Answer answer) {
		if (answer.Status != AnswerStatus.Ok) {
			return null;
		}

		List<HighScore> rows = new List<HighScore>();
		foreach (string line in answer.Lines) {
			string[] parts = line.Split('|');
			int rank, score, stars;
			if (parts.Length != 4 || !int.TryParse(parts[0], out rank) || !int.TryParse(parts[1], out score) || !int.TryParse(parts[3], out stars)) {
				return null;
			}
			rows.Add(new HighScore(rank, score, parts[2], stars));
		}
		return rows;
	}

	/// <summary>
	/// For answers nobody waits for; they still update IsInternetAvailable.
	/// </summary>
	IEnumerator Request(string query) {
		WWW www = Send(query);
		yield return www;
		Receive(www);
	}

	WWW Send(string query) {
		return new WWW(_url + "?" + query);
	}

	Answer Receive(WWW www) {
		Answer answer = new Answer();
		if (www.error != null) {
			IsInternetAvailable = false;
			answer.Status = AnswerStatus.NoConnection;
		} else {
			IsInternetAvailable = true;
			answer.Read(www.text);
		}
		return answer;
	}

	static string Escape(string value) {
		return Uri.EscapeDataString(value ?? string.Empty);
	}

	enum AnswerStatus { NoConnection, Ok, InvalidName, UnknownId, Error }

	class Answer {
		public AnswerStatus Status;
		public string Message = string.Empty;
		public List<string> Lines = new List<string>();

		public void Read(string text) {
			string[] lines = (text ?? string.Empty).Replace("\r", string.Empty).Split('\n');
			string first = lines[0].Trim();

			if (first == "OK") {
				Status = AnswerStatus.Ok;
			} else if (first == "INVALIDNAME") {
				Status = AnswerStatus.InvalidName;
			} else if (first == "UNKNOWNID") {
				Status = AnswerStatus.UnknownId;
			} else {
				Status = AnswerStatus.Error;
				if (first.StartsWith("ERROR ")) {
					Message = first.Substring(6).Trim();
				}
			}

			for (int i = 1; i < lines.Length; i++) {
				if (lines[i].Trim() != string.Empty) {
					Lines.Add(lines[i]);
				}
			}
		}
	}
}
