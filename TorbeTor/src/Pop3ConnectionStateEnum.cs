/*
 * Enumerates five POP3 connection states; None, the zero value, is what any unset field of this
 * type holds.
 */
using System.Net.Sockets;
using System.Security.Authentication;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
namespace TorbeTor
{
    public enum Pop3ConnectionStateEnum
    {
        None,
        Disconnected,
        Authorization,
        Connected,
        Closed
    }
}
