/*
 * Localization service reporting the active language, formatting numbers and translating keys into
 * text. The Translate overloads add, in order, string replacements, numeric values and a macro
 * set, each overload taking everything the previous one does.
 */
using System.Collections.Generic;

namespace Bellanor.Core.Localization
{
    public interface ILocalizer
    {
        string currentLanguage
        {
            get;
        }

        /// <summary>
        /// Language code in the two-letter ISO 639-1 form, alongside currentLanguage.
        /// </summary>
        string currentLanguageISO639_1
        {
            get;
        }

        string FormatInteger(int number, string format);
        string FormatFloat(float number, string format);
        string FormatDouble(double number, string format);
        string FormatDecimal(decimal number, string format);

        string Translate(string localizationKey);
        string Translate(string localizationKey, Dictionary<string, string> replacements);
        string Translate(string localizationKey, Dictionary<string, string> replacements, Dictionary<string, double> numbers);
        string Translate(string localizationKey, Dictionary<string, string> replacements, Dictionary<string, double> numbers, HashSet<string> macros);

        string TranslateRaw(string localizationKey);

        bool HasKey(string localizationKey);

        IEnumerable<string> GetAllLocalizationKeys();
    }
}
