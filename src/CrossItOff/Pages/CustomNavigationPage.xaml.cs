/*
 * Navigation page whose layout can be paused by setting IgnoreLayoutChange.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CrossItOff.Pages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomNavigationPage : NavigationPage {
        public CustomNavigationPage() : base() {
            this.InitializeComponent();
        }

        public CustomNavigationPage(Page root) : base(root) {
            this.InitializeComponent();
        }

        public bool IgnoreLayoutChange { get; set; }
        /// <summary>
        /// While the flag is set, a new size never reaches the base page, so its content is not
        /// laid out again for that size.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height) {
            if (!IgnoreLayoutChange) base.OnSizeAllocated(width, height);
        }
    }
}
