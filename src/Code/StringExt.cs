/*
 * String extensions for ordinal text search: finding any of several substrings and comparing a
 * substring in place at a given offset, optionally ignoring case.
 */
using System;

namespace PackageExplorer.Code {
    internal static class StringExt {

        /// <summary>
        /// Returns the position of the first string, in argument order, that occurs anywhere, not
        /// the earliest position; for "abc" with ("c", "a") it returns 2.
        /// </summary>
        public static int IndexOfAny(this string str, params string[] stringsToFind) {
            for (int i = 0; i < stringsToFind.Length; i++) {
                int index = str.IndexOf(stringsToFind[i], StringComparison.Ordinal);
                if (index != -1) return index;
            }
            return -1;
        }

        public static bool Compare(this string str, string searchText, int startIndex, bool ignoreCaseSensitive) {
            return Compare(str, searchText, startIndex, -1, ignoreCaseSensitive);
        }

        /// <summary>
        /// A length of -1 compares up to the end of str. A smaller length checks only that many
        /// characters, so a prefix of searchText can count as a match. Case folding uses
        /// char.ToUpper on both characters.
        /// </summary>
        public static bool Compare(this string str, string searchText, int startIndex, int length, bool ignoreCaseSensitive) {
            int end = length == -1 ? str.Length : startIndex + length;
            // Fails whenever searchText would run past the end of str, even when length would stop
            // the comparison sooner.
            if (startIndex + searchText.Length > str.Length) return false;
            for (int textIndex = 0; textIndex < searchText.Length && textIndex + startIndex < end; textIndex++) {
                char chr0 = searchText[textIndex];
                char chr1 = str[textIndex + startIndex];
                if (!(ignoreCaseSensitive && char.ToUpper(chr0) == char.ToUpper(chr1)) && chr0 != chr1) return false;
            }

            return true;
        }
    }
}
