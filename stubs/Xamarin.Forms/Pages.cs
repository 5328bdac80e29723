// Stand-in for Xamarin.Forms: pages, navigation, alerts, the application and its resources.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public class Page : VisualElement
    {
        public Page()
        {
            Navigation = new NavigationProxy();
        }

        public event EventHandler Appearing;
        public event EventHandler Disappearing;

        public INavigation Navigation { get; internal set; }

        public Task DisplayAlert(string title, string message, string cancel) => DisplayAlert(title, message, null, cancel);

        /// <summary>
        /// No dialog is shown. The text goes to the console, and the task completes only after
        /// Alert.Answer is called with one of the button texts and MainLoop runs the posted result.
        /// </summary>
        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel) =>
            Alert.Show(title, message, accept, cancel).ContinueWith(t => t.Result == accept && accept != null);

        protected virtual void OnAppearing()
        {
        }

        protected virtual void OnDisappearing()
        {
        }

        public void SendAppearing()
        {
            OnAppearing();
            Appearing?.Invoke(this, EventArgs.Empty);
        }

        public void SendDisappearing()
        {
            OnDisappearing();
            Disappearing?.Invoke(this, EventArgs.Empty);
        }
    }

    [ContentProperty("Content")]
    public class ContentPage : Page
    {
        View _content;

        public View Content
        {
            get => _content;
            set => _content = Adopt(value);
        }

        internal override IEnumerable<Element> Items() => new Element[] { _content };
    }

    public class NavigationPage : Page
    {
        public NavigationPage()
        {
        }

        public NavigationPage(Page root)
        {
            CurrentPage = Adopt(root);
        }

        public Page CurrentPage { get; private set; }
        public Color BarTextColor { get; set; } = Color.Default;
        public Color BarBackgroundColor { get; set; } = Color.Default;

        internal override IEnumerable<Element> Items() => new Element[] { CurrentPage };
    }

    public interface INavigation
    {
        IReadOnlyList<Page> ModalStack { get; }
        Task PushModalAsync(Page page);
        Task PushModalAsync(Page page, bool animated);
        Task<Page> PopModalAsync();
    }

    class NavigationProxy : INavigation
    {
        static readonly List<Page> Modals = new List<Page>();

        public IReadOnlyList<Page> ModalStack => Modals;

        public Task PushModalAsync(Page page) => PushModalAsync(page, true);

        /// <summary>
        /// The animated flag is ignored. The page below raises Disappearing, and the pushed page is
        /// laid out at Device.Info.ScaledScreenSize and raises Appearing, all synchronously before
        /// an already finished task is returned, whereas Xamarin.Forms hands the push to the
        /// platform and can animate it.
        /// </summary>
        public Task PushModalAsync(Page page, bool animated)
        {
            var below = Modals.LastOrDefault() ?? Application.Current?.MainPage;
            Modals.Add(page);
            below?.SendDisappearing();
            page.Layout(new Rectangle(0, 0, Device.Info.ScaledScreenSize.Width, Device.Info.ScaledScreenSize.Height));
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync()
        {
            var page = Modals.LastOrDefault();
            if (page == null)
            {
                throw new InvalidOperationException("No modal page to pop");
            }
            Modals.Remove(page);
            page.SendDisappearing();
            (Modals.LastOrDefault() ?? Application.Current?.MainPage)?.SendAppearing();
            return Task.FromResult(page);
        }
    }

    public class Application : Element
    {
        Page _mainPage;

        public Application()
        {
            Current = this;
        }

        public static Application Current { get; set; }

        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();

        public Page MainPage
        {
            get => _mainPage;
            set => _mainPage = Adopt(value);
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnSleep()
        {
        }

        protected virtual void OnResume()
        {
        }

        public PlatformConfiguration.IPlatformElementConfiguration<T, Application> On<T>() where T : PlatformConfiguration.IConfigPlatform =>
            new PlatformConfiguration.PlatformElementConfiguration<T, Application>(this);

        internal override IEnumerable<Element> Items() => new Element[] { _mainPage };
    }

    public class ResourceDictionary : Dictionary<string, object>
    {
    }

    [ContentProperty("Setters")]
    public class Style
    {
        public Style(Type targetType)
        {
            TargetType = targetType;
        }

        public Type TargetType { get; }
        public Style BasedOn { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();
    }

    public class Setter
    {
        public string Property { get; set; }
        public object Value { get; set; }
    }

    public static class Alert
    {
        static readonly List<(string Text, string[] Buttons, TaskCompletionSource<string> Answer)> Pending = new List<(string, string[], TaskCompletionSource<string>)>();

        internal static Task<string> Show(string title, string message, string accept, string cancel)
        {
            var buttons = new[] { accept, cancel }.Where(b => b != null).ToArray();
            var text = $"{title}: {message} [{string.Join("] [", buttons)}]";
            var answer = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            lock (Pending)
            {
                Pending.Add((text, buttons, answer));
            }
            Console.WriteLine("alert: " + text);
            return answer.Task;
        }

        public static bool Answer(string button)
        {
            lock (Pending)
            {
                var alert = Pending.FirstOrDefault(p => p.Buttons.Contains(button));
                if (alert.Answer == null)
                {
                    return false;
                }
                Pending.Remove(alert);
                MainLoop.Post(() => alert.Answer.SetResult(button));
                return true;
            }
        }
    }
}
