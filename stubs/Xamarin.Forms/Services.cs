// Stand-in for Xamarin.Forms: Device, the main thread, DependencyService, registration attributes, animations and platform specifics.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public class DeviceInfo
    {
        public Size ScaledScreenSize { get; set; } = new Size(360, 640);
        public double ScalingFactor { get; set; } = 2;
    }

    public static class Device
    {
        public static DeviceInfo Info { get; set; } = new DeviceInfo();

        /// <summary>
        /// The action is only queued. It runs when MainLoop.RunUntilIdle drains the queue on
        /// whatever thread calls it, not on a platform UI thread as in Xamarin.Forms.
        /// </summary>
        public static void BeginInvokeOnMainThread(Action action) => MainLoop.Post(action);
    }

    public static class DesignMode
    {
        public static bool IsDesignModeEnabled => false;
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementorType)
        {
            Implementor = implementorType;
        }

        public Type Implementor { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class ExportRendererAttribute : Attribute
    {
        public ExportRendererAttribute(Type handler, Type target)
        {
            Handler = handler;
            Target = target;
        }

        public Type Handler { get; }
        public Type Target { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class ExportEffectAttribute : Attribute
    {
        public ExportEffectAttribute(Type effectType, string uniqueName)
        {
            Type = effectType;
            Id = uniqueName;
        }

        public Type Type { get; }
        public string Id { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public class ResolutionGroupNameAttribute : Attribute
    {
        public ResolutionGroupNameAttribute(string name)
        {
            ShortName = name;
        }

        public string ShortName { get; }
    }

    public static class DependencyService
    {
        static readonly ConcurrentDictionary<Type, object> Instances = new ConcurrentDictionary<Type, object>();

        public static T Get<T>() where T : class
        {
            var type = AssemblyLoadContext.GetLoadContext(typeof(Element).Assembly).Assemblies.Where(a => !a.IsDynamic)
                .SelectMany(a => a.GetCustomAttributes<DependencyAttribute>())
                .Select(d => d.Implementor).FirstOrDefault(t => typeof(T).IsAssignableFrom(t));
            return type == null ? null : (T)Instances.GetOrAdd(type, Activator.CreateInstance);
        }
    }

    public class Easing
    {
        public static readonly Easing SinIn = new Easing(), SinOut = new Easing();
    }

    public static class ViewExtensions
    {
        /// <summary>
        /// Like FadeTo and ScaleTo below, this sets the end value at once and ignores length and
        /// easing. It returns a finished task whose result is true, the value Xamarin.Forms uses to
        /// report a cancelled animation.
        /// </summary>
        public static Task<bool> TranslateTo(this VisualElement view, double x, double y, uint length = 250, Easing easing = null)
        {
            view.TranslationX = x;
            view.TranslationY = y;
            return Task.FromResult(true);
        }

        public static Task<bool> FadeTo(this VisualElement view, double opacity, uint length = 250, Easing easing = null)
        {
            view.Opacity = opacity;
            return Task.FromResult(true);
        }

        public static Task<bool> ScaleTo(this VisualElement view, double scale, uint length = 250, Easing easing = null)
        {
            view.Scale = scale;
            return Task.FromResult(true);
        }
    }
}

namespace Xamarin.Forms.Internals
{
    public static class MainLoop
    {
        static readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();
        static readonly Context Sync = new Context();

        public static void Post(Action action) => Queue.Add(action);

        public static void RunUntilIdle(int quietMilliseconds = 100)
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(Sync);
            try
            {
                while (Queue.TryTake(out var action, quietMilliseconds))
                {
                    try
                    {
                        action();
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine("log: unhandled " + ex);
                    }
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        class Context : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => MainLoop.Post(() => d(state));

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}

namespace Xamarin.Forms.Xaml
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly | AttributeTargets.Module)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions options)
        {
            XamlCompilationOptions = options;
        }

        public XamlCompilationOptions XamlCompilationOptions { get; }
    }
}

namespace Xamarin.Forms.PlatformConfiguration
{
    public interface IConfigPlatform
    {
    }

    public sealed class Android : IConfigPlatform
    {
    }

    public interface IPlatformElementConfiguration<out TPlatform, out TElement> where TPlatform : IConfigPlatform where TElement : Element
    {
        TElement Element { get; }
    }

    public class PlatformElementConfiguration<TPlatform, TElement> : IPlatformElementConfiguration<TPlatform, TElement> where TPlatform : IConfigPlatform where TElement : Element
    {
        public PlatformElementConfiguration(TElement element)
        {
            Element = element;
        }

        public TElement Element { get; }
    }
}

namespace Xamarin.Forms.PlatformConfiguration.AndroidSpecific
{
    public enum WindowSoftInputModeAdjust { Pan, Resize, Unspecified }

    public static class Application
    {
        public static IPlatformElementConfiguration<PlatformConfiguration.Android, Forms.Application> UseWindowSoftInputModeAdjust(
            this IPlatformElementConfiguration<PlatformConfiguration.Android, Forms.Application> config, WindowSoftInputModeAdjust value)
        {
            // Only records the value among the element's attached values. Nothing about the window
            // changes, unlike Xamarin.Forms on Android.
            config.Element.Attached["WindowSoftInputModeAdjust"] = value;
            return config;
        }
    }
}
