using CyvaLio.Styles;
using Xamarin.Forms;

namespace CyvaLio.Controls
{
    /// <summary>
    /// A frame with its own radius at each corner. Only a renderer could draw the corners; none
    /// runs here, so they are kept as properties.
    /// </summary>
    public class CustomFrame : Frame
    {
        public float TopLeftCornerRadius { get; set; }
        public float TopRightCornerRadius { get; set; }
        public float BottomLeftCornerRadius { get; set; }
        public float BottomRightCornerRadius { get; set; }
    }

    /// <summary>
    /// An image with a rounded border, kept as properties for a renderer.
    /// </summary>
    public class CustomImage : Image
    {
        public double BorderRadius { get; set; }
        public double BorderStroke { get; set; }
        public Color BorderColor { get; set; }
    }

    public class GenericImageIcon : Image
    {
    }

    /// <summary>
    /// A one-unit line in the divider colour.
    /// </summary>
    public class Divider : BoxView
    {
        public Divider()
        {
            HeightRequest = 1;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            Color = Colors.Divider;
        }
    }

    /// <summary>
    /// The title of a section of a list or a menu.
    /// </summary>
    public class SectionDivider : ContentView
    {
        readonly LabelDarkSecondary _title = new LabelDarkSecondary { FontAttributes = FontAttributes.Bold };
        string _text;
        bool _isUpercased;

        public SectionDivider()
        {
            _title.Margin = new Thickness(Layouts.Margin, Layouts.PaddingVertical);
            Content = _title;
        }

        public string Title
        {
            get => _text;
            set
            {
                _text = value;
                UpdateTitle();
            }
        }

        public bool IsUpercased
        {
            get => _isUpercased;
            set
            {
                _isUpercased = value;
                UpdateTitle();
            }
        }

        public double FontSize
        {
            get => _title.FontSize;
            set => _title.FontSize = value;
        }

        public Color TextColor
        {
            get => _title.TextColor;
            set => _title.TextColor = value;
        }

        public Thickness TitleMargin
        {
            get => _title.Margin;
            set => _title.Margin = value;
        }

        void UpdateTitle()
        {
            _title.Text = IsUpercased ? _text?.ToUpperInvariant() : _text;
        }
    }

    /// <summary>
    /// A ring that fills to Progress percent around Text. No renderer draws it here; it keeps its
    /// values.
    /// </summary>
    public class CircleProgressBar : View
    {
        public static readonly BindableProperty ProgressProperty = BindableProperty.Create(nameof(Progress), typeof(double), typeof(CircleProgressBar), 0d);
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(CircleProgressBar));

        public double Progress
        {
            get => (double)GetValue(ProgressProperty);
            set => SetValue(ProgressProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color ProgressColor { get; set; }
        public Color BackColor { get; set; }
        public double BarWidth { get; set; }
    }
}
