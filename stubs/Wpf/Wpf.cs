// Stand-in for WPF (PresentationFramework and PresentationCore), which does not run under Mono.
// For runs under Mono only: the plug-in is built against the real reference assemblies, and these
// two tiny assemblies, with the same names and public key, are placed beside the programs that
// load it. They hold just what the plug-in reaches at run time: MessageBox.Show, which writes
// "caption: text" to standard output, and UIElement, the type of the host's panel content.
using System;

namespace System.Windows
{
#if PRESENTATION_FRAMEWORK
    public enum MessageBoxResult
    {
        None = 0,
        OK = 1
    }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, "");
        }

        public static MessageBoxResult Show(string messageBoxText, string caption)
        {
            Console.WriteLine(caption + ": " + messageBoxText);
            return MessageBoxResult.OK;
        }
    }

    namespace Controls
    {
        public class UserControl : UIElement
        {
        }
    }
#else
    public class UIElement
    {
    }
#endif
}
