/*
 * Loads one embedded manifest resource into ResourceBytes the first time the type is used. The
 * resource name is stored in Base64 and decoded to UTF-8 text before the lookup.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace Core
{
    internal partial class EmbeddedData
    {
        internal static readonly byte[] ResourceBytes;

        static EmbeddedData()
        {
            if (ResourceBytes == null)
            {
                string ResourceName = "U2xpUURpcmVjdG9yeVV0aWxpdGllc1NsaVFEaXJlY3RvcnlVdGlsaXRpZXM=";
                byte[] Decoded = Convert.FromBase64String(ResourceName);
                ResourceName = Encoding.UTF8.GetString(Decoded, 0, Decoded.Length);
                // A missing resource yields a null stream, which is passed to StreamCache.ReadAll
                // as it is.
                Stream ResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(ResourceName);
                ResourceBytes = StreamCache.ReadAll(ResourceStream);
            }
        }

        public EmbeddedData()
        {
        }
    }
}
