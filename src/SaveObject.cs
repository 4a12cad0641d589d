/*
 * Holds settings as a string-keyed dictionary of ObscuredString values and serializes them as
 * "key=value" pairs joined by ';'. Missing or empty ints return -1 or the supplied default, and a
 * bool is true only for "1". Setters store ints as decimal text and bools as "1" or "0",
 * overwriting any existing key.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System.Linq;

public class SaveObject
{
	
	private Dictionary<string, ObscuredString> _properties;
	
	public SaveObject()
	{
		_properties = new Dictionary<string, ObscuredString>();
	}
	
	public SaveObject(string propertiesString)
	{
		_properties = new Dictionary<string, ObscuredString>();
		ReadString(propertiesString);
	}
	
	public void ReadString(string propertiesString)
	{
		// Split up the string
		foreach( string keyValuePair in propertiesString.Split(';') )
		{
			string[] split = keyValuePair.Split('=');
			
			if (split.Length == 2){
				// Add throws on a repeated key in the input, unlike the setters. A pair such as
				// "a=b=c" is skipped.
				_properties.Add(split[0], split[1]);
			}
		}
	}
	
	public override string ToString()
	{
		ObscuredString propertiesString = (ObscuredString)string.Join(";", _properties.Select(x => x.Key + "=" + (string)x.Value).ToArray());
		
		return propertiesString;
	}
	
	public string GetString(string key)
	{
		ObscuredString str = (ObscuredString)string.Empty;
		_properties.TryGetValue(key, out str);
		
		return (string)str;
	}
	
	public int GetInt(string key)
	{
		return GetInt(key, -1);
	}
	
	public int GetInt(string key, int defaultVal)
	{
		ObscuredString str = (ObscuredString)string.Empty;
		bool success = _properties.TryGetValue(key, out str);
		
		if (success && str != (ObscuredString)string.Empty)
			return System.Convert.ToInt32((string)str);
		
		return defaultVal;
	}
	
	public bool GetBool(string key)
	{
		ObscuredString str = (ObscuredString)string.Empty;
		_properties.TryGetValue(key, out str);
		
		// "1" gives true, while "0", "true" or a missing key give false.
		return (str == (ObscuredString)"1");
	}
	
	public void SetString(string key, string value)
	{
		_properties[key] = value;
	}
	
	public void SetInt(string key, int value)
	{
		_properties[key] = string.Empty + value;
	}
	
	public void SetBool(string key, bool value)
	{
		_properties[key] = (value == true ? "1" : "0");
	}
}
