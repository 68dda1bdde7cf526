/*
 * Backs the screen that turns biometric login on and off. The constructor reads the current state
 * and the device's biometric type from a BiometricLoginHelper and builds the localized title,
 * subtitle and explanation from that type. Switching on first validates Username and Password,
 * then checks them with a real login call, and stores them through the helper only if that call
 * succeeds. Switching off asks for confirmation before the helper deactivates the login. After
 * each outcome IsBiometricLoginActivated is set to the actual result, so the bound switch follows
 * what really happened.
 */
using System;
using System.Text;
using CyvaLio.Localization.Resources;
using CyvaLio.Services.Biometric;
using Solnenia_MobileApiModels.AuthModels;
using Xamarin.Forms;

namespace CyvaLio.ViewModels.Settings
{
    class ManageBiometricLoginViewModel : ViewModelBase
    {
        public ManageBiometricLoginViewModel(Page context) : base(context)
        {
            // The parameter is unboxed straight to bool, so a non-boolean value throws
            // InvalidCastException.
            BiometricToggledCommand = new Command<object>(value => OnBiometricToggled((bool)value));

            SaveBiometricLoginCommand = new Command(() => OnSaveBiometricLogin());

            _biometricLoginHelper = new Helpers.BiometricLoginHelper();

            // The switch starts from the state stored in the helper.
            IsBiometricLoginActivated = _biometricLoginHelper.IsBiometricLoginActivated;

            // The prompt appears only when the hardware is available and the login is not yet
            // active. It is posted to the main thread because a constructor cannot await the
            // alert.
            if (_biometricLoginHelper.IsBiometricAvailable && !IsBiometricLoginActivated)
            {
                Device.BeginInvokeOnMainThread(async () => {
                    await Alert.DisplayAlert(Labels.Alert, Labels.EnterCredentialsForBiometric, Labels.OK);
                });
                
            }

            //Modificar el Subtítulo
            string biometricTypeName = null;
            // FaceID and TouchID use fixed names. Every other type, including no biometric
            // hardware, falls through to the fingerprint title and the localized fingerprint
            // phrase.
            if (_biometricLoginHelper.BiometricType == BiometricType.FaceID)
            {
                BiometricLoginTitle = Labels.Login_FaceID;
                biometricTypeName = "FaceID";
            }
            else if (_biometricLoginHelper.BiometricType == BiometricType.TouchID)
            {
                BiometricLoginTitle = Labels.Login_TouchID;
                biometricTypeName = "TouchID";
            }
            else
            {
                BiometricLoginTitle = Labels.Login_Fingerprint;
                biometricTypeName = Labels.YourFingerprint;
            }


            // The chosen name fills the placeholder in both format strings. On a FaceID device,
            // for example, both texts are formatted with FaceID.
            BiometricLoginSubtitle = String.Format(Labels.ActiveBiometricLogin, biometricTypeName);
            BiometricLoginExplanation = String.Format(Labels.BiometricLoginExplanation, biometricTypeName);
        }

        #region Properties
        public String Username { get; set; }
        public String Password { get; set; }

        /// <summary>
        /// Holds the message from the last failed Validate call. OnSaveBiometricLogin shows it in
        /// its alert.
        /// </summary>
        private String ValidateError { get; set; }

        private String _biometricLoginTitle;
        public String BiometricLoginTitle
        {
            get { return _biometricLoginTitle; }
            set
            {
                _biometricLoginTitle = value;
                OnPropertyChanged("BiometricLoginTitle");
            }
        }

        private String _biometricLoginSubtitle;
        public String BiometricLoginSubtitle
        {
            get { return _biometricLoginSubtitle; }
            set
            {
                _biometricLoginSubtitle = value;
                OnPropertyChanged("BiometricLoginSubtitle");
            }
        }

        private String _biometricLoginExplanation;
        public String BiometricLoginExplanation
        {
            get { return _biometricLoginExplanation; }
            set
            {
                _biometricLoginExplanation = value;
                OnPropertyChanged("BiometricLoginExplanation");
            }
        }

        #endregion

        #region Commands
        public Command BiometricToggledCommand { get; set; }
        public Command SaveBiometricLoginCommand { get; set; }

        #endregion

        #region Methods

        Helpers.BiometricLoginHelper _biometricLoginHelper;

        private bool _isBiometricLoginActivated;
        public bool IsBiometricLoginActivated
        {
            get { return _isBiometricLoginActivated; }
            set
            {
                _isBiometricLoginActivated = value;
                OnPropertyChanged("IsBiometricLoginActivated");
            }
        }

        /// <summary>
        /// Switched off while active: the user confirms. Yes deactivates and clears the flag; No
        /// sets the flag back to true so the switch returns to on.
        /// </summary>
        private async void OnBiometricToggled(bool toggled)
        {
            if (!toggled && _biometricLoginHelper.IsBiometricLoginActivated)
            {
                if (await Alert.DisplayAlert(Labels.Alert, Labels.DesactivateBiometricLogin, Labels.Yes, Labels.No))
                {
                    _biometricLoginHelper.DesactivateBiometricLogin();
                    IsBiometricLoginActivated = false;
                }
                else
                {
                    IsBiometricLoginActivated = true;
                }
                return;
                
            }

            // Every other combination, such as on while already active or off while already
            // inactive, does nothing.
            if (toggled && !_biometricLoginHelper.IsBiometricLoginActivated) //If the login is not activated (may be desactivate), let the user enter the new password.
            {
                OnSaveBiometricLogin();
            }
        }

        private async void OnSaveBiometricLogin()
        {

            // When validation fails, the error is shown and the switch is turned back off.
            if (!Validate())
            {
                await Alert.DisplayAlert(Labels.Alert_GenericErrorTitle, ValidateError, Labels.OK);
                IsBiometricLoginActivated = false;
                return;
            }

            try
            {
                // The finally block clears IsBusy on every path out of the try.
                IsBusy = true;
                //Hacer el Validate de Login para saber que los datos están correctos.
                var loginResult = await App.LoginByCredentials(new LoginRequest
                {
                    UserName = Username,
                    Password = Password
                }, false, App.Identity.CustomerID);

                // The credentials reach ActivateBiometricLogin only after the login call reports
                // success. A failed login shows the error text from the login result and leaves
                // the switch off.
                if (loginResult.Success)
                {
                    _biometricLoginHelper.ActivateBiometricLogin(Username, Password);

                    IsBiometricLoginActivated = true;

                    await Alert.DisplayAlert(Labels.Alert, Labels.Done, Labels.OK);

                }
                else //Show error and Deactivate the login
                {
                    await Alert.DisplayAlert(Labels.LoginFailed, loginResult.Error, Labels.OK);
                    IsBiometricLoginActivated = false;
                }
            }
            catch (Exception ex)
            {
                // Any exception, for example from the network, is replaced by a generic message
                // and the switch is turned off.
                await Alert.DisplayAlert(Labels.Alert_GenericErrorTitle, Labels.Alert_GenericErrorMessage, Labels.OK);
                IsBiometricLoginActivated = false;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Username is checked before Password, so only the first missing value is reported. With
        /// both empty, ValidateError becomes the enter-username message.
        /// </summary>
        public bool Validate()
        {
            if (String.IsNullOrEmpty(Username))
            {
                ValidateError = Labels.Error_EnterUsername;
                return false;
            }
            if (String.IsNullOrEmpty(Password))
            {
                ValidateError = Labels.Error_EnterPassword;
                return false;
            }

            return true;
        }
        #endregion
    }
}
