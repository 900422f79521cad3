/*
 * Drives sign-in attempts and turns failed anonymous meeting joins into user dialogs. Both
 * TryLogin overloads report only through callbacks. can runs after UserManager yields a session
 * and also clears the shared SigningOut flag. canNot receives either the repository error or a
 * locally built -401 error when no usable credentials exist. The first overload falls back from
 * the passed credentials to the saved token, then to the user name and password in
 * ProtectedStorageHelper. HandleAnonymousLoginError checks plain reachability, then the relay,
 * then the specific error, and each branch shows one dialog.
 */
namespace RenveDex.Helpers
{
	using RenveDex.Managers;
	using RenveDex.Managers.Reachability;
	using RenveDex.Models;
	using RenveDex.Models.Repositories;
	using RenveDex.Properties;
	using Drawing = System.Drawing;
	using System;
	using System.Windows;
	using System.Windows.Threading;

	public static class LoginHelper
	{
		/// <summary>
		/// Set back to false by each successful login in this class; other writes go through
		/// SigningOut.
		/// </summary>
		private static bool _signingOut = false;
		public static bool SigningOut
		{
			get { return _signingOut; }
			set { _signingOut = value; }
		}

		public static void TryLogin(Credentials credentials, Action can, Action<IEvmevoRepositoryError> canNot)
		{
			// Null or invalid credentials are replaced by the saved ones; the result may still be
			// null, which the next check covers.
			if (credentials == null || credentials.AreValid == false)
			{
				LogManager.Instance.LogInfo("Getting saved credentials");
				credentials = CredentialsManager.Instance.GetCredentials();
			}

			if (credentials != null && credentials.AreValid)
			{
				LogManager.Instance.LogInfo("Trying saved credentials");
				// Token login: the outcome reaches the caller only through can or canNot, since
				// TryLogin returns nothing.
				UserManager.Instance.Login(credentials.Token, (sess) =>
				{
					LogManager.Instance.LogInfo("Credentials are good.  Logged in.");
					_signingOut = false;
					can();
				},
						(err) =>
						{
							LogManager.Instance.LogError(string.Format("Login failed with saved credentials : {0}", err.Message));
							canNot(err);
						});
			}
			else if (string.IsNullOrEmpty(ProtectedStorageHelper.UserName) == false && string.IsNullOrEmpty(ProtectedStorageHelper.Password) == false)
			{
				// Reached only without a valid token, and only if both the stored user name and
				// password are non-empty.
				UserManager.Instance.Login(ProtectedStorageHelper.UserName, ProtectedStorageHelper.Password, (sess) =>
				{
					LogManager.Instance.LogInfo("Credentials are good.  Logged in.");
					_signingOut = false;
					can();
				},
				(err) =>
				{
					LogManager.Instance.LogError(string.Format("Login failed with saved credentials : {0}", err.Message));
					canNot(err);
				});
			}
			else
			{
				LogManager.Instance.LogInfo("Saved Credentials are invalid.");
				// Built locally with code -401 so that callers handle missing credentials through
				// the same error path as a rejected login.
				canNot(new EvmevoRestRepositoryError { Code = -401, Message = "Missing Credentials" });
			}
		}

		public static void TryLogin(string user, string pass, Action can, Action<IEvmevoRepositoryError> canNot)
		{
			// Empty strings count as missing, so UserManager is never asked to check a blank user
			// or password.
			if (string.IsNullOrEmpty(user) == false && string.IsNullOrEmpty(pass) == false)
			{
				LogManager.Instance.LogInfo("Trying username/password");
				UserManager.Instance.Login(user, pass, (sess) =>
				{
					LogManager.Instance.LogInfo("username/password good.  Logged in.");
					_signingOut = false;
					can();
				},
						(err) =>
						{
							LogManager.Instance.LogError(string.Format("Login failed with username/password : {0}", err.Message));
							canNot(err);
						});
			}
			else
			{
				LogManager.Instance.LogInfo("username/password are invalid.");
				canNot(new EvmevoRestRepositoryError { Code = -401, Message = "Missing Credentials" });
			}
		}

		public static void HandleAnonymousLoginError(IEvmevoRepositoryError err, string PIN, Action retry = null)
		{
			LogManager.Instance.LogError(string.Format("Login: Failed to acquire anonymous session for PIN {0}: {1}", PIN, err.Message));
			// Checks run from broadest to narrowest: no network at all, then the relay, then the
			// meeting-specific error. The first failing layer picks the message.
			if (false == NetworkReachability.Instance.Reachability().isSuccess)
			{
				DialogHelper.Instance.ShowDialogEx(null, Properties.Resources.LoginHelper_HandleAnonymousLoginError_Unable_to_connect_to_the_internet, Properties.Resources.LoginHelper_HandleAnonymousLoginError_Unable_to_connect_to_the_internet, Properties.Resources.LoginHelper_HandleAnonymousLoginError_No_network_connection_found, new string[] { Properties.Resources.LoginHelper_HandleAnonymousLoginError_OK }, Drawing.SystemIcons.Error, null);
			}
			else if (false == ReachabilityManager.Instance.executeTestRelay())
			{
				// Switches the app to explicit shutdown on the UI thread before the dialog
				// appears. Closing windows then no longer ends the process; the Use Browser choice
				// sends a ForceShudownEvent instead.
				UIRunner.Instance.Invoke(DispatcherPriority.Normal, () => Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown);
				ShowUnableConnectEvmevoServerDialog(PIN, retry);
			}
			else if (AnonymousSession.IsMeetingPINLockedError(err))
			{
				DialogHelper.Instance.ShowDialogEx(null, Properties.Resources.LoginHelper_HandleAnonymousLoginError_Meeting_Locked, string.Empty, Properties.Resources.LoginHelper_HandleAnonymousLoginError_The_host_has_locked_this_meeting__Try_again_after_it_has_been_unlocked_, new string[] { Properties.Resources.LoginHelper_HandleAnonymousLoginError_OK }, Drawing.SystemIcons.Error, null);
			}
			else
			{
				// Reached only when the network and relay pass and the PIN is not locked; any code
				// not listed below is shown as an invalid meeting ID.
				switch (err.Code)
				{
					// Reuses the no-network dialog even though the reachability check above
					// succeeded.
					case EvmevoErrorCode.UnknownError: // Unable to connect.
						DialogHelper.Instance.ShowDialogEx(null, Properties.Resources.LoginHelper_HandleAnonymousLoginError_Unable_to_connect_to_the_internet, Properties.Resources.LoginHelper_HandleAnonymousLoginError_Unable_to_connect_to_the_internet, Properties.Resources.LoginHelper_HandleAnonymousLoginError_No_network_connection_found, new string[] { Properties.Resources.LoginHelper_HandleAnonymousLoginError_OK }, Drawing.SystemIcons.Error, null);
						break;
					case EvmevoErrorCode.MeetingNotStarted:
						DialogHelper.Instance.ShowDialogEx(null, Properties.Resources.LoginHelper_HandleAnonymousLoginError_Meeting_Has_Not_Started, Properties.Resources.LoginHelper_HandleAnonymousLoginError_Your_meeting_will_begin_soon__Please_try_to_join_again_in_a_few_minutes_, null, new string[] { Properties.Resources.LoginHelper_HandleAnonymousLoginError_OK }, Drawing.SystemIcons.Exclamation, null);
						break;
					case EvmevoErrorCode.MeetingHasEnded:
						DialogHelper.Instance.ShowDialogEx(null, Properties.Resources.LoginHelper_HandleAnonymousLoginError_Meeting_Ended, Properties.Resources.LoginHelper_HandleAnonymousLoginError_This_meeting_has_already_been_ended_, string.Empty, new string[] { Properties.Resources.LoginHelper_HandleAnonymousLoginError_OK }, Drawing.SystemIcons.Exclamation, null);
						break;
					case EvmevoErrorCode.Pin_In_Use:
						DialogHelper.Instance.ShowDialogEx(null, Properties.Resources.LoginHelper_HandleAnonymousLoginError_Meeting_ID_in_Use, Properties.Resources.LoginHelper_HandleAnonymousLoginError_This_Meeting_ID_is_already_in_use__Please_contact_the_meeting_organizer_, string.Empty, new string[] { Properties.Resources.LoginHelper_HandleAnonymousLoginError_OK }, Drawing.SystemIcons.Exclamation, null);
						break;
					default:
						DialogHelper.Instance.ShowDialogEx(null, Properties.Resources.LoginHelper_HandleAnonymousLoginError_Invalid_Meeting_ID, Properties.Resources.LoginHelper_HandleAnonymousLoginError_Invalid_Meeting_ID, Properties.Resources.LoginHelper_HandleAnonymousLoginError_Check_the_Meeting_ID_and_try_again_, new string[] { Properties.Resources.LoginHelper_HandleAnonymousLoginError_OK }, Drawing.SystemIcons.Error, null);
						break;
				}
			}
		}


		private static void ShowUnableConnectEvmevoServerDialog(string PIN, Action retry)
		{
			// Buttons map to index 0 for Retry and 1 for Use Browser; the trailing 0 makes Retry
			// the Enter default.
			DialogHelper.Instance.ShowDialogEx(null, Properties.Resources.LoginHelper_ShowUnableConnectEvmevoServerDialog_Unable_to_Connect, Properties.Resources.LoginHelper_ShowUnableConnectEvmevoServerDialog_Unable_to_Connect_to_Evmevo_Server, Properties.Resources.LoginHelper_ShowUnableConnectEvmevoServerDialog_Evmevo_was_not_able_to_connect_to_the_Evmevo_Server__A_firewall_may_be_preventing_you_from_connecting__Would_you_like_to_try_connecting_again_or_join_the_meeting_using_your_Web_browser_, new string[] { Properties.Resources.LoginHelper_ShowUnableConnectEvmevoServerDialog_Retry, Properties.Resources.LoginHelper_ShowUnableConnectEvmevoServerDialog_Use_Browser }, Drawing.SystemIcons.Error, (index) =>
			{
				// Retry is optional; without a delegate, choosing it only closes the dialog. Any
				// other index does nothing.
				if (index == 0)
				{
					if (retry != null)
					{
						retry();
					}
				}
				else if (index == 1)
				{
					// Hands the meeting URL built from the PIN to ProcessStartHelper, then sends a
					// ForceShudownEvent.
					ProcessStartHelper.StartProcess(MeetingPinHelper.GenerateMeetingUrl(PIN), "Error load browser...");
					Managers.EventManager.Instance.Send<Events.ForceShudownEvent>(new Events.ForceShudownEvent());
				}
			}, null, 0);
		}
	}
}
