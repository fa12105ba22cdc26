// Test helper: runs Windows Forms work on its own STA thread and shows forms under Xvfb.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    static class Ui
    {
        private static readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();

        /// <summary>
        /// One STA thread does all the UI work of the run: Mono's Windows Forms posts
        /// synchronization-context callbacks to the first UI thread, so it must stay alive.
        /// </summary>
        static Ui()
        {
            var T = new Thread(() => { foreach (Action Work in Queue.GetConsumingEnumerable()) { Work(); } });
            T.SetApartmentState(ApartmentState.STA);
            T.IsBackground = true;
            T.Start();
        }

        public static void Run(Action Work)
        {
            Exception Failure = null;
            var Done = new ManualResetEvent(false);
            Queue.Add(() => { try { Work(); } catch (Exception e) { Failure = e; } finally { Done.Set(); } });
            Assert.True(Done.WaitOne(TimeSpan.FromMinutes(2)), "UI work timed out");
            if (Failure != null) { throw new Exception(Failure.Message, Failure); }
        }

        /// <summary>Shows the control docked in a new form and lets its Load and layout run.</summary>
        public static Form Show(Control C, int Width = 400, int Height = 400)
        {
            var F = new Form { Width = Width, Height = Height, StartPosition = FormStartPosition.Manual };
            F.Controls.Add(C);
            F.Show();
            Pump();
            return F;
        }

        /// <summary>
        /// Runs Work (which may open modal message boxes) and closes every message box that opens
        /// meanwhile, giving back their texts; no box waits for a person.
        /// </summary>
        public static List<string> AnswerMessageBoxes(Action Work)
        {
            var Texts = new List<string>();
            var Timer = new System.Windows.Forms.Timer { Interval = 100 };
            Timer.Tick += (s, e) =>
            {
                foreach (Form Box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    Texts.Add((string)Box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Box));
                    Box.Close();
                }
            };
            Timer.Start();
            try { Work(); }
            finally { Timer.Dispose(); }
            return Texts;
        }

        /// <summary>A private field of a form or control, such as a designer's label.</summary>
        public static T Field<T>(object Owner, string Name)
        {
            return (T)Owner.GetType().GetField(Name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Owner);
        }

        /// <summary>Lets queued window messages run until Done holds or the time runs out.</summary>
        public static void Pump(Func<bool> Done = null, int Milliseconds = 300)
        {
            var End = DateTime.Now.AddMilliseconds(Done == null ? Milliseconds : 20000);
            do { Application.DoEvents(); Thread.Sleep(10); }
            while (DateTime.Now < End && (Done == null || !Done()));
        }
    }
}
