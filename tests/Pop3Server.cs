// Test helper: Debian's dovecot as a POP3 server on 127.0.0.1 at a free port, with its own
// configuration in a temporary folder, one passwd-file user ("tester"/"secret") and a maildir.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Tests
{
    sealed class Pop3Server : IDisposable
    {
        public readonly int Port;
        private readonly string m_Folder;
        private readonly string m_Mail;
        private readonly Process m_Dovecot;

        public Pop3Server()
        {
            Port = WebServer.FreePort();
            m_Folder = Path.Combine(Path.GetTempPath(), "pop3-" + Guid.NewGuid().ToString("N"));
            m_Mail = Path.Combine(m_Folder, "mail", "tester");
            foreach (string Sub in new[] { "cur", "new", "tmp" }) { Directory.CreateDirectory(Path.Combine(m_Mail, Sub)); }
            File.WriteAllText(Path.Combine(m_Folder, "passwd"), "tester:{PLAIN}secret\n");
            File.WriteAllText(Path.Combine(m_Folder, "dovecot.conf"), string.Join("\n",
                "base_dir = " + m_Folder + "/run", "state_dir = " + m_Folder + "/state", "log_path = " + m_Folder + "/dovecot.log",
                "protocols = pop3", "listen = 127.0.0.1", "ssl = no", "disable_plaintext_auth = no", "auth_mechanisms = plain login",
                "mail_location = maildir:" + m_Folder + "/mail/%u",
                "passdb {", "  driver = passwd-file", "  args = " + m_Folder + "/passwd", "}",
                "userdb {", "  driver = static", "  args = uid=nobody gid=nogroup home=" + m_Folder + "/mail/%u", "}",
                "service pop3-login {", "  inet_listener pop3 {", "    address = 127.0.0.1", "    port = " + Port, "  }", "}", ""));
            Run("chmod", "-R a+rX " + m_Folder);
            m_Dovecot = Process.Start(new ProcessStartInfo("dovecot", "-F -c " + m_Folder + "/dovecot.conf") { UseShellExecute = false });
            for (int Try = 0; Try < 100; Try++)
            {
                try { using (new TcpClient("127.0.0.1", Port)) { return; } }
                catch (SocketException) { Thread.Sleep(100); }
            }
            throw new Exception("dovecot did not start: " + File.ReadAllText(Path.Combine(m_Folder, "dovecot.log")));
        }

        private static void Run(string Program, string Arguments)
        {
            Process.Start(new ProcessStartInfo(Program, Arguments) { UseShellExecute = false }).WaitForExit();
        }

        /// <summary>Empties the mailbox and puts in one message per body, with Subject "Message i".</summary>
        public void Fill(params string[] Bodies)
        {
            foreach (string Sub in new[] { "cur", "new" })
            {
                foreach (string Old in Directory.GetFiles(Path.Combine(m_Mail, Sub))) { File.Delete(Old); }
            }
            for (int Index = 0; Index < Bodies.Length; Index++)
            {
                File.WriteAllText(Path.Combine(m_Mail, "new", (1000 + Index) + ".m" + Index + ".test"),
                    "From: site@example.com\r\nTo: tester@example.com\r\nSubject: Message " + Index + "\r\n\r\n" + Bodies[Index] + "\r\n");
            }
            Run("chown", "-R nobody:nogroup " + m_Folder + "/mail");
        }

        /// <summary>The numbers of the messages still in the mailbox, in order.</summary>
        public int[] Left()
        {
            return Directory.GetFiles(Path.Combine(m_Mail, "new")).Concat(Directory.GetFiles(Path.Combine(m_Mail, "cur")))
                .Select(f => int.Parse(Path.GetFileName(f).Split('.')[1].Substring(1))).OrderBy(n => n).ToArray();
        }

        public void Dispose()
        {
            Run("kill", "-TERM " + m_Dovecot.Id);
            m_Dovecot.WaitForExit(10000);
        }
    }
}
