/*
 * Keeps one app-wide font scale position, from 0 to 5, that indexes five parallel size tables for
 * message text, timestamps, date stamps, read receipts and the compose box. The position starts
 * from the saved setting. Each Increase, Decrease or Reset writes it back through ConfigManager
 * and then pushes the new sizes out. They go directly onto the shared conversation rich text box,
 * and through a dependency property on the single UIHelper instance so bindings to
 * ComposeWindowFontSize refresh. Sizes are exposed as strings.
 */
using RenveDex.Controls;
using RenveDex.Managers;
using RenveDex.ViewModels;
using System;
using System.Threading;
using System.Windows;

namespace RenveDex.Helpers
{
    public class UIHelper : DependencyObject
    {
        #region Static

        private static int MAX_SCALE_POS = 5;
        private static int MIN_SCALE_POS = 0;
        private static uint _fontScalePos = (uint)ConfigManager.AppSettings.FontScalePos;

        /// <summary>
        /// Every table has six entries, one per scale position; at position 2 a message is 14, its
        /// time 11 and its date 13.
        /// </summary>
        private static double[] _messageTimeScale = new double[] { 8, 8, 11, 13, 16, 20 };
        private static double[] _messageDateScale = new double[] { 9, 10, 13, 16, 20, 24 };
        private static double[] _messageFontScale = new double[] { 10, 12, 14, 18, 22, 28 };
        private static double[] _messageReadScale = new double[] { 8, 8, 11, 13, 16, 20 };
        private static double[] _composeFontScale = new double[] { 10, 12, 14, 18, 22, 28 };

        private static readonly UIHelper _instance;
        
        /// <summary>
        /// The default value is read once from ComposeWindowFontSizeStatic when this registers; the
        /// earlier field initializers have already loaded the saved position and the table, so the
        /// default matches the saved scale.
        /// </summary>
        public static readonly DependencyProperty ComposeWindowFontSizeProperty = DependencyProperty.Register(
            "ComposeWindowFontSize",
            typeof(string),
            typeof(UIHelper),
            new UIPropertyMetadata(ComposeWindowFontSizeStatic));

        private static Action FontSizeUpdateAction;

        /// <summary>
        /// The instance and update action are only created when an application exists and this runs
        /// on its dispatcher thread; otherwise both stay null, Instance returns null and
        /// SetFontSizes does nothing.
        /// </summary>
        static UIHelper()
        {
            var application = Application.Current;
            if (application == null || Thread.CurrentThread != application.Dispatcher.Thread) return;
            _instance = new UIHelper();
            FontSizeUpdateAction = FontSizeUpdated;
        }

        #endregion

        public string ComposeWindowFontSize
        {
            get { return (string)GetValue(ComposeWindowFontSizeProperty); }
            set { SetValue(ComposeWindowFontSizeProperty, value); }
        }

        public static UIHelper Instance
        {
            get { return _instance; }
        }

        public static string MessageFontSize
        {
            get { return _messageFontScale[_fontScalePos].ToString(); }
        }

        public static string MessageTimeStamp
        {
            get { return _messageTimeScale[_fontScalePos].ToString(); }
        }

        public static string MessageDateStamp
        {
            get { return _messageDateScale[_fontScalePos].ToString(); }
        }

        public static string MessageReadReceipts
        {
            get { return _messageReadScale[_fontScalePos].ToString(); }
        }

        public static string ComposeWindowFontSizeStatic
        {
            get { return _composeFontScale[_fontScalePos].ToString(); }
        }

        private static void SetFontSizes()
        {
            // Null exactly when the static constructor returned early, so scale changes are still
            // saved but not applied.
            if (FontSizeUpdateAction != null)
                UIRunner.Instance.Invoke(FontSizeUpdateAction);
        }

        public static void IncreaseFontScale()
        {
            // At the top position the value is neither changed nor saved, but the sizes are still
            // pushed again.
            if (_fontScalePos < MAX_SCALE_POS)
            {
                _fontScalePos++;
                SaveScale();
            }
            SetFontSizes();
        }

        public static void DecreaseFontScale()
        {
            if (_fontScalePos > MIN_SCALE_POS)
            {
                _fontScalePos--;
                SaveScale();
            }
            SetFontSizes();
        }

        public static void ResetScale()
        {
            // user default scale is 2
            _fontScalePos = 2;
            SaveScale();
            SetFontSizes();
        }

        public static void SaveScale()
        {
            ConfigManager.AppSettings.FontScalePos = (int)_fontScalePos;
            ConfigManager.Save();
        }
        
        private static void FontSizeUpdated()
        {
            // Without a current conversation box the compose font is not updated either, because
            // the method returns before that line.
            if (ConversationRichTextBox.conversationRichTextBox == null) return;
            ConversationRichTextBox.conversationRichTextBox.MessageFontSize = MessageFontSize;
            ConversationRichTextBox.conversationRichTextBox.MessageTimeStamp = MessageTimeStamp;
            ConversationRichTextBox.conversationRichTextBox.MessageDateStamp = MessageDateStamp;
            _instance.ComposeWindowFontSize = ComposeWindowFontSizeStatic;
        }
    }
}
