/*
 * Pairs one localized string with the list of languages it applies to.
 */
using System.Collections.Generic;

namespace Bellanor.Core.Localization
{
    public struct KoLocalizedValue
    {
        public List<string> languages;
        public string       localization;
    }
}
