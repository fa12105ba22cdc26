// CUtilities and CMath: address, error-report and number helpers shared by both libraries.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;

namespace TorbeTor
{
    public sealed class CUtilities
    {
        /// <summary>
        /// The host of URL in lower case without a leading "www.", with "http://" assumed when no
        /// scheme is given; "" when URL is no address.
        /// </summary>
        public static string DomainName(string URL)
        {
            string Address = URL.Trim();
            if (Address.IndexOf("://", StringComparison.Ordinal) < 0)
            {
                Address = "http://" + Address;
            }
            Uri Parsed;
            if (!Uri.TryCreate(Address, UriKind.Absolute, out Parsed))
            {
                return "";
            }
            string Host = Parsed.Host.ToLower();
            if (Host.StartsWith("www."))
            {
                Host = Host.Substring(4);
            }
            return Host;
        }

        /// <summary>Writes the exception to Trace and shows it in a message box.</summary>
        public static void ExceptionLogMessageBox(string Title, Exception E)
        {
            Trace.WriteLine(Title + ": " + E.ToString());
            MessageBox.Show(E.Message, Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    public sealed class CMath
    {
        public static bool NtoD64(string Text, out double Value)
        {
            return double.TryParse(Text, NumberStyles.Float, CultureInfo.InvariantCulture, out Value);
        }

        public static bool Decimal(string Text, out decimal Value)
        {
            return decimal.TryParse(Text, NumberStyles.Number, CultureInfo.InvariantCulture, out Value);
        }
    }
}
