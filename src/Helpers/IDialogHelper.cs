/*
 * Declares the ways the UI shows dialogs: a standard message box that reports a MessageBoxResult,
 * a custom EvmevoCustomDialog with labelled buttons and an int callback, and a file dialog that
 * returns a string.
 */
using RenveDex.Controls;
using RenveDex.ViewModels;
using System;
using System.Drawing;
using System.Windows;

namespace RenveDex.Helpers
{
    public interface IDialogHelper
    {
        void ShowDialog(string caption, string message, MessageBoxButton button, Action<MessageBoxResult> action);

        /// <summary>
        /// alwayShowAtTop is a nullable bool defaulting to false, unlike PopulateDialog's plain
        /// topmost flag; buttonWidth defaults to double.NaN.
        /// </summary>
        void ShowDialogEx(BaseViewModel owner, string title, string message, string details, string[] buttons,
            Icon icon, Action<int> callback = null, Action<EvmevoCustomDialog> dialogInstance = null, 
            int? defaultButtonIndex = null, double buttonWidth = double.NaN, bool? alwayShowAtTop = false);

        string ShowFileDialog();

        EvmevoCustomDialog PopulateDialog(EvmevoCustomDialog dialog, BaseViewModel ownerVm,
            string title, string header, string maintext, string[] buttons, Icon icon, 
            Action<int> callback, Action<EvmevoCustomDialog> dialogCallback = null, 
            int? defaultButtonIndex = null, double buttonWidth = double.NaN, bool topmost = false);
    }
}
