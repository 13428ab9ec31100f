/*
 * Loads the TextAsset once in the constructor into case-insensitive section and key maps;
 * GetSetting is then a plain lookup that gives null for a missing section or key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//Reads an ini file from Resources: [section] lines, then key=value lines
public class IniParser2
{
	private Dictionary<string, Dictionary<string, string>> sections = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
	private List<string> sectionNames = new List<string>();

	public IniParser2(string resourceName)
	{
		TextAsset asset = Resources.Load<TextAsset>(resourceName);
		Dictionary<string, string> section = null;
		// Lines before the first header, or without '=', are skipped; Trim also drops the carriage
		// return left by Windows line ends.
		foreach (string rawLine in asset.text.Split('\n'))
		{
			string line = rawLine.Trim();
			if (line.StartsWith("[") && line.EndsWith("]"))
			{
				string name = line.Substring(1, line.Length - 2);
				section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				sections[name] = section;
				sectionNames.Add(name);
			}
			else if (section != null && line.Contains("="))
			{
				// Splits at the first '=', so "a=b=c" gives key a and value "b=c"; a repeated key
				// keeps the last value.
				int eq = line.IndexOf('=');
				section[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
			}
		}
	}

	public string GetSetting(string section, string key)
	{
		Dictionary<string, string> keys;
		string value;
		if (sections.TryGetValue(section, out keys) && keys.TryGetValue(key, out value))
		{
			return value;
		}
		return null;
	}

	public string[] EnumSections()
	{
		return sectionNames.ToArray();
	}
}
