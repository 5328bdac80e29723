// Stand-in device: a 360 x 640 dp phone at density 2 that starts the app's launcher activity and takes the commands a user gives it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Activity = Android.App.Activity;
using ActivityAttribute = Android.App.ActivityAttribute;
using Instrumentation = Android.App.Instrumentation;
using KeyEvent = Android.Views.KeyEvent;
using KeyEventActions = Android.Views.KeyEventActions;
using Keycode = Android.Views.Keycode;
using MotionEvent = Android.Views.MotionEvent;
using MotionEventActions = Android.Views.MotionEventActions;
using Plugin.Media;
using Rg.Plugins.Popup.Services;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace AndroidHost
{
    public class Phone
    {
        long _downTime;
        readonly List<(int Id, float X, float Y)> _fingers = new List<(int Id, float X, float Y)>();

        public Phone()
        {
            Device.Info = new DeviceInfo { ScaledScreenSize = new Size(360, 640), ScalingFactor = 2 };
            Startup = Run(() =>
            {
                var launcher = Assembly.Load("CrossItOff.Android").GetTypes()
                    .First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                Activity = (Activity)Activator.CreateInstance(launcher);
                new Instrumentation().CallActivityOnCreate(Activity, null);
            });
        }

        public Activity Activity { get; private set; }
        public string Startup { get; }

        public Page ShownPage => (Page)PopupNavigation.Instance.PopupStack.LastOrDefault()
            ?? Application.Current.MainPage.Navigation.ModalStack.LastOrDefault() ?? Application.Current.MainPage;

        public string Command(string line)
        {
            var parts = line.Trim().Split(' ', 2);
            var argument = parts.Length > 1 ? parts[1] : "";
            return Run(() =>
            {
                switch (parts[0])
                {
                    case "screen":
                        Print(ShownPage, "");
                        break;
                    case "tap":
                        Tap(argument);
                        break;
                    case "touch":
                        Touch(argument.Split(' '));
                        break;
                    case "type":
                        var text = argument.Split(' ', 2);
                        Find(text[0]).GetType().GetProperty("Text").SetValue(Find(text[0]), text.Length > 1 ? text[1].Replace("\\n", "\n") : "");
                        break;
                    case "slide":
                        var slide = argument.Split(' ');
                        var slider = (Slider)(Find(slide[0]) ?? All(ShownPage).OfType<Slider>().FirstOrDefault(s => s.IsVisible));
                        slider.Value = double.Parse(slide[1], CultureInfo.InvariantCulture);
                        break;
                    case "answer":
                        if (!Alert.Answer(argument))
                        {
                            Console.WriteLine("no alert has " + argument);
                        }
                        break;
                    case "photo":
                        CrossMedia.DevicePhotoPath = argument == "" ? null : Path.GetFullPath(argument);
                        break;
                    case "back":
                        // Only a key-down reaches the activity, whereas a real Android device
                        // sends Back as a down followed by an up.
                        Activity.OnKeyDown(Keycode.Back, new KeyEvent(KeyEventActions.Down, Keycode.Back));
                        break;
                    case "shot":
                        var frame = All(Application.Current.MainPage).OfType<SKCanvasView>().First().LastFrame;
                        using (var file = File.Create(argument))
                        {
                            frame.Encode(SKEncodedImageFormat.Png, 100).SaveTo(file);
                        }
                        Console.WriteLine($"shot: {argument} {frame.Width}x{frame.Height}");
                        break;
                    default:
                        Console.WriteLine("commands: screen, tap NAME|TEXT, touch ID pressed|moved|released|cancelled X Y, type NAME TEXT, slide NAME|Slider VALUE, answer TEXT, photo PATH, back, shot FILE, quit");
                        break;
                }
            });
        }

        static string Run(Action action)
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                MainLoop.Post(action);
                MainLoop.RunUntilIdle();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        static IEnumerable<Element> All(Element element) => new[] { element }.Concat(element.LogicalChildren.SelectMany(All));

        Element Find(string name) => All(ShownPage).FirstOrDefault(e => e.StyleId == name);

        static string Name(Color color)
        {
            var c = color.ToSKColor();
            var argb = System.Drawing.Color.FromArgb(c.Alpha, c.Red, c.Green, c.Blue);
            var known = Enum.GetValues<System.Drawing.KnownColor>().Select(System.Drawing.Color.FromKnownColor).FirstOrDefault(k => !k.IsSystemColor && k.ToArgb() == argb.ToArgb());
            return known.IsEmpty ? "#" + argb.ToArgb().ToString("X8") : known.Name;
        }

        static void Print(Element element, string indent)
        {
            var visual = element as VisualElement;
            if (visual?.IsVisible == false)
            {
                return;
            }
            var text = element.GetType().GetProperty("Text")?.GetValue(element) as string;
            Console.WriteLine(indent + element.GetType().Name + (element.StyleId != null ? " #" + element.StyleId : "") + (text != null ? $" \"{text}\"" : "")
                + (visual != null && visual.BackgroundColor != Color.Default ? " bg=" + Name(visual.BackgroundColor) : "")
                + (visual?.HeightRequest >= 0 ? " h=" + visual.HeightRequest : ""));
            foreach (var child in element.LogicalChildren)
            {
                Print(child, indent + "  ");
            }
        }

        void Tap(string target)
        {
            var visible = All(ShownPage).Where(e => (e as VisualElement)?.IsVisible != false).ToList();
            var path = target.Split(':');
            var element = Find(target) ?? visible.FirstOrDefault(e => e.GetType().GetProperty("Text")?.GetValue(e) as string == target)
                ?? (path.Length == 2 && int.TryParse(path[1], out var n) ? visible.Where(e => e.GetType().Name == path[0]).ElementAtOrDefault(n - 1) : null);
            while (element != null && !(element is Button) && element.GetType().GetProperty("GestureRecognizers")?.GetValue(element) is not IList<IGestureRecognizer> { Count: > 0 })
            {
                element = element.Parent;
            }
            if (element is Button button)
            {
                button.SendClicked();
            }
            else if ((element as VisualElement)?.IsEnabled != false && element?.GetType().GetProperty("GestureRecognizers")?.GetValue(element) is IList<IGestureRecognizer> gestures)
            {
                foreach (var tap in gestures.OfType<TapGestureRecognizer>().ToList())
                {
                    tap.SendTapped(element as View ?? (View)element.Parent);
                }
            }
            else
            {
                Console.WriteLine("nothing to tap: " + target);
            }
        }

        /// <summary>
        /// Like a real Android event, each motion event carries every finger still down, in press
        /// order. Unlike a real window, it is then offered to each native view in turn until one
        /// reports it handled, with no hit test on its X and Y.
        /// </summary>
        void Touch(string[] args)
        {
            int id = int.Parse(args[0]);
            int index = _fingers.FindIndex(f => f.Id == id);
            var action = args[1] switch
            {
                "pressed" => _fingers.Count == 0 ? MotionEventActions.Down : MotionEventActions.PointerDown,
                "moved" => MotionEventActions.Move,
                "released" => _fingers.Count <= 1 ? MotionEventActions.Up : MotionEventActions.PointerUp,
                _ => MotionEventActions.Cancel
            };
            var time = Environment.TickCount64;
            if (action == MotionEventActions.Down)
            {
                _downTime = time;
            }
            if (index < 0)
            {
                index = _fingers.Count;
                _fingers.Add((id, 0, 0));
            }
            _fingers[index] = (id, float.Parse(args[2], CultureInfo.InvariantCulture), float.Parse(args[3], CultureInfo.InvariantCulture));
            if (action == MotionEventActions.PointerDown || action == MotionEventActions.PointerUp)
            {
                action = (MotionEventActions)((int)action | index << 8);
            }
            var motion = MotionEvent.Obtain(_downTime, time, action, _fingers.Select(f => f.Id).ToArray(), _fingers.Select(f => f.X).ToArray(), _fingers.Select(f => f.Y).ToArray());
            if (args[1] == "released")
            {
                _fingers.RemoveAt(index);
            }
            else if (action == MotionEventActions.Cancel)
            {
                _fingers.Clear();
            }
            ((FormsAppCompatActivity)Activity).NativeViews.FirstOrDefault(v => v.DispatchTouchEvent(motion));
        }
    }
}
