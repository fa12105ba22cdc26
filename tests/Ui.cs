// Test helper: runs Windows Forms work on its own STA thread and shows forms under Xvfb.
using System;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    static class Ui
    {
        public static void Run(Action Work)
        {
            Exception Failure = null;
            var T = new Thread(() => { try { Work(); } catch (Exception e) { Failure = e; } });
            T.SetApartmentState(ApartmentState.STA);
            T.Start();
            Assert.True(T.Join(TimeSpan.FromMinutes(2)), "UI work timed out");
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

        /// <summary>Lets queued window messages run until Done holds or the time runs out.</summary>
        public static void Pump(Func<bool> Done = null, int Milliseconds = 300)
        {
            var End = DateTime.Now.AddMilliseconds(Done == null ? Milliseconds : 20000);
            do { Application.DoEvents(); Thread.Sleep(10); }
            while (DateTime.Now < End && (Done == null || !Done()));
        }
    }
}
