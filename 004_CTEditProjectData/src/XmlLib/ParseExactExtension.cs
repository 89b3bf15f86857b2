using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace WELROTRO.XmlLib
{
    public static class ParseExactExtension
    {
        /// <summary>
        /// The inverse of String.Format: returns the parts of data that stand at the places
        /// {0}, {1}, ... of format, in index order, or an empty array when data does not have the
        /// form of format. "{0} %" and "12 %" give { "12" }.
        /// </summary>
        public static string[] ParseExact(this string data, string format)
        {
            var pattern = new StringBuilder("^");
            var indexes = new List<int>();
            int i = 0;
            while (i < format.Length)
            {
                char c = format[i];
                if ((c == '{' || c == '}') && i + 1 < format.Length && format[i + 1] == c)
                {
                    // "{{" and "}}" stand for one brace.
                    pattern.Append(Regex.Escape(c.ToString()));
                    i += 2;
                }
                else if (c == '{' && format.IndexOf('}', i) > i)
                {
                    // A place holder "{n}", "{n,width}" or "{n:format}": only the index counts.
                    int end = format.IndexOf('}', i);
                    string holder = format.Substring(i + 1, end - i - 1);
                    int index;
                    if (!int.TryParse(holder.Split(',', ':')[0].Trim(), out index))
                        return new string[0];
                    if (indexes.Contains(index))
                    {
                        pattern.Append(@"\k<v" + index + ">");
                    }
                    else
                    {
                        indexes.Add(index);
                        pattern.Append("(?<v" + index + ">.*?)");
                    }
                    i = end + 1;
                }
                else
                {
                    pattern.Append(Regex.Escape(c.ToString()));
                    i++;
                }
            }
            pattern.Append("$");

            Match match = Regex.Match(data, pattern.ToString(), RegexOptions.Singleline);
            if (!match.Success)
                return new string[0];
            indexes.Sort();
            var values = new string[indexes.Count];
            for (int n = 0; n < indexes.Count; n++)
                values[n] = match.Groups["v" + indexes[n]].Value;
            return values;
        }
    }
}
