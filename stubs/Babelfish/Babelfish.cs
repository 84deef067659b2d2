// Stand-in for the Babelfish device-language plugin (global Babelfish): this machine's languages, read from the
// LANGUAGE, LC_ALL and LANG environment variables and then the current UI culture.
using System;
using System.Collections.Generic;
using System.Globalization;

public static class Babelfish
{
	/// <summary>Language codes like "en_US", most preferred first, without duplicates.</summary>
	public static List<string> GetAllSerializations()
	{
		var codes = new List<string>();
		var sources = new List<string>((Environment.GetEnvironmentVariable("LANGUAGE") ?? string.Empty).Split(':'));
		sources.Add(Environment.GetEnvironmentVariable("LC_ALL"));
		sources.Add(Environment.GetEnvironmentVariable("LANG"));
		sources.Add(CultureInfo.CurrentUICulture.Name);

		foreach (var source in sources)
		{
			// "fr_FR.UTF-8@euro" gives "fr_FR"; "en-US" gives "en_US".
			var code = (source ?? string.Empty).Split('.', '@')[0].Replace('-', '_').Trim();
			if (code.Length > 0 && code != "C" && code != "POSIX" && !codes.Contains(code))
			{
				codes.Add(code);
			}
		}
		return codes;
	}
}
