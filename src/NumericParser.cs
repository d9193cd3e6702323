using System;
using System.Collections.Generic;

namespace Oblador.MViewer
{
    /// <summary>
    /// Парсер строки в массив чисел
    /// </summary>
    public static class NumericParser
    {
        /// <summary>
        /// Only digits, '-', ',' and space pass, so a sign or decimal point is rejected before any
        /// parsing; an empty string passes and yields an empty array.
        /// </summary>
        private static bool CheckChars(string str)
        {
            foreach (char ch in str.ToCharArray())
            {
                if (!char.IsDigit(ch) && ch != '-' && ch != ',' && ch != ' ')
                {
                    return false;
                }
            }
            return true;
        }

        /// <param name="str">Строка с числами в виде 2,4,10-12,76,3-5</param>
        /// <exception cref="ArgumentException">Если в строке есть недопустимые символы или неверно указан диапазон</exception>
        /// <exception cref="FormatException"> Если не удалось разобрать строку в целый интервал</exception>
        /// <returns>Массив распознанных чисел</returns>
        public static int[] Parse(string str)
        {
            List<int> result = new List<int>();

            if (!CheckChars(str))
            {
                throw new ArgumentException(LangVisualizer.messageInadmissibleSymbols);
            }

            char[] openRanges = new char[] { ',' };

            // Empty entries are dropped, so "2,,4" and a trailing comma parse as "2,4".
            foreach (string subString in str.Split(openRanges, StringSplitOptions.RemoveEmptyEntries))
            {
                try
                {
                    if (subString.Contains("-"))
                    {
                        // Empty pieces are removed, so "-5" gives one element and range[1] throws
                        // IndexOutOfRangeException, reported below as a FormatException; extra
                        // pieces after the second, as in "1-2-3", are ignored.
                        string[] range = subString.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);

                        int start = int.Parse(range[0].Trim());
                        int stop = int.Parse(range[1].Trim());

                        // A reversed range such as "12-10" is an invalid range; "10-12" adds 10, 11, 12.
                        if (start > stop)
                            throw new ArgumentException(LangVisualizer.messageInadmissibleExpression + " '" + subString + "'");
                        for (int i = start; i <= stop; i++)
                        {
                            result.Add(i);
                        }
                    }
                    else
                    {
                        // A single value goes through byte.Parse, so it must be 0..255, while
                        // range ends may be any int; "300" raises OverflowException, reported
                        // below as a FormatException.
                        result.Add(byte.Parse(subString.Trim()));
                    }
                }
                catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException || ex is OverflowException)
                {
                    throw new FormatException(LangVisualizer.messageInadmissibleExpression + " '" + subString + "'");
                }
            }

            return result.ToArray();
        }
    }
}
