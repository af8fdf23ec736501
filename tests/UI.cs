using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// Drives windows from timers of the test thread's message loop, which the forms' own
    /// ShowDialog calls keep running.
    /// </summary>
    static class UI
    {
        /// <summary>
        /// Runs the action once on the first visible form that matches.
        /// </summary>
        public static void When(Func<Form, bool> match, Action<Form> action)
        {
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form.Visible && match(form))
                    {
                        timer.Dispose();
                        action(form);
                        return;
                    }
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Closes every open window after the given time, so a job that never ends fails its test
        /// instead of hanging the run. Dispose it when the test is done.
        /// </summary>
        public static IDisposable Deadline(int seconds)
        {
            Timer timer = new Timer();
            timer.Interval = seconds * 1000;
            timer.Tick += (s, e) =>
            {
                timer.Dispose();
                foreach (Form form in new List<Form>(System.Linq.Enumerable.Cast<Form>(Application.OpenForms)))
                    form.Close();
            };
            timer.Start();
            return timer;
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        public static void Click(Control parent, string name)
        {
            Find<Button>(parent, name).PerformClick();
        }
    }
}
