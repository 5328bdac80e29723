// Stand-in for Xamarin.Forms: layouts and views as plain properties and events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms.Layouts;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public abstract class Layout : View
    {
        public Thickness Padding { get; set; }

        public IReadOnlyList<Element> Children => LogicalChildren;
    }

    [ContentProperty("Children")]
    public abstract class Layout<T> : Layout where T : View
    {
        readonly ElementCollection<T> _children;

        protected Layout()
        {
            _children = new ElementCollection<T>(this);
        }

        public new IList<T> Children => _children;

        internal override IEnumerable<Element> Items() => _children;
    }

    /// <summary>
    /// Orientation and Spacing are stored but never read. Children are placed by
    /// VisualElement.Layout, which stacks nothing and gives each child the parent's bounds.
    /// </summary>
    public class StackLayout : Layout<View>
    {
        public StackOrientation Orientation { get; set; }
        public double Spacing { get; set; } = 6;
    }

    public class FlexLayout : Layout<View>
    {
        public FlexJustify JustifyContent { get; set; }
    }

    public class AbsoluteLayout : Layout<View>
    {
        /// <summary>
        /// Both setters only store the value among the attached values, which this stub never
        /// reads, so bounds and flags do not place children as in Xamarin.Forms.
        /// </summary>
        public static void SetLayoutBounds(BindableObject bindable, Rectangle bounds) => bindable.Attached["LayoutBounds"] = bounds;
        public static void SetLayoutFlags(BindableObject bindable, AbsoluteLayoutFlags flags) => bindable.Attached["LayoutFlags"] = flags;
    }

    public class RowDefinition
    {
        public GridLength Height { get; set; } = GridLength.Star;
    }

    public class ColumnDefinition
    {
        public GridLength Width { get; set; } = GridLength.Star;
    }

    public class Grid : Layout<View>
    {
        public IList<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();
        public IList<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();
        /// <summary>
        /// As with AbsoluteLayout, row and column are only stored, and the row and column
        /// definitions do not place children either.
        /// </summary>
        public static void SetRow(BindableObject bindable, int value) => bindable.Attached["Row"] = value;
        public static void SetColumn(BindableObject bindable, int value) => bindable.Attached["Column"] = value;
    }

    [ContentProperty("Content")]
    public class ContentView : Layout
    {
        View _content;

        public View Content
        {
            get => _content;
            set => _content = Adopt(value);
        }

        internal override IEnumerable<Element> Items() => new Element[] { _content };
    }

    public class Span : Element
    {
        public string Text { get; set; }
        public Color TextColor { get; set; } = Color.Default;
        public TextDecorations TextDecorations { get; set; }
        public IList<IGestureRecognizer> GestureRecognizers { get; } = new List<IGestureRecognizer>();
    }

    [ContentProperty("Spans")]
    public class FormattedString : Element
    {
        public IList<Span> Spans { get; } = new List<Span>();
    }

    [ContentProperty("Text")]
    public class Label : View
    {
        public string Text { get; set; }
        public Color TextColor { get; set; } = Color.Default;
        public double FontSize { get; set; } = 14;
        public string FontFamily { get; set; }
        public FontAttributes FontAttributes { get; set; }
        public TextAlignment HorizontalTextAlignment { get; set; }
        public TextDecorations TextDecorations { get; set; }
        FormattedString _formattedText;

        public FormattedString FormattedText
        {
            get => _formattedText;
            set
            {
                _formattedText = value;
                foreach (var span in value?.Spans ?? new List<Span>())
                {
                    span.Parent = this;
                }
            }
        }

        internal override IEnumerable<Element> Items() => _formattedText?.Spans ?? base.Items();
    }

    public class Button : View
    {
        public event EventHandler Clicked;

        public string Text { get; set; }
        public Color TextColor { get; set; } = Color.Default;
        public double FontSize { get; set; } = 14;
        public string FontFamily { get; set; }
        public Color BorderColor { get; set; } = Color.Default;
        public double BorderWidth { get; set; }
        public int CornerRadius { get; set; }
        public Thickness Padding { get; set; }

        public void SendClicked()
        {
            if (IsEnabled)
            {
                Clicked?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public class ImageSource
    {
        public string File { get; set; }

        public static implicit operator ImageSource(string file) => new ImageSource { File = file };
    }

    public class Image : View
    {
        public ImageSource Source { get; set; }
    }

    public class ValueChangedEventArgs : EventArgs
    {
        public ValueChangedEventArgs(double oldValue, double newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public double OldValue { get; }
        public double NewValue { get; }
    }

    public class Slider : View
    {
        double _value;

        public event EventHandler<ValueChangedEventArgs> ValueChanged;

        public double Minimum { get; set; }
        public double Maximum { get; set; } = 1;
        public Color ThumbColor { get; set; } = Color.Default;
        public Color MinimumTrackColor { get; set; } = Color.Default;
        public Color MaximumTrackColor { get; set; } = Color.Default;

        public double Value
        {
            get => _value;
            set
            {
                var old = _value;
                // Later changes to Minimum or Maximum do not re-clamp Value, while Xamarin.Forms
                // coerces Value into the new range.
                _value = Math.Clamp(value, Minimum, Math.Max(Minimum, Maximum));
                if (old != _value)
                {
                    ValueChanged?.Invoke(this, new ValueChangedEventArgs(old, _value));
                    OnPropertyChanged();
                }
            }
        }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string oldTextValue, string newTextValue)
        {
            OldTextValue = oldTextValue;
            NewTextValue = newTextValue;
        }

        public string OldTextValue { get; }
        public string NewTextValue { get; }
    }

    public class Editor : View
    {
        string _text;

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public string Placeholder { get; set; }
        public Color PlaceholderColor { get; set; } = Color.Default;
        public Color TextColor { get; set; } = Color.Default;
        public double FontSize { get; set; } = 14;
        public string FontFamily { get; set; }
        public FontAttributes FontAttributes { get; set; }

        public string Text
        {
            get => _text;
            set
            {
                var old = _text;
                _text = value;
                // TextChanged is raised on every assignment, even of the same text, whereas
                // Xamarin.Forms raises it only when the text changes.
                TextChanged?.Invoke(this, new TextChangedEventArgs(old, value));
            }
        }
    }

    public class Cell : Element
    {
    }

    [ContentProperty("View")]
    public class ViewCell : Cell
    {
        public View View { get; set; }
    }

    public class DataTemplate
    {
        readonly Func<object> _create;

        public DataTemplate(Func<object> loadTemplate)
        {
            _create = loadTemplate;
        }

        public object CreateContent() => _create();
    }

    public class ListView : View
    {
        IEnumerable _itemsSource;
        object _header, _footer;
        List<View> _cells = new List<View>();

        public bool HasUnevenRows { get; set; }
        public SeparatorVisibility SeparatorVisibility { get; set; }
        public DataTemplate ItemTemplate { get; set; }

        public object Header
        {
            get => _header;
            set => _header = Adopt(value as Element) ?? value;
        }

        public object Footer
        {
            get => _footer;
            set => _footer = Adopt(value as Element) ?? value;
        }

        public IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                if (_itemsSource is INotifyCollectionChanged old)
                {
                    old.CollectionChanged -= ItemsChanged;
                }
                _itemsSource = value;
                if (value is INotifyCollectionChanged items)
                {
                    items.CollectionChanged += ItemsChanged;
                }
                ItemsChanged(this, null);
            }
        }

        void ItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _cells = (_itemsSource?.Cast<object>() ?? Enumerable.Empty<object>()).Select(item =>
            {
                // Every change rebuilds all cells. ItemTemplate must already be set and must
                // return a ViewCell before a non-empty ItemsSource is assigned, or this throws,
                // whereas Xamarin.Forms falls back to text cells when no template is set.
                var cell = (ViewCell)ItemTemplate.CreateContent();
                var view = Adopt(cell.View);
                view.BindingContext = item;
                return view;
            }).ToList();
        }

        internal override IEnumerable<Element> Items() => new[] { _header as Element }.Concat(_cells).Concat(new[] { _footer as Element });
    }
}
