/*
 * Wraps a value of the language enumeration and derives a culture code and a display name from it.
 * Setting ELang, directly or through the one-argument constructor, runs Fill, which looks the
 * value up in a fixed table. The parameterless constructor sets nothing, so CodeName and
 * FriendlyName stay null until ELang is assigned. Equality and hashing depend on the enum value
 * alone, so two instances built from the same value match as dictionary keys.
 */
namespace LanguageManager
{
    public class Language
    {
        private LanguageManagerCOMLib.ENhLanguage _ELang;
        public LanguageManagerCOMLib.ENhLanguage ELang
        {
            get { return _ELang; }
            set
            {
                _ELang = value;
                // Fill runs on every assignment, even when the value is unchanged, so the derived
                // names are recomputed each time.
                Fill();
            }
        }

        /// <summary>
        /// Both names have private setters, so only Fill changes them.
        /// </summary>
        public string FriendlyName { get; private set; }
        public string CodeName { get; private set; }

        public Language()
        {
        }

        public Language(LanguageManagerCOMLib.ENhLanguage elang)
        {
            // Goes through the property setter rather than the field, so that Fill runs.
            this.ELang = elang;
        }

        /// <summary>
        /// Each case sets CodeName to the culture tag that Manager puts into a resource file path,
        /// and FriendlyName to the text shown for the language; for example, E_NH_LANGUAGE_JP gives
        /// ja-JP and 日本語. A value with no case leaves both names as they were, which is null on a
        /// fresh instance.
        /// </summary>
        private void Fill()
        {
            switch(_ELang)
            {
                case LanguageManagerCOMLib.ENhLanguage.E_NH_LANGUAGE_FR:
                    CodeName = "fr-fr";
                    FriendlyName = "Français";
                    break;

                case LanguageManagerCOMLib.ENhLanguage.E_NH_LANGUAGE_DE:
                    CodeName = "de-DE";
                    FriendlyName = "Deutsch";
                    break;

                case LanguageManagerCOMLib.ENhLanguage.E_NH_LANGUAGE_CH:
                    CodeName = "zh-CN";
                    FriendlyName = "简体中文";
                    break;

                case LanguageManagerCOMLib.ENhLanguage.E_NH_LANGUAGE_TW:
                    CodeName = "zh-TW";
                    FriendlyName = "繁體中文";
                    break;

                case LanguageManagerCOMLib.ENhLanguage.E_NH_LANGUAGE_IT:
                    CodeName = "it-IT";
                    FriendlyName = "Italiano";
                    break;

                case LanguageManagerCOMLib.ENhLanguage.E_NH_LANGUAGE_JP:
                    CodeName = "ja-JP";
                    FriendlyName = "日本語";
                    break;

                case LanguageManagerCOMLib.ENhLanguage.E_NH_LANGUAGE_KR:
                    CodeName = "ko-KR";
                    FriendlyName = "한국어";
                    break;

                case LanguageManagerCOMLib.ENhLanguage.E_NH_LANGUAGE_RU:
                    CodeName = "ru-RU";
                    FriendlyName = "Русский";
                    break;

                case LanguageManagerCOMLib.ENhLanguage.E_NH_LANGUAGE_PL:
                    CodeName = "pl-PL";
                    FriendlyName = "Polski";
                    break;

                case LanguageManagerCOMLib.ENhLanguage.E_NH_LANGUAGE_PT:
                    CodeName = "pt-PT";
                    FriendlyName = "Português";
                    break;

                case LanguageManagerCOMLib.ENhLanguage.E_NH_LANGUAGE_SPA:
                    CodeName = "es-ES";
                    FriendlyName = "Español";
                    break;

                case LanguageManagerCOMLib.ENhLanguage.E_NH_LANGUAGE_EN:
                    CodeName = "en-US";
                    FriendlyName = "English";
                    break;

                case LanguageManagerCOMLib.ENhLanguage.E_NH_LANGUAGE_DK:
                    CodeName = "da-DK";
                    FriendlyName = "Danish";
                    break;

                case LanguageManagerCOMLib.ENhLanguage.E_NH_LANGUAGE_NL:
                    CodeName = "nl-NL";
                    FriendlyName = "Dutch";
                    break;

                case LanguageManagerCOMLib.ENhLanguage.E_NH_LANGUAGE_HU:
                    CodeName = "hu-HU";
                    FriendlyName = "Hungarian";
                    break;

                case LanguageManagerCOMLib.ENhLanguage.E_NH_LANGUAGE_RO:
                    CodeName = "ro-RO";
                    FriendlyName = "Romanian";
                    break;

                case LanguageManagerCOMLib.ENhLanguage.E_NH_LANGUAGE_SI:
                    CodeName = "sl-SI";
                    FriendlyName = "Slovenian";
                    break;

                case LanguageManagerCOMLib.ENhLanguage.E_NH_LANGUAGE_SW:
                    CodeName = "sv-SE";
                    FriendlyName = "Swedish";
                    break;

                case LanguageManagerCOMLib.ENhLanguage.E_NH_LANGUAGE_TU:
                    CodeName = "tr-TR";
                    FriendlyName = "Turkish";
                    break;

                case LanguageManagerCOMLib.ENhLanguage.E_NH_LANGUAGE_UA:
                    CodeName = "uk-UA";
                    FriendlyName = "Ukrainian";
                    break;

                case LanguageManagerCOMLib.ENhLanguage.E_NH_LANGUAGE_ARABIC:
                    CodeName = "ar-AE";
                    FriendlyName = "العربية";
                    break;

            }
        }

        public override string ToString()
        {
            // Returns FriendlyName, which is null when no case of Fill has matched.
            return FriendlyName;
        }

        public override bool Equals(object obj)
        {
            // Null or a non-Language argument is not equal. Equality depends on ELang alone.
            Language lang = obj as Language;
            return lang != null && ELang.Equals(lang.ELang);
        }

        public override int GetHashCode()
        {
            // The enum's integer value is used as the hash, which is consistent with Equals
            // comparing only ELang.
            return (int)ELang;
        }

    }
}
