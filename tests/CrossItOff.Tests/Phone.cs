/*
 * Each Phone runs one app instance over a storage folder that later instances reuse, so a test
 * restarts the app by building a new Phone on the same Storage. The constructor points the
 * environment variables at the storage and network country, seeds an optional purchase, then
 * creates the host, whose startup output is kept in Startup. Do sends text commands to the host
 * and returns their output; Shot and Photo write files in the folder that holds the storage. Tests
 * run one at a time because environment variables are shared by the whole process.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using SkiaSharp;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CrossItOff.Tests
{
    // Starts the stand-in device as a fresh process would: its own load context, so the app's statics start anew; the storage folder outlives it.
    public sealed class Phone
    {
        readonly dynamic _phone;

        /// <summary>
        /// An empty networkCountry is the default; the tests pass "cn" to get the store-not-allowed
        /// behaviour. A non-null purchase is added to the billing class's static Purchases list
        /// before the host is created, so the app finds it at startup.
        /// </summary>
        public Phone(string storage, string networkCountry = "", string purchase = null)
        {
            Storage = storage;
            Environment.SetEnvironmentVariable("ANDROID_STORAGE", storage);
            Environment.SetEnvironmentVariable("ANDROID_NETWORK_COUNTRY", networkCountry);
            var context = new Context();
            if (purchase != null)
            {
                // Loaded through this same context, so the Purchases list filled here is the one
                // the app's code in this context reads, not a copy in the default context.
                var billing = context.LoadFromAssemblyName(new AssemblyName("Plugin.InAppBilling"));
                dynamic bought = Activator.CreateInstance(billing.GetType("Plugin.InAppBilling.InAppBillingPurchase"));
                bought.ProductId = purchase;
                bought.PurchaseToken = "token";
                ((dynamic)billing.GetType("Plugin.InAppBilling.InAppBillingImplementation").GetField("Purchases").GetValue(null)).Add(bought);
            }
            _phone = Activator.CreateInstance(context.LoadFromAssemblyName(new AssemblyName("AndroidHost")).GetType("AndroidHost.Phone"));
            Startup = _phone.Startup;
        }

        public string Storage { get; }
        public string Startup { get; }
        public dynamic Device => _phone;

        public string Do(params string[] commands)
        {
            var output = "";
            foreach (var command in commands)
            {
                // Outputs are joined with no separator, so tests match substrings across all the
                // commands in one call.
                output += (string)_phone.Command(command);
            }
            return output;
        }

        public SKBitmap Shot()
        {
            // The file sits in the per-test folder beside the storage, so it is outside the app's
            // storage and each Shot overwrites the last one.
            var file = Path.Combine(Storage, "..", "shot.png");
            Do("shot " + file);
            return SKBitmap.Decode(file);
        }

        /// <summary>
        /// Every channel, alpha included, must lie within the tolerance; for example (150,197,171)
        /// against (160,190,171) passes at 16, but against (170,197,171) fails.
        /// </summary>
        public static bool Near(SKColor expected, SKColor actual, int tolerance = 16) =>
            System.Math.Abs(expected.Red - actual.Red) <= tolerance && System.Math.Abs(expected.Green - actual.Green) <= tolerance
            && System.Math.Abs(expected.Blue - actual.Blue) <= tolerance && System.Math.Abs(expected.Alpha - actual.Alpha) <= tolerance;

        /// <summary>
        /// Left and top are inclusive, right and bottom exclusive, and each pixel is compared with
        /// the looser tolerance of 40.
        /// </summary>
        public static int Count(SKBitmap shot, SKColor color, int left, int top, int right, int bottom)
        {
            int count = 0;
            for (int x = left; x < right; x++)
            {
                for (int y = top; y < bottom; y++)
                {
                    count += Near(color, shot.GetPixel(x, y), 40) ? 1 : 0;
                }
            }
            return count;
        }

        public static string NewStorage()
        {
            // The GUID folder keeps each test apart; storage is one level below it so that photos
            // and shots can sit beside storage rather than inside it.
            var folder = Path.Combine(Path.GetTempPath(), "crossitoff-tests", Guid.NewGuid().ToString("N"), "storage");
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static string Photo(string storage, string name, SKColor color, int width = 800, int height = 600)
        {
            using var bitmap = new SKBitmap(width, height);
            using (var canvas = new SKCanvas(bitmap))
            {
                canvas.Clear(color);
            }
            // The photo is written next to the storage folder, and the ".." is resolved in the
            // returned path before it goes into a "photo" command.
            var path = Path.Combine(storage, "..", name);
            using (var file = File.Create(path))
            {
                bitmap.Encode(SKEncodedImageFormat.Jpeg, 95).SaveTo(file);
            }
            return Path.GetFullPath(path);
        }

        class Context : AssemblyLoadContext
        {
            protected override Assembly Load(AssemblyName name)
            {
                var path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
                // Returning null hands resolution to the default context, so the two xunit
                // assemblies and anything not in the output folder are shared with the test
                // runner, while every other assembly gets a fresh copy.
                return File.Exists(path) && name.Name != "xunit.assert" && name.Name != "xunit.core" ? LoadFromAssemblyPath(path) : null;
            }
        }
    }
}
