// Stand-in for Xamarin.Forms: the element tree, bindings, effects, behaviors and gestures as plain properties and events.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms
{
    public abstract class BindableObject : INotifyPropertyChanged
    {
        object _bindingContext;
        readonly List<(PropertyInfo Target, string Path)> _bindings = new List<(PropertyInfo, string)>();
        INotifyPropertyChanged _source;
        bool _updating;

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler BindingContextChanged;

        internal Dictionary<string, object> Attached { get; } = new Dictionary<string, object>();

        public object BindingContext
        {
            get => _bindingContext ?? (this as Element)?.Parent?.BindingContext;
            set
            {
                _bindingContext = value;
                ApplyBindings();
            }
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            var binding = _bindings.FirstOrDefault(b => b.Target.Name == propertyName);
            var source = BindingContext?.GetType().GetProperty(binding.Path ?? "");
            if (binding.Target != null && !_updating && source?.CanWrite == true)
            {
                source.SetValue(BindingContext, binding.Target.GetValue(this));
            }
        }

        internal void SetBinding(PropertyInfo target, string path)
        {
            _bindings.Add((target, path));
            ApplyBindings();
        }

        internal void ApplyBindings()
        {
            var context = BindingContext;
            if (_source != null)
            {
                _source.PropertyChanged -= Source_PropertyChanged;
            }
            _source = context as INotifyPropertyChanged;
            if (_source != null && _bindings.Count > 0)
            {
                _source.PropertyChanged += Source_PropertyChanged;
            }
            foreach (var binding in _bindings)
            {
                Update(binding, context);
            }
            BindingContextChanged?.Invoke(this, EventArgs.Empty);
            if (this is Element element)
            {
                foreach (var child in element.LogicalChildren)
                {
                    if (child._bindingContext == null)
                    {
                        child.ApplyBindings();
                    }
                }
            }
        }

        void Update((PropertyInfo Target, string Path) binding, object context)
        {
            var source = context?.GetType().GetProperty(binding.Path);
            if (source == null)
            {
                return;
            }
            _updating = true;
            try
            {
                binding.Target.SetValue(this, source.GetValue(context));
            }
            finally
            {
                _updating = false;
            }
        }

        void Source_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            foreach (var binding in _bindings.Where(b => string.IsNullOrEmpty(e.PropertyName) || b.Path == e.PropertyName).ToList())
            {
                Update(binding, sender);
            }
        }
    }

    public class Element : BindableObject
    {
        Element _parent;

        public Element Parent
        {
            get => _parent;
            set
            {
                _parent = value;
                ApplyBindings();
            }
        }

        public string StyleId { get; set; }

        public ReadOnlyCollection<Element> LogicalChildren => Items().Where(c => c != null).ToList().AsReadOnly();

        internal virtual IEnumerable<Element> Items() => Enumerable.Empty<Element>();

        protected T Adopt<T>(T child) where T : Element
        {
            if (child != null)
            {
                child.Parent = this;
            }
            return child;
        }
    }

    public class ElementCollection<T> : Collection<T> where T : Element
    {
        readonly Element _owner;

        public ElementCollection(Element owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// Only inserts set Parent here. A removed item keeps this owner as its Parent, and an item
        /// placed by index replacement is never parented, whereas Xamarin.Forms clears the parent
        /// of a child removed from a layout.
        /// </summary>
        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            if (_owner != null)
            {
                item.Parent = _owner;
            }
        }
    }

    public class VisualElement : Element
    {
        double _width = -1, _height = -1;
        readonly ObservableCollection<Behavior> _behaviors = new ObservableCollection<Behavior>();

        public VisualElement()
        {
            // Only added behaviors are handled: a removed behavior never gets OnDetachingFrom,
            // which Xamarin.Forms calls on removal.
            _behaviors.CollectionChanged += (s, e) =>
            {
                foreach (Behavior behavior in e.NewItems ?? new Behavior[0])
                {
                    behavior.AttachTo(this);
                }
            };
        }

        public event EventHandler SizeChanged;

        public bool IsVisible { get; set; } = true;
        public bool IsEnabled { get; set; } = true;
        public double Opacity { get; set; } = 1;
        public double Scale { get; set; } = 1;
        public double TranslationX { get; set; }
        public double TranslationY { get; set; }
        public Color BackgroundColor { get; set; } = Color.Default;
        public double WidthRequest { get; set; } = -1;
        public double HeightRequest { get; set; } = -1;
        public double X { get; private set; }
        public double Y { get; private set; }
        public double Width => _width;
        public double Height => _height;
        Style _style;

        public Style Style
        {
            get => _style;
            // Assigning another style, or null, leaves the values set by the previous style in
            // place, whereas Xamarin.Forms unapplies the old style.
            set
            {
                _style = value;
                Apply(value);
            }
        }

        void Apply(Style style)
        {
            if (style == null)
            {
                return;
            }
            Apply(style.BasedOn);
            foreach (var setter in style.Setters)
            {
                var property = Xaml.Extensions.Property(GetType(), setter.Property);
                property?.SetValue(this, setter.Value is string s ? Xaml.Extensions.Convert(s, property.PropertyType) : setter.Value);
            }
        }
        public ResourceDictionary Resources { get; set; }
        public IList<Behavior> Behaviors => _behaviors;
        /// <summary>
        /// Does nothing and always returns true, whereas in Xamarin.Forms the result tells whether
        /// the element actually got focus.
        /// </summary>
        public bool Focus() => true;

        /// <summary>
        /// Each visual child gets this element's origin and full size, or its
        /// WidthRequest/HeightRequest where that is zero or more, unlike the per-layout placement
        /// in Xamarin.Forms. For example, bounds (0, 0, 360, 640) and a child with WidthRequest 100
        /// give that child (0, 0, 100, 640).
        /// </summary>
        public void Layout(Rectangle bounds)
        {
            X = bounds.X;
            Y = bounds.Y;
            bool changed = _width != bounds.Width || _height != bounds.Height;
            _width = bounds.Width;
            _height = bounds.Height;
            foreach (var child in LogicalChildren.OfType<VisualElement>())
            {
                child.Layout(new Rectangle(bounds.X, bounds.Y,
                    child.WidthRequest >= 0 ? child.WidthRequest : bounds.Width,
                    child.HeightRequest >= 0 ? child.HeightRequest : bounds.Height));
            }
            if (changed)
            {
                OnSizeAllocated(_width, _height);
                SizeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected virtual void OnSizeAllocated(double width, double height)
        {
        }

        /// <summary>
        /// Empty in this stub, whereas in Xamarin.Forms this starts a new measure and layout pass.
        /// </summary>
        protected void InvalidateMeasure()
        {
        }
    }

    public class View : VisualElement
    {
        public LayoutOptions HorizontalOptions { get; set; }
        public LayoutOptions VerticalOptions { get; set; }
        public Thickness Margin { get; set; }
        public IList<IGestureRecognizer> GestureRecognizers { get; } = new List<IGestureRecognizer>();
        public IList<Effect> Effects { get; } = new List<Effect>();
    }

    public interface IGestureRecognizer
    {
    }

    public class TapGestureRecognizer : Element, IGestureRecognizer
    {
        public event EventHandler Tapped;

        public int NumberOfTapsRequired { get; set; } = 1;

        public void SendTapped(View sender)
        {
            Tapped?.Invoke(sender, EventArgs.Empty);
        }
    }

    public abstract class Behavior : BindableObject
    {
        internal abstract void AttachTo(BindableObject bindable);
    }

    public abstract class Behavior<T> : Behavior where T : BindableObject
    {
        internal override void AttachTo(BindableObject bindable) => OnAttachedTo((T)bindable);

        protected virtual void OnAttachedTo(T bindable)
        {
        }

        protected virtual void OnDetachingFrom(T bindable)
        {
        }
    }

    public class Effect
    {
        public string ResolveId { get; protected set; }
    }

    public class RoutingEffect : Effect
    {
        protected RoutingEffect(string effectId)
        {
            ResolveId = effectId;
        }
    }
}
