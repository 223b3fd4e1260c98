using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace LorlaVel.Tests.Support
{
    /// <summary>
    /// The cashier at the plug-in's dialogs: each window that opens is noted (its type and the
    /// text of its labels) and answered by the next scripted answer, or closed. The check runs on
    /// a Windows Forms timer, so it runs inside the dialogs' own message loops.
    /// </summary>
    public sealed class Dialogs : IDisposable
    {
        private readonly Queue<Action<Form>> _answers = new Queue<Action<Form>>();
        private readonly HashSet<Form> _seen = new HashSet<Form>();
        private readonly Timer _timer = new Timer { Interval = 50 };

        public Dialogs()
        {
            _timer.Tick += (sender, e) => Answer();
            _timer.Start();
        }

        /// <summary>Each dialog seen: "type: label texts".</summary>
        public List<string> Seen { get; } = new List<string>();

        public Dialogs Then(Action<Form> answer)
        {
            _answers.Enqueue(answer);
            return this;
        }

        private void Answer()
        {
            // Only the newest window takes input: one still loading under a dialog waits for it.
            var form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
            if (form == null || !_seen.Add(form))
                return;
            Seen.Add(form.GetType().Name + ": " + string.Join(" | ", Controls(form).OfType<Label>().Where(l => l.Visible && l.Text.Length > 0).Select(l => l.Text)));
            var answer = _answers.Count > 0 ? _answers.Dequeue() : (f => f.Close());
            try { answer(form); }
            catch (Exception e) { Seen.Add("answer failed: " + e.Message); form.Close(); }
        }

        public static IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (var grandChild in Controls(child))
                    yield return grandChild;
            }
        }

        public static T Find<T>(Form form, string name) where T : Control
        {
            return Controls(form).OfType<T>().Single(c => c.Name == name);
        }

        /// <summary>Types into the named box.</summary>
        public static void Type(Form form, string name, string text)
        {
            Find<TextBox>(form, name).Text = text;
        }

        public static void Click(Form form, string name)
        {
            Find<Button>(form, name).PerformClick();
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }
}
