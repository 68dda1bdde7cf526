using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Input;
using CyvaLio.Styles;
using Xamarin.Forms;

namespace CyvaLio.Controls
{
    public class FloatLabelEntry : Entry
    {
    }

    /// <summary>
    /// An entry that, once ValidateEntry is on, shows its placeholder in the danger colour while
    /// its text does not match ValidateRegex.
    /// </summary>
    public class FloatLabelCustomEntry : Entry
    {
        public static readonly BindableProperty ValidateEntryProperty = BindableProperty.Create(nameof(ValidateEntry), typeof(bool), typeof(FloatLabelCustomEntry), false,
            propertyChanged: (b, o, n) => ((FloatLabelCustomEntry)b).Validate());

        public FloatLabelCustomEntry()
        {
            TextChanged += (s, e) => Validate();
        }

        public bool ValidateEntry
        {
            get => (bool)GetValue(ValidateEntryProperty);
            set => SetValue(ValidateEntryProperty, value);
        }

        public string ValidateRegex { get; set; }

        public bool IsValid => string.IsNullOrEmpty(ValidateRegex) || Regex.IsMatch(Text ?? string.Empty, ValidateRegex);

        void Validate()
        {
            if (ValidateEntry)
            {
                PlaceholderColor = IsValid ? Colors.TextDarkHint : Colors.Danger;
            }
        }
    }

    /// <summary>
    /// A picker of ItemsSource shown through ItemDisplayPath. A pick runs OnItemSelectedCommand
    /// with the item; once ValidatePicker is on, a required picker with nothing picked shows its
    /// title in the danger colour.
    /// </summary>
    public class FloatCustomLabelPicker : Picker
    {
        public static readonly BindableProperty SelectedValueProperty = BindableProperty.Create(nameof(SelectedValue), typeof(object), typeof(FloatCustomLabelPicker),
            propertyChanged: (b, o, n) => ((FloatCustomLabelPicker)b).Select(n));
        public static readonly BindableProperty OnItemSelectedCommandProperty = BindableProperty.Create(nameof(OnItemSelectedCommand), typeof(ICommand), typeof(FloatCustomLabelPicker));
        public static readonly BindableProperty ValidatePickerProperty = BindableProperty.Create(nameof(ValidatePicker), typeof(bool), typeof(FloatCustomLabelPicker), false,
            propertyChanged: (b, o, n) => ((FloatCustomLabelPicker)b).Validate());
        public static readonly BindableProperty IsReadOnlyProperty = BindableProperty.Create(nameof(IsReadOnly), typeof(bool), typeof(FloatCustomLabelPicker), false,
            propertyChanged: (b, o, n) => ((FloatCustomLabelPicker)b).IsEnabled = !(bool)n);

        public FloatCustomLabelPicker()
        {
            SelectedIndexChanged += (s, e) =>
            {
                Validate();
                if (SelectedItem != null && OnItemSelectedCommand != null && OnItemSelectedCommand.CanExecute(SelectedItem))
                {
                    OnItemSelectedCommand.Execute(SelectedItem);
                }
            };
            // New items clear the selection once this has run, so the value is looked up after.
            PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(ItemsSource))
                    Device.BeginInvokeOnMainThread(() => { if (SelectedValue != null) Select(SelectedValue); });
            };
        }

        public string Placeholder
        {
            get => Title;
            set => Title = value;
        }

        public string ItemDisplayPath
        {
            set => ItemDisplayBinding = new Binding(value);
        }

        public object SelectedValue
        {
            get => GetValue(SelectedValueProperty);
            set => SetValue(SelectedValueProperty, value);
        }

        public ICommand OnItemSelectedCommand
        {
            get => (ICommand)GetValue(OnItemSelectedCommandProperty);
            set => SetValue(OnItemSelectedCommandProperty, value);
        }

        public bool ValidatePicker
        {
            get => (bool)GetValue(ValidatePickerProperty);
            set => SetValue(ValidatePickerProperty, value);
        }

        public bool IsRequired { get; set; }

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        /// <summary>
        /// Selects the item the value names: the item itself, or the item whose text is the value
        /// (a country or region code).
        /// </summary>
        void Select(object value)
        {
            SelectedItem = ItemsSource?.Cast<object>().FirstOrDefault(i => Equals(i, value) || Equals(i?.ToString(), value)) ?? value;
        }

        void Validate()
        {
            if (ValidatePicker)
            {
                TitleColor = IsRequired && SelectedItem == null ? Colors.Danger : Colors.TextDarkHint;
            }
        }
    }

    public class ListPickerItem
    {
        public string Description { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// A picker of ListPickerItems that shows their Description; SelectedValue is the Value of
    /// the picked one.
    /// </summary>
    public class ListPicker : Picker
    {
        public static readonly BindableProperty SelectedValueProperty = BindableProperty.Create(nameof(SelectedValue), typeof(string), typeof(ListPicker),
            propertyChanged: (b, o, n) => ((ListPicker)b).Select((string)n));

        public ListPicker()
        {
            ItemDisplayBinding = new Binding(nameof(ListPickerItem.Description));
            SelectedIndexChanged += (s, e) => SelectedValue = (SelectedItem as ListPickerItem)?.Value;
        }

        public string SelectedValue
        {
            get => (string)GetValue(SelectedValueProperty);
            set => SetValue(SelectedValueProperty, value);
        }

        void Select(string value)
        {
            SelectedItem = ItemsSource?.OfType<ListPickerItem>().FirstOrDefault(i => i.Value == value);
        }
    }

    /// <summary>
    /// Colours that only a renderer could apply are kept as properties.
    /// </summary>
    public class CustomSearchBar : SearchBar
    {
        public Color SearchBarIconColor { get; set; }
        public Color TextFieldBackgroundColor { get; set; }
    }

    /// <summary>
    /// A tappable box with a text. Every change of IsChecked, by a tap or by code, runs
    /// CheckedChangeCommand with the new state.
    /// </summary>
    public class Checkbox : ContentView
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(Checkbox), false,
            propertyChanged: (b, o, n) => ((Checkbox)b).OnCheckedChanged((bool)n));

        readonly Image _box = new Image { Source = Icons.CheckboxOff, WidthRequest = Layouts.IconSize, HeightRequest = Layouts.IconSize };
        readonly LabelDarkPrimary _text = new LabelDarkPrimary { VerticalOptions = LayoutOptions.Center };

        public Checkbox()
        {
            Content = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { _box, _text } };
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => IsChecked = !IsChecked;
            GestureRecognizers.Add(tap);
        }

        public string Text
        {
            get => _text.Text;
            set => _text.Text = value;
        }

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public ICommand CheckedChangeCommand { get; set; }

        void OnCheckedChanged(bool isChecked)
        {
            _box.Source = isChecked ? Icons.CheckboxOn : Icons.CheckboxOff;
            if (CheckedChangeCommand != null && CheckedChangeCommand.CanExecute(isChecked))
            {
                CheckedChangeCommand.Execute(isChecked);
            }
        }
    }

    /// <summary>
    /// A slider that stops on whole steps. Each new step runs ValueChangedCommand with the step;
    /// the end of a drag runs PanStatusCommand.
    /// </summary>
    public class SliderStepper : Slider
    {
        public static readonly BindableProperty ValueChangedCommandProperty = BindableProperty.Create(nameof(ValueChangedCommand), typeof(ICommand), typeof(SliderStepper));
        public static readonly BindableProperty PanStatusCommandProperty = BindableProperty.Create(nameof(PanStatusCommand), typeof(ICommand), typeof(SliderStepper));

        double _step;

        public SliderStepper()
        {
            ValueChanged += (s, e) =>
            {
                var step = System.Math.Round(e.NewValue);
                if (step != e.NewValue)
                {
                    // Snaps to the step, which raises ValueChanged again with the step itself.
                    Value = step;
                }
                else if (step != _step)
                {
                    _step = step;
                    ValueChangedCommand?.Execute(step);
                }
            };
            DragCompleted += (s, e) => PanStatusCommand?.Execute(null);
        }

        public ICommand ValueChangedCommand
        {
            get => (ICommand)GetValue(ValueChangedCommandProperty);
            set => SetValue(ValueChangedCommandProperty, value);
        }

        public ICommand PanStatusCommand
        {
            get => (ICommand)GetValue(PanStatusCommandProperty);
            set => SetValue(PanStatusCommandProperty, value);
        }
    }

    /// <summary>
    /// A list that runs LoadMoreCommand when its last item appears.
    /// </summary>
    public class LazyListView : ListView
    {
        public static readonly BindableProperty LoadMoreCommandProperty = BindableProperty.Create(nameof(LoadMoreCommand), typeof(ICommand), typeof(LazyListView));

        public LazyListView() : base(ListViewCachingStrategy.RecycleElement)
        {
            ItemAppearing += (s, e) =>
            {
                var items = ItemsSource as IList;
                if (items != null && items.Count > 0 && e.Item == items[items.Count - 1] && LoadMoreCommand != null && LoadMoreCommand.CanExecute(null))
                {
                    LoadMoreCommand.Execute(null);
                }
            };
        }

        public ICommand LoadMoreCommand
        {
            get => (ICommand)GetValue(LoadMoreCommandProperty);
            set => SetValue(LoadMoreCommandProperty, value);
        }
    }
}
