/*
 * Popup page for choosing a line thickness, where each option's inner ContentView height is the
 * thickness value it stands for. Tapping an option saves that height to Settings, turns every
 * option back to gray, blinks the tapped one in the main color and then closes all popups.
 * Resizing highlights the option whose height equals the saved setting.
 */
using System;
using System.Linq;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CrossItOff
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ThicknessView : PopupPage
	{
		public static int SelectedThickness => Settings.Thickness;

		public ThicknessView()
		{
			InitializeComponent();
		}

		private async void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
		{
			// The tapped layout's first child is measured, so a bar laid out 6 units tall stores
			// 6, and the int cast drops any fraction.
			Settings.Thickness = (int) (((Layout) sender).Children[0] as ContentView).Height;

			foreach (var child in (Content as StackLayout).Children.Where(x => x.GetType() == typeof(ContentView)))
			{
				((child as ContentView).Content as ContentView).BackgroundColor = Common.MediumGray;
			}

			await ((sender as ContentView).Content as ContentView).BlinkColor(Common.MediumGray, Settings.ColorMain);

			App.CloseAllPopup();
		}

		private async void ButtonCancel_OnClicked(object sender, EventArgs e)
		{
			App.CloseAllPopup();
		}

		/// <summary>
		/// Height is only known after layout, so the current selection is highlighted here rather
		/// than in the constructor.
		/// </summary>
		private void ContentView_SizeChanged(object sender, EventArgs e)
		{
			(sender as ContentView).BackgroundColor = (sender as ContentView).Height == Settings.Thickness ? Settings.ColorMainWithOpacity : Common.MediumGray;
		}
	}
}
