/*
 * Gives BaseServerSettings its server endpoints and key as obscured strings, and builds the
 * default settings record.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class ServerSettings : BaseServerSettings {
	public const string ADMOB = "ADMOB";
	public const string CHARTBOOST = "CHARTBOOST";
	public const string RATEBOX = "RATEBOX";
	
	protected override ObscuredString Server { get { return ((ObscuredString)"http://games.server.example"); } }
	protected override ObscuredString TestServer { get { return ((ObscuredString)"http://test.server.example"); } }
	protected override ObscuredString SecretKey { get { return ((ObscuredString)"YOUR_SECRET_KEY"); } }

	/// <summary>
	/// Builds a new SaveObject on each call with two integer entries and one boolean entry, keyed
	/// by the public constants so other code can use the same names.
	/// </summary>
	protected override SaveObject DefaultSettings()
	{
		SaveObject settings = new SaveObject();
		settings.SetInt(ADMOB, 1); //disabled by default
		settings.SetInt(CHARTBOOST, 1); //disabled by default
		settings.SetBool(RATEBOX, true);
		
		return settings;
	}
}
