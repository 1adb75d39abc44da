using System;
using System.Globalization;
using System.Resources;

namespace LanguageLib
{
	/// <summary>
	/// Reads the strings embedded for a type (base name: the type's full name) in the culture of
	/// a language, falling back to the neutral resources.
	/// </summary>
	public class LanguageReader
	{
		private ResourceManager resourceManager;
		private CultureInfo culture;

		public LanguageReader(LanguageManager.Language language, Type type)
		{
			resourceManager = new ResourceManager(type.FullName, type.Assembly);
			culture = new CultureInfo(language.ToString());
		}

		public string GetString(string name)
		{
			return resourceManager.GetString(name, culture);
		}
	}
}
