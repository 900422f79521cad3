/*
 * View model behind a custom dialog. It holds the title, icon, header, content and buttons to
 * show. When a button is chosen, its Index goes into ClickedButtonIndex and the window is closed
 * through the callback supplied by the caller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Input;
using RenveDex.Helpers;
using RenveDex.Properties;
using RenveDex.ViewModels;

namespace RenveDex.Controls
{
    public class EvmevoCustomDialogContext : BaseViewModel
    {
        private readonly Action CloseWindow;

        public EvmevoCustomDialogContext(Action closeWindow)
        {
            // -1 means no button was chosen. It stays -1 if the window is closed any other way.
            this.ClickedButtonIndex = -1;
            this.CloseWindow = closeWindow;
        }

        public string Title { get; set; }

        public Icon Icon { get; set; }

        public string Header { get; set; }

        public string Content { get; set; }

        public int ClickedButtonIndex { get; set; }

        public List<EvmevoButton> Buttons { get; set; }

        public bool Topmost { get; set; }

        public ICommand ButtonClickedCommand 
        {
            // Each read of the property builds a new command.
            get { return new DelegateCommandWithParam<EvmevoButton>((EvmevoButton btn) => {
                this.ClickedButtonIndex = btn.Index;
                this.CloseWindow();
            }, null); }
        }

        public ICommand CancelCommand 
        {
            get
            {
                return new DelegateCommand(() => {
                    // Cancel looks for a button named with the localized Cancel or Close text,
                    // ignoring case. If none is found, nothing happens and the dialog stays open.
                    // Buttons must be set before this runs.
                    var cancelButton = this.Buttons.Find(x => Resources.EvmevoCustomDialogContext_CancelCommand_Cancel.Equals(x.Name, StringComparison.OrdinalIgnoreCase)
                        || Resources.EvmevoCustomDialogContext_CancelCommand_Close.Equals(x.Name, StringComparison.OrdinalIgnoreCase));
                    if (cancelButton != null)
                    {
                        this.ClickedButtonIndex = cancelButton.Index;
                        this.CloseWindow();
                    }
                });
            }
        }
    }
}
