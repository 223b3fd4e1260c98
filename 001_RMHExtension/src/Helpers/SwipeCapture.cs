using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using LorlaVel.VSFramework.Helpers;

namespace RMHExtension.Helpers
{
    /// <summary>
    /// Turns a stripe reader that acts as a keyboard wedge into a real magnetic stripe read.
    ///
    /// A reader emits the whole stripe as a burst of keystrokes followed by Enter and
    /// supplies no way to tell those keystrokes apart from typed input.  A textbox that
    /// never notices just ends up holding the raw Track 2 string: ';' + PAN + '=' + expiry
    /// + service code + discretionary data + '?' + check character.
    ///
    /// SwipeCapture catches the burst.  The instant a start sentinel arrives on an empty
    /// field, everything is swallowed into an internal buffer until the terminating Enter,
    /// Track 1 (%B...) or Track 2 (;...) is decoded into its PAN, and that PAN is what goes
    /// into the textbox.  The default accept button is suspended for the duration of the
    /// read, so an Enter at the end of the swipe cannot also fire it.
    /// </summary>
    public sealed class SwipeCapture
    {
        private const char Track1StartSentinel = '%';
        private const char Track2StartSentinel = ';';

        private static readonly Color CapturingBackColor = Color.FromArgb(255, 255, 166);

        private readonly TextBox _textBox;
        private readonly IButtonControl _submitButton;
        private readonly Color _idleBackColor;

        private IButtonControl _suspendedAcceptButton;
        private StringBuilder _capture;
        private bool _capturing;

        private SwipeCapture(TextBox textBox, IButtonControl submitButton)
        {
            _textBox = textBox;
            _submitButton = submitButton;
            // Every restore goes back to the colour taken here, overwriting any later change the
            // form makes.
            _idleBackColor = textBox.BackColor;
            // Defaults to on only when a submit button is given.
            AutoSubmit = submitButton != null;

            // These handlers keep the instance alive as long as the textbox, so callers need not
            // hold the return value.
            textBox.KeyPress += OnKeyPress;
            textBox.Enter += OnEnter;
            textBox.Leave += OnLeave;
        }

        /// <summary>True when the field's card number came from a stripe read.</summary>
        public bool Swiped { get; private set; }

        /// <summary>Press the accept button as soon as a swipe completes.</summary>
        public bool AutoSubmit { get; set; }

        public event EventHandler SwipeCompleted;

        public static SwipeCapture Attach(TextBox textBox, IButtonControl submitButton = null)
        {
            if (textBox == null)
            {
                throw new ArgumentNullException("textBox");
            }

            return new SwipeCapture(textBox, submitButton);
        }

        /// <summary>Clears any pending capture and the Swiped flag.</summary>
        public void Reset()
        {
            _capturing = false;
            _capture = null;
            Swiped = false;
            _textBox.BackColor = _idleBackColor;
            RestoreAcceptButton();
        }

        private void OnKeyPress(object sender, KeyPressEventArgs e)
        {
            if (_capturing)
            {
                // The track terminator arrives as Enter and ends the capture.
                if (e.KeyChar == (char)Keys.Enter)
                {
                    CompleteCapture(e);
                }
                else
                {
                    // Enter is never stored, but the start sentinel is, so FinancialCard receives
                    // the track from its first character.
                    _capture.Append(e.KeyChar);
                }

                e.Handled = true;
                return;
            }

            // With text present and not wholly selected, BeginCapture leaves the sentinel
            // unhandled and it is typed like any other key.
            if (e.KeyChar == Track1StartSentinel || e.KeyChar == Track2StartSentinel)
            {
                BeginCapture(e);
                return;
            }

            // Typed input clears any earlier swipe state.
            Swiped = false;
            _capture = null;
        }

        private void BeginCapture(KeyPressEventArgs e)
        {
            // A stripe is read into an empty field.  A sentinel arriving while there is
            // text present that is not wholly selected is user input that happens to hit
            // the character, and has to be typed like any other.
            if (_textBox.Text.Length != 0 && _textBox.SelectionLength != _textBox.Text.Length)
            {
                return;
            }

            _textBox.Text = string.Empty;
            _textBox.BackColor = CapturingBackColor;
            SuspendAcceptButton();

            _capturing = true;
            Swiped = false;
            _capture = new StringBuilder();
            _capture.Append(e.KeyChar);
            e.Handled = true;
        }

        private void CompleteCapture(KeyPressEventArgs e)
        {
            string raw = _capture == null ? string.Empty : _capture.ToString();
            _capturing = false;
            _capture = null;
            Swiped = true;

            FinancialCard track = new FinancialCard(raw);
            // A track with no card number still counts as swiped but leaves the field empty.
            string pan = (track.CardNumber ?? string.Empty).Trim();

            _textBox.Text = pan;
            // Leaves the caret after the number rather than at the start.
            _textBox.SelectionStart = _textBox.Text.Length;
            _textBox.BackColor = _idleBackColor;

            // Track data itself is never written to the log; only that a read happened and
            // how much data came across, which is what matters when diagnosing a reader.
            ReportLogHelper.LogLocal(string.Format(
                "SwipeCapture: read {0} characters of track data, entry mode {1}, card number length {2}.",
                raw.Length, track.EntryMode, pan.Length));

            // Restored before SwipeCompleted and PerformClick, so handlers and the clicked button
            // see the form's accept button back in place.
            RestoreAcceptButton();

            EventHandler handler = SwipeCompleted;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }

            // Runs after SwipeCompleted, so handlers can inspect or change the field before
            // submission.
            if (AutoSubmit && _submitButton != null)
            {
                _submitButton.PerformClick();
            }
        }

        /// <summary>
        /// Entering the field drops any partial read and selects all text, so a swipe that follows
        /// replaces the old number instead of being typed.
        /// </summary>
        private void OnEnter(object sender, EventArgs e)
        {
            _capturing = false;
            _capture = null;
            _textBox.SelectAll();
        }

        private void OnLeave(object sender, EventArgs e)
        {
            if (!_capturing)
            {
                return;
            }

            // Focus left mid-capture (alt-tab during a swipe).  Put things back the way
            // they were rather than leaving the accept button suspended.
            _capturing = false;
            _capture = null;
            _textBox.BackColor = _idleBackColor;
            RestoreAcceptButton();
        }

        private void SuspendAcceptButton()
        {
            Form form = _textBox.FindForm();
            if (form == null)
            {
                return;
            }

            // When the form had no accept button this stores null, and RestoreAcceptButton then
            // leaves the form unchanged.
            _suspendedAcceptButton = form.AcceptButton;
            form.AcceptButton = null;
        }

        private void RestoreAcceptButton()
        {
            Form form = _textBox.FindForm();
            // No form means nothing was suspended, so there is nothing to put back.
            if (form == null || _suspendedAcceptButton == null)
            {
                return;
            }

            form.AcceptButton = _suspendedAcceptButton;
            _suspendedAcceptButton = null;
        }
    }
}
