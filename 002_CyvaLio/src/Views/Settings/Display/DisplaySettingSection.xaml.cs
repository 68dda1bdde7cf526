/*
 * Builds a settings row in code, with a title and a switch side by side on top and an optional
 * subtitle below spanning the full width. The bindable property callbacks write new values
 * straight into the child controls. The constructor creates those controls first, so they exist
 * before a binding can fire. Toggle changes reach callers only through ToggledCommand, which hooks
 * the switch's Toggled event to a command.
 */
using CyvaLio.Controls;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace CyvaLio.Views.Settings.Display
{
    public class DisplaySettingSection : Grid
    {
        #region Commands
        public static readonly BindableProperty ToggledCommandProperty = BindableProperty.Create("ToggledCommand", typeof(Command), typeof(DisplaySettingSection), propertyChanged: (s, o, n) =>
        {
            if (!(s is DisplaySettingSection i))
                return;

            // The behavior turns each Toggled event into a call to the command, passing the event
            // args' Value (the new on/off state) as the command parameter.
            i.switchSetting.Behaviors.Add(new Xamarin.Forms.BehaviorsPack.EventToCommandBehavior
            {
                EventName = "Toggled",
                EventArgsPropertyPath = "Value",
                Command = (Command)n
            });
        });
        public Command ToggledCommand
        {
            get { return (Command)GetValue(ToggledCommandProperty); }
            set { SetValue(ToggledCommandProperty, value); }
        }
        #endregion

        #region Bindings
        public static readonly BindableProperty IsSwitchToggledProperty = BindableProperty.Create("IsSwitchToggled", typeof(bool), typeof(DisplaySettingSection), false, propertyChanged: (s, o, n) =>
        {
            if (!(s is DisplaySettingSection i))
                return;
            // Changes flow from the property to the switch only; the user's toggles are reported
            // through ToggledCommand, not written back here.
            i.switchSetting.IsToggled = (bool)n;
        });
        public bool IsSwitchToggled
        {
            get { return (bool)GetValue(IsSwitchToggledProperty); }
            set { SetValue(IsSwitchToggledProperty, value); }
        }
        #endregion

        #region Properties
        public static BindableProperty TitleProperty = BindableProperty.Create("Title", typeof(string), typeof(DisplaySettingSection), string.Empty, propertyChanged: (s, o, n) =>
        {
            if (s is DisplaySettingSection i)
                i.titleLabel.Text = (string)n;
        });
        public static BindableProperty SubtitleProperty = BindableProperty.Create("Subtitle", typeof(string), typeof(DisplaySettingSection), string.Empty, propertyChanged: (s, o, n) =>
        {
            if (!(s is DisplaySettingSection i))
                return;

            // A null or empty subtitle returns early, leaving the label hidden and the second row
            // at zero height.
            if (string.IsNullOrEmpty(n as string))
                return;

            i.subtitleLabel.Text = (string)n;
            i.subtitleLabel.IsVisible = true;
        });

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        public string Subtitle
        {
            get { return (string)GetValue(SubtitleProperty); }
            set { SetValue(SubtitleProperty, value); }
        }
        public LabelDarkPrimary titleLabel { get; set; }
        public LabelDarkSecondary subtitleLabel { get; set; }
        public Switch switchSetting { get; set; }
        #endregion

        public DisplaySettingSection()
        {
            //Initialize controls
            titleLabel = new LabelDarkPrimary();
            // Stays hidden until a non-empty Subtitle arrives.
            subtitleLabel = new LabelDarkSecondary { IsVisible = false };
            switchSetting = new Switch();
            
            //Use the accent color for the switch on iOS
            if (Device.RuntimePlatform == Device.iOS)
                switchSetting.OnColor = Styles.Colors.ForegroundAccent;

            //Grid column config
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            // The star column gives the text all remaining width, and the auto column sizes to the
            // switch.
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            //Grid row config
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            //Append body
            Children.Add(titleLabel, 0, 1, 0, 1);
            // The arguments are left, right, top and bottom, so the subtitle spans both columns of
            // row 1 and can run beneath the switch.
            Children.Add(subtitleLabel, 0, 2, 1, 2);
            // The switch takes column 1 of row 0, beside the title.
            Children.Add(switchSetting, 1, 2, 0, 1);
            //Adjust spacing accordingly
            //padding between title & subtitle should be smaller
            RowSpacing = 0;
        }
    }
}
