// Stand-in for the Unity engine's WWW (UnityEngine): a real HTTP GET, sent where WWW_HOSTS points a host name (and nowhere off this machine), written for this project.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
	public sealed class WWW {
		static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
		readonly Task _request;
		readonly int _startFrame;
		string _text = "";
		string _error;

		public WWW(string url) {
			_startFrame = Engine.Frame;
			string target = Rewrite(url);
			_request = Task.Run(() => Fetch(target));
		}

		// A response is there by the frame after the request at the latest.
		public bool isDone {
			get {
				if (_request.IsCompleted) {
					return true;
				}
				if (Engine.Frame > _startFrame) {
					_request.Wait();
					return true;
				}
				return false;
			}
		}

		public string text {
			get {
				_request.Wait();
				return _text;
			}
		}

		public string error {
			get {
				_request.Wait();
				return _error;
			}
		}

		void Fetch(string url) {
			if (url == null) {
				_error = "Could not resolve host";
				return;
			}
			try {
				using (HttpResponseMessage response = _client.GetAsync(url).GetAwaiter().GetResult()) {
					_text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
					if (!response.IsSuccessStatusCode) {
						_error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			} catch (Exception e) {
				_error = e.InnerException?.Message ?? e.Message;
			}
		}

		// WWW_HOSTS="host=127.0.0.1:PORT,...": requests for a listed host name go to that address.
		// Any other host but this machine is not reached (null).
		static string Rewrite(string url) {
			string setting = Environment.GetEnvironmentVariable("WWW_HOSTS") ?? "";
			if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri)) {
				return null;
			}
			var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (string entry in setting.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)) {
				int eq = entry.IndexOf('=');
				if (eq > 0) {
					map[entry.Substring(0, eq).Trim()] = entry.Substring(eq + 1).Trim();
				}
			}
			if (!map.TryGetValue(uri.Host, out string address)) {
				return uri.IsLoopback ? url : null;
			}
			return "http://" + address + uri.PathAndQuery;
		}
	}
}
