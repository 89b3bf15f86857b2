/*
 * Static string helpers for numbers and paths. ConvertNumberValue swaps the current culture's
 * currency decimal separator for ".". RelativePathTo builds a relative path by matching leading
 * path segments case-insensitively.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;

namespace CTEdit.Core
{
    public class Utils
    {
        /// <summary>
        /// replace the culture's decimal separator by '.' 0,234 -> 0.234
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ConvertNumberValue(string value)
        {
            // Null and empty input are returned unchanged.
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            string convertedValue = value;

            CultureInfo culture = CultureInfo.CurrentCulture;
            // Reads the currency decimal separator, not NumberDecimalSeparator.
            string culturalDecimalSeparator = culture.NumberFormat.CurrencyDecimalSeparator;
            string separator = ".";
            if (!separator.Equals(culturalDecimalSeparator)  
                    && value.Contains(culturalDecimalSeparator))
            {
                // Every occurrence is replaced, so with "," as the separator "1,2,3" becomes
                // "1.2.3".
                convertedValue = value.Replace(culturalDecimalSeparator, separator);
            }

            return convertedValue;
        }

        // Create a relative path from one path to another.
        public static string RelativePathTo(string fromDirectory, string toPath)
        {
            if (fromDirectory == null)
                throw new ArgumentNullException("fromDirectory");

            if (toPath == null)
                throw new ArgumentNullException("toPath");

            // The root comparison applies only when both paths are rooted; mixed or relative
            // inputs go straight to segment matching.
            bool isRooted = (Path.IsPathRooted(fromDirectory) && Path.IsPathRooted(toPath));

            if (isRooted)
            {
                bool isDifferentRoot = (String.Compare(Path.GetPathRoot(fromDirectory),
                    Path.GetPathRoot(toPath), true) != 0);

                // Different roots such as C:\a and D:\b have no relative form, so toPath is
                // returned as given.
                if (isDifferentRoot)
                    return toPath;
            }

            StringCollection relativePath = new StringCollection();
            // Only DirectorySeparatorChar splits segments; AltDirectorySeparatorChar stays part of
            // a segment.
            string[] fromDirectories = fromDirectory.Split(Path.DirectorySeparatorChar);

            string[] toDirectories =
                toPath.Split(Path.DirectorySeparatorChar);

            int length = Math.Min(fromDirectories.Length,
                toDirectories.Length);

            int lastCommonRoot = -1;

            // find common root
            for (int x = 0; x < length; x++)
            {
                if (String.Compare(fromDirectories[x],
                    toDirectories[x], true) != 0)
                    break;

                lastCommonRoot = x;
            }
            // No shared first segment gives toPath back. Otherwise each remaining non-empty
            // from-segment adds "..", so a trailing separator does not add an extra level.
            if (lastCommonRoot == -1)
                return toPath;

            // add relative folders in from path
            for (int x = lastCommonRoot + 1; x < fromDirectories.Length; x++)
                if (fromDirectories[x].Length > 0)
                    relativePath.Add("..");

            // add to folders to path
            for (int x = lastCommonRoot + 1;
                x < toDirectories.Length; x++)
                relativePath.Add(toDirectories[x]);

            // create relative path
            string[] relativeParts = new string[relativePath.Count];
            relativePath.CopyTo(relativeParts, 0);

            // Example: from "C:\a\b" to "C:\a\c\d.txt" the common root ends at "a", "b" adds "..",
            // and the result is "..\c\d.txt".
            string newPath = string.Join(Path.DirectorySeparatorChar.ToString(),
                relativeParts);

            return newPath;
        }
    }
}
