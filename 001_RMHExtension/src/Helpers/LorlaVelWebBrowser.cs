using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RMHExtension.Helpers
{
    /// <summary>
    /// The browser the lorlaVel snippet pages run in. A page says it is done by calling
    /// window.external.CloseSnippet() or window.close(); either raises SnippetClosed.
    /// </summary>
    public class LorlaVelWebBrowser : WebBrowser
    {
        private const int WM_PARENTNOTIFY = 0x0210;
        private const int WM_DESTROY = 0x0002;

        public LorlaVelWebBrowser()
        {
            ObjectForScripting = new ScriptingBridge(this);
            DocumentCompleted += OnDocumentCompleted;
        }

        public event EventHandler SnippetClosed;

        /// <summary>
        /// With this set, a page's window.close() ends the snippet at once instead of the browser
        /// first asking the cashier whether the page may close the window.
        /// </summary>
        public bool SuppressClosePrompt { get; set; } = true;

        private void OnDocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (SuppressClosePrompt && Document != null)
                Document.InvokeScript("eval", new object[] { "window.close = function () { window.external.CloseSnippet(); };" });
        }

        // The browser tells its parent window that it is being destroyed when a page closes it.
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_PARENTNOTIFY && ((int)(long)m.WParam & 0xFFFF) == WM_DESTROY)
            {
                SnippetClosed?.Invoke(this, EventArgs.Empty);
                return;
            }
            base.WndProc(ref m);
        }

        /// <summary>What a page reaches as window.external.</summary>
        [ComVisible(true)]
        public class ScriptingBridge
        {
            private readonly LorlaVelWebBrowser _browser;

            public ScriptingBridge(LorlaVelWebBrowser browser)
            {
                _browser = browser;
            }

            public void CloseSnippet()
            {
                _browser.SnippetClosed?.Invoke(_browser, EventArgs.Empty);
            }
        }
    }
}
