/*
 * Cloneable markup tag with an identifier and properties that transforms input text in Process.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Bellanor.Core.Localization
{
    public interface ITextTag : ICloneable
    {
        string                    Identifier       { get; }
        /// <summary>
        /// Write-only, so the culture can't be read back through this interface.
        /// </summary>
        CultureInfo               Culture          { set; }
        bool                      IsSelfEnclosing  { get; }
        Dictionary<string, string> Properties      { get; set; }

        string Process(string input);
    }
}
