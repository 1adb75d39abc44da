/*
 * Holds one shared LanguageManager, created on the first read of Instance, that stores the current
 * language and raises OnLanguageChanged whenever CurrentLanguage is assigned.
 */
using System;
using System.Resources;

namespace LanguageLib
{
    public class LanguageManager
    {
        #region Attribute

        // Main instance
        private static LanguageManager instance;

        // Current language
        Language language = Language.en;

        // Specifies delegate for the changed language
        public event LanguageChanged OnLanguageChanged;
        #endregion

        #region Methods

        /// <summary>
        /// Intern constructor (Singleton)
        /// </summary>
        LanguageManager()
        {
            // This overrides the field initializer, so a new instance starts in de rather than en.
            language = Language.de;
        }

        #endregion

        #region Eigenschaften

        // Get Main-Instance
        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new LanguageManager();

                return instance;
            }
        }

        // Get & Set current language
        public Language CurrentLanguage
        {
            get
            {
                return language;
            }

            set
            {
                language = value;

                // The event fires on every assignment, even one that repeats the current value,
                // and is skipped when no handler is attached.
                if (OnLanguageChanged != null)
                    OnLanguageChanged(language);
            }
        }
        #endregion

        public enum Language
        {
            de,
            en
        }
    }
}
