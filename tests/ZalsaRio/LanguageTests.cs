using LanguageLib;
using Xunit;

namespace Tests.ZalsaRio
{
	public class LanguageTests
	{
		[Fact]
		public void ReaderGivesTheNeutralTextForGerman()
		{
			LanguageManager.Instance.CurrentLanguage = LanguageManager.Language.de;
			Assert.Equal("Forward", global::ZalsaRio.Languages.NavigationControl.forward);
			Assert.Equal("Could not be read.", new LanguageReader(LanguageManager.Language.de, typeof(global::PelviNex.Languages.RegistryWorker)).GetString("could_not_be_read"));
		}
	}
}
