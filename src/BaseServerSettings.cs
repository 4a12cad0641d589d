/*
 * Keeps one persistent set of key/value settings. Awake makes the first instance the singleton,
 * picks the test server in debug builds, and loads the saved settings or the subclass defaults.
 * Start fetches serversettings.php. The reply's first line is an MD5 signature over the remaining
 * lines joined with the secret key. Only a reply with a matching signature is merged, saved and
 * announced through LoadedEvent. The static getters fall back to default values when no singleton
 * exists.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using UnityEngine;

public delegate void ServerSettingsLoadedEventHandler(object sender);

public abstract class BaseServerSettings : MonoBehaviour {
	
	public static BaseServerSettings Singleton{get;private set;}
	
	public event ServerSettingsLoadedEventHandler LoadedEvent;
	
	private SaveObject _settings;
	private ObscuredString _server;
	
	protected abstract ObscuredString Server{get;}
	protected abstract ObscuredString TestServer{get;}
	protected abstract ObscuredString SecretKey{get;}
	
	void Awake(){
		// This is a singleton.. if one already exists, destroy this, other wise make this the singleton
		if (Singleton != null){
			// A later copy destroys its whole game object, not just this component.
			Destroy(gameObject);
			return;
		}
		
		Singleton = this;
		DontDestroyOnLoad(this);
		
		// Check if we are deving or not, set the server appropriately
		_server = Debug.isDebugBuild ? TestServer : Server;
		
		// Load up the save object
		string savedObject = Util.LoadString("serverSettings");
		// An empty saved string selects DefaultSettings instead of parsing.
		_settings = savedObject!=string.Empty ? new SaveObject(savedObject) : DefaultSettings();
	}
	
	void Start(){
		StartCoroutine(GetServerSettings());
	}
	
	private IEnumerator GetServerSettings() {
		string url = (string)_server+"/serversettings.php";
		
		// The platform sent to the server is always android.
		url += "?p=android";

		WWW www = new WWW(url);
		yield return www;
		
		// If the request fails, the loaded settings stay as they are.
		if (www.error == null){
			ReadSettings(www.text);
		}
	}
	
	private void ReadSettings(string settingsText) {
		StringReader reader = new StringReader(settingsText);
		List<string> lines = new List<string>();
		
		string signature = String.Empty;
		string line;
		if ((line = reader.ReadLine()) != null)
			signature = line;
		while((line = reader.ReadLine()) != null)
			lines.Add (line);
		
		reader.Close();
		
		// The lines are joined without separators, so "a=1" and "b=2" are hashed as "a=1b=2"
		// followed by the key.
		string result = Util.Md5Sum(string.Join(String.Empty, lines.ToArray())+(string)SecretKey);
		if (result != signature)
			return;

		
		foreach (string keyValPair in lines){
			string[] split = keyValPair.Split('=');
			
			// Lines without exactly one '=' are skipped, and existing keys are overwritten.
			if (split.Length == 2){
				_settings.SetString(split[0], split[1]);
			}
		}
		
		// Save immediatly
		Util.SaveString("serverSettings", _settings.ToString());
		
		if (LoadedEvent != null)
			LoadedEvent(this);
	}
	
	public static string GetString(string key)
	{
		if (Singleton == null)
			return string.Empty;
		
		return Singleton._settings.GetString(key);
	}

	public static int GetInt(string key)
	{
		// Returns -1, the same value SaveObject.GetInt gives for a missing key.
		if (Singleton == null)
			return -1;
		
		return Singleton._settings.GetInt(key);
	}

	public static bool GetBool(string key)
	{
		if (Singleton == null)
			return false;
		
		return Singleton._settings.GetBool(key);
	}

	public string ToString()
	{
		if (_settings != null)
			return _settings.ToString();

		return string.Empty;
	}
	
	protected abstract SaveObject DefaultSettings();
}
