/*
 * Builds the entries of a settings screen, each pairing a localized name and description with a
 * command that opens a settings page or, for the avatar entry, an action sheet for removing or
 * replacing the profile picture. The constructor fills the list in a fixed order. It adds the
 * payments entry only when App.Identity.IsAmericaCustomer() returns true, and it inserts a
 * biometric login entry when the biometric service reports it is available. Setting ItemSelected
 * or invoking SelectedItemCommand runs the chosen entry's command. Avatar changes set
 * IsUpdatingAvatar while they run and send an "AvatarUpdated" message through MessagingCenter when
 * they succeed.
 */
using System;
using CyvaLio.Views.Settings;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using CyvaLio.Localization.Resources;
using CyvaLio.Services.Biometric;
using CyvaLio.Services.Settings;
using CyvaLio.Helpers;
using CyvaLio.Utilities;
using CyvaLio.Models.Settings;
using CyvaLio.Services.ImageCropper;
using System.IO;

namespace CyvaLio.ViewModels
{
    class SettingsViewModel : ViewModelBase
    {
        bool _isUpdatingAvatar;
        /// <summary>
        /// Raises a change notification only when the value actually differs, so repeated sets to
        /// the same value stay silent.
        /// </summary>
        public bool IsUpdatingAvatar
        {
            get
            {
                return _isUpdatingAvatar;
            }
            set
            {
                if (value != _isUpdatingAvatar)
                {
                    _isUpdatingAvatar = value;
                    OnPropertyChanged("IsUpdatingAvatar");
                }
            }
        }

        SettingTrigerModel _itemSelected;
        /// <summary>
        /// Assigning an entry here runs its command at once. Assigning null only raises the
        /// notification.
        /// </summary>
        public SettingTrigerModel ItemSelected 
        { 
            get 
            {
                return this._itemSelected;
            }
            set
            {
                this._itemSelected = value;
                this.OnPropertyChanged("ItemSelected");
                if (value != null)
                {
                    this.SettingSelected(this._itemSelected);
                }
            }
        }

        /// <summary>
        /// The entry's command runs only when CanExecute(null) returns true. A null item does
        /// nothing.
        /// </summary>
        void SettingSelected(SettingTrigerModel item)
        {
            if (item == null) { return; }

            if (item.Action.CanExecute(null))
            {
                item.Action.Execute(null);
            }
        }

		ObservableCollection<SettingTrigerModel> _settingsList;
		public ObservableCollection<SettingTrigerModel> SettingsList 
		{
			get { return this._settingsList; } 
			set
			{
				this._settingsList = value;
				this.OnPropertyChanged("SettingsList");
			}
		}

		public Command SelectedItemCommand { get; set; }

		/// <summary>
		/// Handles SelectedItemCommand. The type test uses exact equality, so only objects whose
		/// runtime type is exactly SettingTrigerModel get their command run. Unlike
		/// SettingSelected, it does not consult CanExecute. Any exception, including one from a
		/// null parameter reaching GetType, ends in the catch and is shown as an alert.
		/// </summary>
		async void OnItemSelected(object param)
		{
			try
			{
				if (param.GetType() == typeof(SettingTrigerModel))
				{
					var setting = param as SettingTrigerModel;
					if (setting == null) { return; }
					setting.Action.Execute(null);
				}
			}
			catch (Exception ex)
			{
				await this.Alert.DisplayAlert("Error", ex.Message, "Ok");
			}
        }

        public SettingsViewModel(Page context) : base(context)
        {
            // IsBusy stays true while the list is built and drops back to false at the end of the
            // constructor.
            this.IsBusy = true;

			// OnItemSelected is async void, so the command returns before any error alert has
			// finished showing.
			this.SelectedItemCommand = new Command((param) => {
				this.OnItemSelected(param);
			});
            this.SettingsList = new ObservableCollection<SettingTrigerModel>();

            SettingsList.Add(new SettingTrigerModel
            {
                Name = CyvaLio.Localization.Resources.Labels.Avatar,
                Parameters = CyvaLio.Localization.Resources.Labels.ManageProfilePicture,
                Action = new Command((obj) =>
                {
                    this.PresentAvatarOptions();
                }),
            });
            SettingsList.Add(new SettingTrigerModel
            {
                Name = CyvaLio.Localization.Resources.Labels.Addresses,
                Parameters = CyvaLio.Localization.Resources.Labels.AddOrEditSavedAddress,
                Action = new Command((obj) =>
                {
                    Navigation.PushAsync(new ManageAddressesView());
                }),
            });
            // This condition changes the positions of every later entry, and that shifts where the
            // biometric entry lands below.
            if (App.Identity.IsAmericaCustomer())
            {
                SettingsList.Add(new SettingTrigerModel
                {
                    Name = CyvaLio.Localization.Resources.Labels.Payments,
                    Parameters = CyvaLio.Localization.Resources.Labels.ManageSavedPayementMethods,
                    Action = new Command((obj) =>
                    {
                        Navigation.PushAsync(new ManagePaymentMethodsView());
                    }),
                });
            }
            SettingsList.Add(new SettingTrigerModel
            {
                Name = CyvaLio.Localization.Resources.Labels.PushNotifications,
                Parameters = CyvaLio.Localization.Resources.Labels.ManagePushNotifications,
                Action = new Command((obj) =>
                {
                    Navigation.PushAsync(new Views.Settings.PushNotifications.PushNotificationsView());
                }),
            });
            SettingsList.Add(new SettingTrigerModel
            {
                Name = CyvaLio.Localization.Resources.Labels.DisplaySettings,
                Parameters = CyvaLio.Localization.Resources.Labels.ManageDisplaySettings,
                Action = new Command((obj) =>
                {
                    Navigation.PushAsync(new Views.Settings.Display.ManageDisplayView());
                }),
            });
            SettingsList.Add(new SettingTrigerModel
            {
                Name = CyvaLio.Localization.Resources.Labels.Privacy,
                Parameters = CyvaLio.Localization.Resources.Labels.ManagePrivacyPreference,
                Action = new Command((obj) =>
                {
                    Navigation.PushAsync(new ManagePrivacyView());
                }),
            });
            SettingsList.Add(new SettingTrigerModel
            {
                Name = CyvaLio.Localization.Resources.Labels.Commissions,
                Parameters = CyvaLio.Localization.Resources.Labels.ChooseCommissionType,
                Action = new Command((obj) =>
                {
                    Navigation.PushAsync(new ManageCommissionsView());
                }),
            });
            // The About entry sets no Parameters, so its description is left unset.
            SettingsList.Add(new SettingTrigerModel
            {
                Name = CyvaLio.Localization.Resources.Labels.About,
                Action = new Command((obj) =>
                {
                    Navigation.PushAsync(new AboutView());
                }),
            });


            /// Biometric Option
            var biometricService = DependencyService.Get<IBiometricAuthentication>();
            // Init is called before IsAvailable and BiometricType are read.
            biometricService.Init();
            // The name picks Login_FaceID for FaceID, Login_TouchID for TouchID, and
            // Login_Fingerprint for any other type. The description formats the literal "FaceID"
            // or "TouchID" into ActiveBiometricLogin, or Login_Fingerprint otherwise.
            if (biometricService.IsAvailable)
            {
                // Index 4 is counted after the fixed entries are added. Without payments the order
                // is Avatar, Addresses, PushNotifications, DisplaySettings, Privacy, so the
                // biometric entry goes in before Privacy. With payments, index 4 is
                // DisplaySettings, so it goes in before that instead.
                SettingsList.Insert(4, new SettingTrigerModel()
                {
                    Name = biometricService.BiometricType == BiometricType.FaceID ? Labels.Login_FaceID : biometricService.BiometricType == BiometricType.TouchID ? Labels.Login_TouchID : Labels.Login_Fingerprint,
                    Parameters = string.Format(Labels.ActiveBiometricLogin, biometricService.BiometricType == BiometricType.FaceID ? "FaceID" : biometricService.BiometricType == BiometricType.TouchID ? "TouchID" : Labels.Login_Fingerprint),
                    Action = new Command((obj) =>
                    {
                        Navigation.PushAsync(new Views.Settings.ManageBoimetricLogin());
                    }),
                });
            }

            this.IsBusy = false;

        }


        /// <summary>
        /// Shows an action sheet with Cancel, a destructive "remove" choice and a "change" choice,
        /// then compares the returned text against those labels. Cancel, or any other result,
        /// matches neither branch.
        /// </summary>
        public async void PresentAvatarOptions()
        {
            var action = await Alert.DisplayActionSheet(Labels.SetProfilePicture, Labels.Cancel, Labels.RemoveCurrentPhoto, Labels.ChangePhoto);


            // The work after the action sheet is moved to the main thread because it updates bound
            // properties and shows further alerts.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (action == Labels.RemoveCurrentPhoto)
                {
                    // In the remove path, the busy flag is set before the removal is awaited and
                    // cleared by the reset at the end of this block.
                    this.IsUpdatingAvatar = true;

                    try
                    {

                        await AvatarHelper.RemoveAvatar();


                        // Listeners subscribed to "AvatarUpdated" with this view model as sender
                        // are told that the picture changed. This happens only after the removal
                        // completes without throwing.
                        MessagingCenter.Send(this, "AvatarUpdated");

                        await this.Alert.DisplayAlert(Labels.Done, Labels.AvatarImageUpdated, Labels.OK);

                    }
                    catch (Exception ex)
                    {
                        await this.Alert.DisplayAlert(ex.Message, Labels.Error_AvatarPhoto, Labels.OK);
                    }
                }

                else if (action == Labels.ChangePhoto)
                {
                    try
                    {
                        // Configures a rectangular cropper with localized titles for the source
                        // choice. Success receives the file path of the chosen image, and the
                        // failure callback receives a show-or-not flag and an error text.
                        var cropper = new ImageCropper()
                        {
                            CropShape = CropShapeType.Rect,
                            SelectSourceTitle = Labels.SelectSource,
                            TakePhotoTitle = Labels.TakePhoto,
                            PhotoLibraryTitle = Labels.ChooseFromLibrary,
                            Success = async (imagePath) =>
                            {
                                // The Success callback sets its own busy flag because the cropper
                                // calls it later, after the reset at the end of the enclosing
                                // block has already run.
                                IsUpdatingAvatar = true;

                                try
                                {
                                    Console.WriteLine(imagePath);
                                    using (var tempFileStream = File.Open(imagePath, FileMode.Open))
                                    {
                                        // The whole file is read into one byte array sized from
                                        // the stream length, and those bytes are handed to
                                        // AvatarHelper.SetNewAvatar.
                                        var imageBytes = new byte[tempFileStream.Length];

                                        tempFileStream.Read(imageBytes, 0, (int)tempFileStream.Length);

                                        await AvatarHelper.SetNewAvatar(imageBytes);

                                        MessagingCenter.Send(this, "AvatarUpdated");

                                        await Alert.DisplayAlert(Localization.Resources.Labels.Done, Localization.Resources.Labels.AvatarImageUpdated, Localization.Resources.Labels.OK);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    await Alert.DisplayAlert(ex.Message, Localization.Resources.Labels.Error_AvatarUpdatePhoto, Localization.Resources.Labels.OK);
                                }
                                finally
                                {
                                    // Whether the upload succeeds or fails, the flag is cleared
                                    // here.
                                    IsUpdatingAvatar = false;
                                }


                            },
                            Faiure = async (showError, error) =>
                            {
                                // The error is always written to the console, but an alert is
                                // shown only when the cropper asks for one.
                                Console.WriteLine(error);
                                if (showError)
                                    await Alert.DisplayAlert(Localization.Resources.Labels.Error, error, Localization.Resources.Labels.OK);
                            }
                        };

                        // Show only starts the picking and cropping flow. The result arrives later
                        // through the Success or failure callback.
                        cropper.Show(this.Alert, null);
                    }
                    catch (Exception ex)
                    {
                        await Alert.DisplayAlert(ex.Message, Localization.Resources.Labels.Error_AvatarUpdatePhoto, Localization.Resources.Labels.OK);
                    }
                }

                // This runs for every action-sheet result. In the change path it runs as soon as
                // Show returns, before any image is chosen.
                this.IsUpdatingAvatar = false;
            });

        }

    }
}
