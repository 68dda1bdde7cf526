/*
 * Drives the login screen: it lists the selectable API environments, restores a saved username and
 * shows a biometric icon when biometric login is both activated and available. A credential login
 * validates the fields and sends a request that carries the globally selected target environment.
 * On success it may switch off or offer biometric login, saves the username if the checkbox is on,
 * and opens the main page. Biometric login only fills in the stored credentials and then runs the
 * same credential login, so both paths share one success and failure flow.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using Xamarin.Forms;

using Solnenia_MobileApiModels.AuthModels;
using Solnenia_MobileApiModels.Shared;

using CyvaLio.Helpers;
using CyvaLio.Styles;


namespace CyvaLio.ViewModels
{
	class LoginViewModel : ViewModelBase
	{
		/// <summary>
		/// Pairs an environment value with the text the picker shows for it.
		/// </summary>
		public class ApiEnvironmentType
		{
			public EnvironmentType EnvironmentType { get; set; }
			public string EnvironmentName { get; set; }
		}

		ObservableCollection<ApiEnvironmentType> _availableEnvironments;
		bool _saveUser;
		ImageSource _checkboxIcon;


		BiometricLoginHelper _biometricHelper;


		public ObservableCollection<ApiEnvironmentType> AvailableEnvironments
		{
			get { return _availableEnvironments; }
			set
			{
				_availableEnvironments = value;
				OnPropertyChanged(nameof(AvailableEnvironments));
			}
		}

		public string Username { get; set; }
		public string Password { get; set; }
		public string ValidationErrors { get; set; }
		public bool IsBiometricActivated { get; set; }

		public ImageSource BiometricIcon { get; set; }


		#region Commands
		public Command EnvironmentSelectedCommand { get; set; }
		public Command LoginCommand { get; set; }
		public Command LoginWithBiometricCommand { get; set; }
		public Command SaveUserCommand { get; set; }
		public Command ForgotPasswordCommand { get; set; }
		#endregion


		public bool SaveUser
		{
			get { return _saveUser; }
			private set
			{
				_saveUser = value;
				CheckboxIcon = _saveUser ? Icons.CheckboxOn : Icons.CheckboxOff;
				OnPropertyChanged(nameof(SaveUser));
			}
		}

		public ImageSource CheckboxIcon
		{
			get { return _checkboxIcon; }
			set
			{
				_checkboxIcon = value;
				OnPropertyChanged(nameof(CheckboxIcon));
			}
		}


		public LoginViewModel(Page context) : base(context)
		{
			AvailableEnvironments = new ObservableCollection<ApiEnvironmentType>();
			// Unknown is left out so it can never be chosen; the display name is the raw enum
			// name, not a localized label.
			foreach (EnvironmentType environment in Enum.GetValues(typeof(EnvironmentType)))
			{
				if (environment != EnvironmentType.Unknown)
				{
					AvailableEnvironments.Add(new ApiEnvironmentType { EnvironmentType = environment, EnvironmentName = environment.ToString() });
				}
			}


			EnvironmentSelectedCommand = new Command((param) => { OnEnvironmentSelected(param); });
			LoginCommand = new Command(() => { OnLogin(); });
			LoginWithBiometricCommand = new Command(() => { OnLoginWithBiometric(); });
			// Toggling goes through the private setter, which also swaps the checkbox image and
			// raises the change.
			SaveUserCommand = new Command(() => { SaveUser = !SaveUser; });
			ForgotPasswordCommand = new Command(() =>
			{
				Device.OpenUri(new Uri("https://myoffice.example/account/forgot-password"));
			});

			_biometricHelper = new BiometricLoginHelper();

			// The icon is chosen only when biometric login is both activated and available;
			// otherwise BiometricIcon stays null.
			IsBiometricActivated = _biometricHelper.IsBiometricLoginActivated;
			if (IsBiometricActivated && _biometricHelper.IsBiometricAvailable)
			{
				BiometricIcon = _biometricHelper.BiometricType == Services.Biometric.BiometricType.FaceID ? Icons.FaceID : Icons.TouchID;
			}

			// The checkbox starts ticked exactly when a saved username exists, and that name
			// prefills the field.
			SaveUser = !string.IsNullOrEmpty(App.Settings.GetSavedUser());
			if (SaveUser)
			{
				Username = App.Settings.GetSavedUser();
			}
		}


		/// <summary>
		/// Collects one message per empty field, each ending in a newline; with both fields empty
		/// the text is two lines, and true is returned only when no message was added.
		/// </summary>
		bool Validate()
		{
			// Cleared first so messages from an earlier attempt do not remain.
			ValidationErrors = String.Empty;

			List<string> validations = new List<string>();
			if (String.IsNullOrEmpty(Username)) { validations.Add(Localization.Resources.Labels.Error_EnterUsername); }
			if (String.IsNullOrEmpty(Password)) { validations.Add(Localization.Resources.Labels.Error_EnterPassword); }

			foreach (String validation in validations)
			{
				ValidationErrors += validation + "\n";
			}

			return string.IsNullOrEmpty(ValidationErrors);
		}


		async Task OnLogin()
		{
			if (!Validate())
			{
				await Alert.DisplayAlert(Localization.Resources.Labels.LoginFailed, ValidationErrors, Localization.Resources.Labels.OK);
				return;
			}

			try
			{
				IsBusy = true;

				// The environment comes from the shared setting that OnEnvironmentSelected writes.
				var loginResult = await App.LoginByCredentials(
					new LoginRequest
					{
						UserName = Username,
						Password = Password,
						AppBuildVersion = CyvaLio.Settings.BuildInfo.VersionNumber,
						Environment = CyvaLio.Settings.ApiSettings.TargetEnvironment,
					});

				if (loginResult.Success == true)
				{
					// A successful login by a different user switches off the biometric login
					// stored for the earlier user, so the block below can offer it to the new one.
					if (IsBiometricActivated == true && Username != _biometricHelper.SavedUsername)
					{
						_biometricHelper.DesactivateBiometricLogin();
						IsBiometricActivated = false;
					}

					if (SaveUser == true)
					{
						App.Settings.SaveUser(Username);
					}


					// Activation is offered only when it is off and the device supports
					// biometrics; every success branch opens the main page, whatever the answer.
					if (IsBiometricActivated == false)
					{
						if (_biometricHelper.IsBiometricAvailable)
						{
							string optionType; // The type of biometric
							string message = null; // The question message

							if (_biometricHelper.BiometricType == Services.Biometric.BiometricType.FaceID)
							{
								message = string.Format(Localization.Resources.Labels.BiometricLoginQuestion, "FaceID");
								optionType = Localization.Resources.Labels.Login_FaceID;
							}
							else if (_biometricHelper.BiometricType == Services.Biometric.BiometricType.TouchID)
							{
								message = string.Format(Localization.Resources.Labels.BiometricLoginQuestion, "TouchID");
								optionType = Localization.Resources.Labels.Login_TouchID;
							}
							else
							{
								message = string.Format(Localization.Resources.Labels.BiometricLoginQuestion, Localization.Resources.Labels.YourFingerprint);
								optionType = Localization.Resources.Labels.Login_Fingerprint;
							}

							// If the user accepted
							if (await Alert.DisplayAlert(optionType, message, Localization.Resources.Labels.Yes, Localization.Resources.Labels.No))
							{
								// Stores these credentials so OnLoginWithBiometric can replay them
								// later.
								_biometricHelper.ActivateBiometricLogin(Username, Password);
							}

							// Open the main page
							App.OpenMainPage();
						}
						else
						{
							// Open the main page
							App.OpenMainPage();
						}
					}
					else
					{
						// Open the main page
						App.OpenMainPage();
					}
				}
				else
				{
					// On a rejected login, the server's error text is shown.
					await Alert.DisplayAlert(Localization.Resources.Labels.LoginFailed, loginResult.Error, Localization.Resources.Labels.OK);
				}
			}
			catch (Exception ex)
			{
				// Any exception gets a generic alert; the finally block clears IsBusy on every
				// path that passed validation.
				await Alert.DisplayAlert(Localization.Resources.Labels.Alert_GenericErrorTitle, Localization.Resources.Labels.Alert_GenericErrorMessage, Localization.Resources.Labels.OK);
			}
			finally
			{
				IsBusy = false;
			}
		}

		/// <summary>
		/// Does nothing unless biometric login is activated; on successful authentication the
		/// callback fills the fields with the stored credentials and queues OnLogin on the UI
		/// thread, whichever thread invokes it.
		/// </summary>
		void OnLoginWithBiometric()
		{
			if (IsBiometricActivated == false) { return; }

			Action<string, string> onSucessBiometricAuthentication = (username, password) =>
			{
				Username = username;
				Password = password;

				Device.BeginInvokeOnMainThread(() => { OnLogin(); });
			};

			_biometricHelper.Authenticate(Localization.Resources.Labels.BiometricLogin, onSucessBiometricAuthentication);
		}

		/// <summary>
		/// Parameters that are null or of another type are ignored; the chosen value goes into the
		/// shared setting that the next login request reads.
		/// </summary>
		void OnEnvironmentSelected(object param)
		{
			ApiEnvironmentType environment = param as ApiEnvironmentType;

			if (environment == null) { return; }

			CyvaLio.Settings.ApiSettings.TargetEnvironment = environment.EnvironmentType;
		}
	}
}
