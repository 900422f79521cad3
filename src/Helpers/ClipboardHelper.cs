/*
 * Wraps WPF clipboard reads so that any exception is logged and swallowed. Callers then get false
 * or null instead of an error.
 */
using RenveDex.Managers;

namespace RenveDex.Helpers
{
    public class ClipboardHelper
    {
        public static bool ContainsText()
        {
            bool result = false;

            try
            {
                result = System.Windows.Clipboard.ContainsText();
            }
            catch
            {
                LogManager.Instance.LogInfo("Failed to execute Clipboard.ContainsText()");
            }

            return result;
        }

        public static string GetText()
        {
            string result = null;

            try
            {
                result = System.Windows.Clipboard.GetText();
            }
            catch
            {
                LogManager.Instance.LogInfo("Failed to execute Clipboard.GetText()");
            }

            return result;
        }
    }
}
