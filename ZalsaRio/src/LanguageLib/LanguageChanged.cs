namespace LanguageLib
{
	/// <summary>
	/// Raised by LanguageManager with the new language.
	/// </summary>
	public delegate void LanguageChanged(LanguageManager.Language language);
}
