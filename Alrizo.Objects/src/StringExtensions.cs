/*
 * Converts strings to camel or Pascal case. Both public extensions reject null, then pass the text
 * to one shared scanner. The scanner drops spaces, hyphens and underscores and starts a new word
 * after each of them or after other punctuation. A function supplied by the caller recases each
 * word's first letter or digit and any uppercase letter.
 */
namespace Alrizo.Objects {
    using System;
    using System.Linq;
    using System.Text;

    /// <summary>Class StringExtensions.</summary>
    public static class StringExtensions {
        /// <summary>
        ///     To the camel case.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>System.String.</returns>
        /// <exception cref="ArgumentNullException">source</exception>
        public static string ToCamelCase(this string source) {
            if (ReferenceEquals(source, null)) {
                throw new ArgumentNullException(nameof(source));
            }

            // The handler lowercases a letter only while the flag is still set, which is at the
            // very start or just after punctuation, so "hello world" and "Hello_World" both become
            // "helloWorld".
            return SymbolsPipe(
                source,
                '\0',
                (s, disableFrontDelimeter) =>
                    disableFrontDelimeter
                        ? new[] {char.ToLowerInvariant(s)}
                        : new[] {char.ToUpperInvariant(s)});
        }

        /// <summary>
        ///     To the pascal case.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>System.String.</returns>
        /// <exception cref="ArgumentNullException">source</exception>
        public static string ToPascalCase(this string source) {
            if (ReferenceEquals(source, null)) {
                throw new ArgumentNullException(nameof(source));
            }

            // Every word start is uppercased, so "hello world" becomes "HelloWorld".
            return SymbolsPipe(
                source,
                '\0',
                (s, i) => new[] {char.ToUpperInvariant(s)});
        }

        /// <summary>The delimeters</summary>
        private static readonly char[] _delimeters = { ' ','-','_' };

        /// <summary>
        /// Symbolses the pipe.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="mainDelimeter">The main delimeter.</param>
        /// <param name="newWordSymbolHandler">The new word symbol handler.</param>
        /// <returns>System.String.</returns>
        private static string SymbolsPipe(
            string source,
            char mainDelimeter,
            Func<char, bool, char[]> newWordSymbolHandler) {
            // disableFrontDelimeter is set when no word has begun since the start or the last
            // punctuation mark; newWord is set when the next letter or digit starts a word.
            bool disableFrontDelimeter = true,
                 newWord = true;
            StringBuilder result = new StringBuilder();

            if (source != null) {
                for (var i = 0; i < source.Length; i++) {
                    char c = source[i];
                    if (_delimeters.Contains(c)) {
                        // A delimiter is kept only when it equals mainDelimeter; otherwise it is
                        // dropped and only opens a new word.
                        if (c == mainDelimeter) {
                            result.Append(c);
                            disableFrontDelimeter = true;
                        }
                        newWord = true;
                    } else if (!char.IsLetterOrDigit(c)) {
                        // Other punctuation is kept and resets both flags, so camel case leaves
                        // "a.b" as "a.b".
                        result.Append(c);
                        disableFrontDelimeter = true;
                        newWord = true;
                    } else if (newWord || char.IsUpper(c)) {
                        // Uppercase letters inside a word also pass through the handler, so camel
                        // case turns "XMLFile" into "xMLFile".
                        result.Append(newWordSymbolHandler(c, disableFrontDelimeter));
                        disableFrontDelimeter = false;
                        newWord = false;
                    } else {
                        result.Append(c);
                    }
                }
            }

            return result.ToString();
        }
    }
}
