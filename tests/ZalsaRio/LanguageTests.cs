/*
 * Tests the language lookup and the change event on the shared LanguageManager singleton. The
 * singleton's state carries over between tests, so the event test unsubscribes and restores German
 * when it finishes.
 */
using LanguageLib;
using Xunit;

namespace Tests.ZalsaRio
{
	public class LanguageTests
	{
		[Fact]
		public void ReaderGivesTheNeutralTextForGerman()
		{
			// German is set explicitly because an earlier test may have left the singleton on
			// another language.
			LanguageManager.Instance.CurrentLanguage = LanguageManager.Language.de;
			Assert.Equal("Forward", global::ZalsaRio.Languages.NavigationControl.forward);
			Assert.Equal("Could not be read.", new LanguageReader(LanguageManager.Language.de, typeof(global::PelviNex.Languages.RegistryWorker)).GetString("could_not_be_read"));
		}

		[Fact]
		public void SettingTheLanguageRaisesTheEventWithIt()
		{
			LanguageManager manager = LanguageManager.Instance;
			LanguageManager.Language? raised = null;
			LanguageChanged handler = language => raised = language;
			manager.OnLanguageChanged += handler;
			try
			{
				manager.CurrentLanguage = LanguageManager.Language.en;
				Assert.Equal(LanguageManager.Language.en, raised);
				Assert.Equal(LanguageManager.Language.en, manager.CurrentLanguage);
			}
			finally
			{
				manager.OnLanguageChanged -= handler;
				manager.CurrentLanguage = LanguageManager.Language.de;
			}
		}
	}
}
