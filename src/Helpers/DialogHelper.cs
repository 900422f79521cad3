/*
 * Routes dialog requests from view models to the UI. Instance is a lazily created singleton; tests
 * can replace it with SetMock and clear it with ResetMock, after which the next read builds a
 * fresh DialogHelper. ShowDialog only sends a DialogMessage through the event manager for a
 * listener to display. ShowDialogEx builds and shows a modal custom dialog on the UI thread
 * through UIRunner. PopulateDialog does the same setup on a caller-supplied dialog and returns it
 * unshown. ShowFileDialog returns the picked path, or null.
 */
namespace RenveDex.Helpers
{
	using System.Windows;
	using RenveDex.ViewModels;
	using System;
	using System.Linq;
	using RenveDex.Managers;
	using RenveDex.Controls;
	using GalaSoft.MvvmLight.Messaging;
	using System.Windows.Threading;
	using System.Drawing;
	using Microsoft.Win32;
	using ServiceModel = System.ServiceModel;

	class DialogHelper : IDialogHelper
	{
		private static IDialogHelper _instance = null;
		private static object lockObj = new object();
		public static IDialogHelper Instance
		{
			get
			{
				if (_instance == null)
				{
					lock (lockObj)
					{
						// Checked again inside the lock so that two threads that both saw null do
						// not each build an instance.
						if (_instance == null)
						{
							_instance = new DialogHelper();
						}
					}
				}
				return _instance;
			}
		}

		public static void SetMock(IDialogHelper mock)
		{
			// Replaces the singleton without taking the lock; every later read of Instance gets
			// the mock until ResetMock.
			_instance = mock;
		}

		public static void ResetMock()
		{
			_instance = null;
		}

		public void ShowDialog(string caption, string description, MessageBoxButton button, Action<MessageBoxResult> action)
		{
			var message = new DialogMessage(description, action)
			{
				Button = button,
				Caption = caption
			};
			Managers.EventManager.Instance.Send<DialogMessage>(message);
		}

		public void ShowDialogEx(BaseViewModel ownerVm, string title, string header, string maintext, string[] buttons, Icon icon, Action<int> callback = null,
		Action<EvmevoCustomDialog> dialogCallback = null, int? defaultButtonIndex = null, double buttonWidth = double.NaN, bool? topmost = false)
		{
			// The whole construction runs on the UI dispatcher at normal priority, because WPF
			// windows belong to the thread that creates them.
			UIRunner.Instance.Invoke(DispatcherPriority.Normal, () =>
			{
				var dialog = new EvmevoCustomDialog();

				// The default button invokes when Enter
				// is pressed while the window has focus.
				// Only makes sense when there is one button
				// or when a button is selected.
				if (!defaultButtonIndex.HasValue && buttons.Length == 1)
				{
					defaultButtonIndex = 0;
				}

				var ownerType = ownerVm == null ? null : ownerVm.GetType();
				dialog.Owner = WindowManager.Instance.GetProperOwnerWindow(ownerType, true);

				// Buttons are indexed in array order, so for {"Retry","Use Browser"} with
				// defaultButtonIndex 0 only Retry is default. A null default index compares false
				// for every button.
				dialog.DataContext = new EvmevoCustomDialogContext(dialog.Close)
				{
					Title = title,
					Header = header,
					Icon = icon,
					Content = maintext,
					Topmost = topmost == true,
					Buttons = buttons.Select((string name, int idx) => new EvmevoButton
					{
						Name = name,
						Index = idx,
						IsDefault = idx == defaultButtonIndex,
						Width = buttonWidth,
					}).ToList()
				};
				// The callback receives whatever ClickedButtonIndex the context holds at the
				// moment the window closes.
				dialog.Closed += (sender, args) =>
				{
					if (callback != null)
					{
						var classType = sender as EvmevoCustomDialog;
						var context = classType.DataContext as EvmevoCustomDialogContext;
						callback(context.ClickedButtonIndex);
					}
				};
				// Gets the fully configured dialog just before it is shown, so the caller can
				// adjust it.
				if (dialogCallback != null)
				{
					dialogCallback(dialog);
				}
				try
				{
					// Blocks inside the dispatcher call until the dialog closes; an
					// InvalidOperationException raised here is logged, not rethrown.
					dialog.ShowDialog();
				}
				catch (InvalidOperationException ioe)
				{
					LogManager.Instance.LogError(String.Format("Exception in ShowDialog for {0} ({1}:{2}:{3}): {4}", ownerVm, title, header, maintext, ioe));
				}

			});
		}

		public string ShowFileDialog()
		{
			string filePath = null;
			OpenFileDialog dlg = new OpenFileDialog();
			// Set filter for file extension and default file extension 
			dlg.FileName = "";
			dlg.DefaultExt = "*.*";
			// Two filter entries, all files and common picture types; the first one is selected
			// when the dialog opens.
			dlg.Filter = "All Files|*.*|All Picture Files|*.jpg;*.jpeg;*.jpe;*.png;*.bmp;*.tiff;*.gif";
			// Display OpenFileDialog by calling ShowDialog method 
			bool? result = dlg.ShowDialog();

			// Get the selected file name
			if (result == true)
			{
				filePath = dlg.FileName;
			}
			return filePath;
		}

		/// <summary>
		/// Same setup as ShowDialogEx, but it runs on the calling thread, leaves showing to the
		/// caller and takes topmost as a plain bool.
		/// </summary>
		public EvmevoCustomDialog PopulateDialog(EvmevoCustomDialog dialog, BaseViewModel ownerVm, string title, string header, string maintext, string[] buttons, Icon icon, Action<int> callback,
							Action<EvmevoCustomDialog> dialogCallback = null, int? defaultButtonIndex = null, double buttonWidth = double.NaN, bool topmost = false)
		{

			// The default button invokes when Enter
			// is pressed while the window has focus.
			// Only makes sense when there is one button
			// or when a button is selected.
			if (!defaultButtonIndex.HasValue && buttons.Length == 1)
			{
				defaultButtonIndex = 0;
			}

			var ownerType = ownerVm == null ? null : ownerVm.GetType();
			dialog.Owner = WindowManager.Instance.GetProperOwnerWindow(ownerType, true);

			dialog.DataContext = new EvmevoCustomDialogContext(dialog.Close)
			{
				Title = title,
				Header = header,
				Icon = icon,
				Content = maintext,
				Topmost = topmost,
				Buttons = buttons.Select((string name, int idx) => new EvmevoButton
				{
					Name = name,
					Index = idx,
					IsDefault = idx == defaultButtonIndex,
					Width = buttonWidth,
				}).ToList()
			};
			dialog.Closed += (sender, args) =>
			{
				if (callback != null)
				{
					var classType = sender as EvmevoCustomDialog;
					var context = classType.DataContext as EvmevoCustomDialogContext;
					callback(context.ClickedButtonIndex);
				}
			};
			if (dialogCallback != null)
			{
				dialogCallback(dialog);
			}
			return dialog;
		}
	}
}
