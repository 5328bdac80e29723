// Stand-in for Xamarin.Forms.Platform.Android: the activity that shows the app's main page, renderers and platform effects on stand-in native views.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Xamarin.Forms
{
    public static class Forms
    {
        /// <summary>
        /// Does nothing here.
        /// </summary>
        public static void Init(Context activity, Bundle bundle)
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        public List<global::Android.Views.View> NativeViews { get; } = new List<global::Android.Views.View>();

        /// <summary>
        /// Only the element tree present now is walked; renderers and effects are not attached to
        /// children added later.
        /// </summary>
        protected void LoadApplication(Application application)
        {
            var page = application.MainPage;
            page.Layout(new Rectangle(0, 0, Device.Info.ScaledScreenSize.Width, Device.Info.ScaledScreenSize.Height));
            Attach(page, AssemblyLoadContext.GetLoadContext(GetType().Assembly).Assemblies.Where(a => !a.IsDynamic).ToList());
            page.SendAppearing();
        }

        void Attach(Element element, List<Assembly> exports)
        {
            // A renderer is used only when its handler is exactly the element's type, with no
            // fallback to a base type's renderer as Xamarin.Forms has.
            var renderer = exports.SelectMany(a => a.GetCustomAttributes<ExportRendererAttribute>()).FirstOrDefault(r => r.Handler == element.GetType());
            if (renderer != null)
            {
                var view = (IVisualElementRenderer)Activator.CreateInstance(renderer.Target, (Context)this);
                view.SetElement((VisualElement)element);
                NativeViews.Add((global::Android.Views.View)view);
            }
            foreach (var effect in (element as View)?.Effects ?? new List<Effect>())
            {
                var type = exports.SelectMany(a => a.GetCustomAttributes<ExportEffectAttribute>()
                        .Where(e => a.GetCustomAttribute<ResolutionGroupNameAttribute>()?.ShortName + "." + e.Id == effect.ResolveId))
                    .Select(e => e.Type).FirstOrDefault();
                if (type != null)
                {
                    var platformEffect = (PlatformEffect)Activator.CreateInstance(type);
                    // Each effect gets a new empty ViewGroup as its container, and Control stays
                    // null, instead of the element's native view.
                    platformEffect.Attach(element, new ViewGroup(this));
                    NativeViews.Add(platformEffect.Container);
                }
            }
            foreach (var child in element.LogicalChildren)
            {
                Attach(child, exports);
            }
        }
    }

    public interface IVisualElementRenderer
    {
        void SetElement(VisualElement element);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public class ViewRenderer<TView, TNativeView> : ViewGroup, IVisualElementRenderer where TView : View where TNativeView : global::Android.Views.View
    {
        public ViewRenderer(Context context) : base(context)
        {
        }

        public TView Element { get; private set; }
        public TNativeView Control { get; private set; }

        public void SetElement(VisualElement element)
        {
            var old = Element;
            Element = (TView)element;
            OnElementChanged(new ElementChangedEventArgs<TView>(old, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
        }

        /// <summary>
        /// Only stores the control; it is not added as a child view.
        /// </summary>
        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
        }
    }

    public class ViewRenderer : ViewRenderer<View, global::Android.Views.View>
    {
        public ViewRenderer(Context context) : base(context)
        {
        }
    }

    public abstract class PlatformEffect : Effect
    {
        public ViewGroup Container { get; private set; }
        public global::Android.Views.View Control { get; private set; }
        public Element Element { get; private set; }

        internal void Attach(Element element, ViewGroup container)
        {
            Element = element;
            Container = container;
            OnAttached();
        }

        protected abstract void OnAttached();
        /// <summary>
        /// Never called here, since nothing detaches effects.
        /// </summary>
        protected abstract void OnDetached();
    }
}
