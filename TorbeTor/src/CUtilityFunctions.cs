using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
namespace TorbeTor
{
    /// <summary>
    /// Process-wide lock built on a semaphore with one slot. It is not reentrant: a second Lock on
    /// the same thread blocks forever. A Release without a matching Lock throws
    /// SemaphoreFullException, because the maximum count is 1.
    /// </summary>
    public sealed class AppGlobalLock
    {
        public AppGlobalLock()
        {
        }

        private static System.Threading.Semaphore m_oSem = new System.Threading.Semaphore(1, 1);

        public static void Lock()
        {
            m_oSem.WaitOne();
        }

        public static void Release()
        {
            m_oSem.Release();
        }
    }

    public sealed class CSortRoutines
    {
        public CSortRoutines()
        {
        }

        /// <summary>
        /// Sorts in place. Equal items keep their order because an item is shifted only when the
        /// comparison is greater than zero. Time grows with the square of the count.
        /// </summary>
        public static void InsertionSort<T>(IList<T> list, Comparison<T> comparison)
        {
            if (list == null)
                throw new ArgumentNullException("list");
            if (comparison == null)
                throw new ArgumentNullException("comparison");

            int count = list.Count;
            for (int j = 1; j < count; j++)
            {
                T key = list[j];

                int i = j - 1;
                for (; i >= 0 && comparison(list[i], key) > 0; i--)
                {
                    list[i + 1] = list[i];
                }
                list[i + 1] = key;
            }
        }
    }

    public sealed class CSplitIntoLines
    {
        public CSplitIntoLines()
        {
        }

        /// <summary>
        /// Carriage returns are removed and line feeds become spaces. For example, "a\r\nb" becomes
        /// "a b".
        /// </summary>
        public static string OnOneLine(string Str)
        {
            Str = Str.Replace("\r", @"");
            Str = Str.Replace("\n", " ");
            return Str;
        }

        /// <summary>
        /// Blank lines are not counted when indexing. An index past the end, or text with no lines,
        /// gives an empty string. A negative index throws.
        /// </summary>
        public static string LineAtIndex(string Str, int Index)
        {
            string[] strLines = SplitIntoLines(Str);
            if ((strLines == null) || (Index >= strLines.Length))
            {
                return @"";
            }
            return strLines[Index];
        }

        /// <summary>
        /// Splits on line feeds only. Trimming removes any trailing carriage return, and blank
        /// lines are dropped. Returns null rather than an empty array when nothing is left or when
        /// Str is null.
        /// </summary>
        public static string[] SplitIntoLines(string Str)
        {
            try
            {
                string[] strLines = Str.Split('\n');
                List<string> olstLines = new List<string>();
                if (strLines != null)
                {
                    foreach (string strLine in strLines)
                    {
                        string strTrimmed = strLine.Trim();
                        if (!strTrimmed.Equals(@""))
                        {
                            olstLines.Add(strTrimmed);
                        }
                    }
                }
                if (olstLines.Count == 0)
                {
                    return null;
                }
                return olstLines.ToArray();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    public sealed class CNumericGlobalization
    {
        /// <summary>
        /// Built on first use and then reused for all British parsing and formatting.
        /// </summary>
        private static System.Globalization.NumberFormatInfo m_NumberFormatBritish = null;

        public CNumericGlobalization()
        {
        }

        public static string DateToInvariantString(DateTime Value)
        {
            return Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        public static bool DateFromInvariantString(string Str, out DateTime Value)
        {
            Value = DateTime.Today;
            return DateTime.TryParse(Str, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out Value);
        }

        public static string DecimalToInvariantString(decimal Value)
        {
            return Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        public static bool DecimalFromInvariantString(string Str, out decimal Value)
        {
            Value = 0.0M;
            return decimal.TryParse(Str, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out Value);
        }

        public static System.Globalization.NumberFormatInfo BritishFormat()
        {
            if(m_NumberFormatBritish == null)
            {
                EnsureFormatsAreDefined();
            }
            return m_NumberFormatBritish;
        }

        public static System.Globalization.DateTimeFormatInfo BritishDateTimeFormat()
        {
            System.Globalization.CultureInfo oCULTURE = new System.Globalization.CultureInfo("en-GB", false) ;
            return oCULTURE.DateTimeFormat;
        }

        private static void EnsureFormatsAreDefined()
        {
            if (m_NumberFormatBritish == null)
            {
                System.Globalization.CultureInfo oCULTURE = new System.Globalization.CultureInfo("en-GB", false);
                m_NumberFormatBritish = oCULTURE.NumberFormat;
            }
        }

        public static string DoubleToBritishString(double Val)
        {
            EnsureFormatsAreDefined();
            return Convert.ToString(Val, m_NumberFormatBritish);
        }

        /// <summary>
        /// Throws FormatException on text that is not a number, unlike the Try methods.
        /// </summary>
        public static double BritishStringToDouble(string Val)
        {
            EnsureFormatsAreDefined();
            return Convert.ToDouble(Val, m_NumberFormatBritish);
        }

        /// <summary>
        /// Tries the current culture first. Text that culture accepts is never re-read as British,
        /// even when the two cultures would give different numbers.
        /// </summary>
        public static bool TryParse(string SValue, out double DValue)
        {
            if (!double.TryParse(SValue, out DValue))
            {
                EnsureFormatsAreDefined();
                return double.TryParse(SValue, System.Globalization.NumberStyles.Any, m_NumberFormatBritish, out DValue);
            }
            return true;
        }

        public static bool TryBritishParse(string SValue, out double DValue)
        {
            EnsureFormatsAreDefined();
            return double.TryParse(SValue, System.Globalization.NumberStyles.Any, m_NumberFormatBritish, out DValue);
        }

        public static bool TryBritishParse(string SValue, out decimal DValue)
        {
            EnsureFormatsAreDefined();
            return decimal.TryParse(SValue, System.Globalization.NumberStyles.Any, m_NumberFormatBritish, out DValue);
        }

        public static char DecimalSeparator()
        {
            return System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
        }

        /// <summary>
        /// Reads the text as British and writes it back in the current culture. For example,
        /// "1,234.5" becomes "1234,5" under a culture with a comma decimal separator. Text that
        /// does not parse is returned unchanged.
        /// </summary>
        public static string EnsureStringLocal(string Val)
        {
            string strTemp = Val;
            EnsureFormatsAreDefined();
            double dTemp;
            if (double.TryParse(Val, System.Globalization.NumberStyles.Any, m_NumberFormatBritish, out dTemp))
            {
                strTemp = dTemp.ToString();
            }
            return strTemp;
        }

        public static double ParseBritishDouble(string Value)
        {
            EnsureFormatsAreDefined();
            return double.Parse(Value, m_NumberFormatBritish);
        }

        /// <summary>
        /// The reverse of EnsureStringLocal: parses in the current culture and writes the number in
        /// British format.
        /// </summary>
        public static string EnsureStringBritish(string Val)
        {
            string strTemp = Val;
            double dTemp;
            if (double.TryParse(Val, out dTemp))
            {
                EnsureFormatsAreDefined();
                strTemp = Convert.ToString(dTemp, m_NumberFormatBritish);
            }
            return strTemp;
        }
    }
}
