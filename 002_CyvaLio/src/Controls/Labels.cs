using CyvaLio.Styles;
using Xamarin.Forms;

namespace CyvaLio.Controls
{
    /// <summary>
    /// The base of the app's labels, so the implicit font style of App reaches all of them.
    /// </summary>
    public class LabelBase : Label
    {
        public LabelBase()
        {
        }

        public LabelBase(string text)
        {
            Text = text;
        }
    }

    /// <summary>
    /// Dark text in the medium size. Like the other labels it takes the colours and sizes of the
    /// moment it is built.
    /// </summary>
    public class LabelDarkPrimary : LabelBase
    {
        public LabelDarkPrimary() : this(null)
        {
        }

        public LabelDarkPrimary(string text) : base(text)
        {
            TextColor = Colors.TextDarkPrimary;
            FontSize = Fonts.MediumSize;
        }
    }

    public class LabelDarkSecondary : LabelBase
    {
        public LabelDarkSecondary() : this(null)
        {
        }

        public LabelDarkSecondary(string text) : base(text)
        {
            TextColor = Colors.TextDarkSecondary;
            FontSize = Fonts.SmallSize;
        }
    }

    public class LabelDarkHint : LabelBase
    {
        public LabelDarkHint()
        {
            TextColor = Colors.TextDarkHint;
            FontSize = Fonts.SmallSize;
        }
    }

    public class LabelLightPrimary : LabelBase
    {
        public static readonly BindableProperty RefreshTextProperty = BindableProperty.Create(nameof(RefreshText), typeof(bool), typeof(LabelLightPrimary), false,
            propertyChanged: (b, o, n) =>
            {
                // Turning it on makes the label read its text again.
                if ((bool)n)
                {
                    ((LabelLightPrimary)b).OnPropertyChanged(TextProperty.PropertyName);
                }
            });

        public LabelLightPrimary()
        {
            TextColor = Colors.TextLightPrimary;
            FontSize = Fonts.MediumSize;
        }

        public bool RefreshText
        {
            get => (bool)GetValue(RefreshTextProperty);
            set => SetValue(RefreshTextProperty, value);
        }
    }
}
