/*
 * Checks Language with xunit: building one from an ENhLanguage value sets its CodeName, a value
 * with no case leaves both names null, and equality and hash code follow ELang alone, whether it
 * is set by the constructor or by an object initializer.
 */
using LanguageManager;
using LanguageManagerCOMLib;
using Xunit;

namespace NhSMConfig.Tests
{
    public class LanguageTests
    {
        [Theory]
        [InlineData(ENhLanguage.E_NH_LANGUAGE_DE, "de-DE")]
        [InlineData(ENhLanguage.E_NH_LANGUAGE_FR, "fr-fr")]
        public void CodeNamePicksTheLocalizationFile(ENhLanguage eLanguage, string codeName)
        {
            Assert.Equal(codeName, new Language(eLanguage).CodeName);
        }

        [Fact]
        public void ValueWithNoCaseLeavesTheNamesNull()
        {
            // Casting 999 gives a value outside every handled case.
            var language = new Language((ENhLanguage)999);

            Assert.Null(language.CodeName);
            Assert.Null(language.FriendlyName);
        }

        [Fact]
        public void EqualityAndHashGoByELang()
        {
            var german = new Language(ENhLanguage.E_NH_LANGUAGE_DE);
            var alsoGerman = new Language { ELang = ENhLanguage.E_NH_LANGUAGE_DE };

            Assert.Equal(german, alsoGerman);
            Assert.Equal(german.GetHashCode(), alsoGerman.GetHashCode());
            Assert.NotEqual(german, new Language(ENhLanguage.E_NH_LANGUAGE_FR));
            Assert.False(german.Equals(null));
            // A string holding the same code name still compares unequal, so a matching name alone
            // does not make two objects equal.
            Assert.False(german.Equals("de-DE"));
        }
    }
}
