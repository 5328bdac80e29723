/*
 * Static wrapper over the in-app billing plugin for three consumable products. Each public method
 * connects, does one query or action, and disconnects in a finally block, which also runs after
 * early returns. Failures are swallowed and reported through return values: false, an empty
 * collection, or null when the connection fails. Only purchase-specific errors from PurchaseItem
 * and GetProducts reach the user, through ProcessError's alert.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Plugin.InAppBilling;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CrossItOff
{
	public class PurchaseClient
	{
		/// <summary>
		/// These three ids are queried together by GetProducts.
		/// </summary>
		public static string CONSUMABLE_x1 { get; set; } = "com.cytedor.tachalo.consumable_x1";
		public static string CONSUMABLE_x3 { get; set; } = "com.cytedor.tachalo.consumable_x3";
		public static string CONSUMABLE_x5 { get; set; } = "com.cytedor.tachalo.consumable_x5";

		public static async Task<bool> PurchaseItem(string productId)
		{
			// Nothing sets res to true, so a null purchase, a state other than Purchased, or a
			// caught exception all end with false.
			var res = false;

			var billing = CrossInAppBilling.Current;
			try
			{
				var connected = await billing.ConnectAsync();
				if (!connected)
				{
					return false;
				}

				//try to purchase item
				var purchase = await billing.PurchaseAsync(productId, ItemType.InAppPurchase);

				//possibility that a null came through.
				if (purchase == null)
				{
					//did not purchase
				}
				else if (purchase.State == PurchaseState.Purchased)
				{
					//purchased!!
					return true;
				}
			}
			catch (InAppBillingPurchaseException purchaseEx)
			{
				ProcessError(purchaseEx);
			}
			catch (Exception)
			{
			}
			finally
			{
				await billing.DisconnectAsync();
			}

			return res;
		}

		/// <summary>
		/// Being async void, this returns to the caller before the alert appears. A UserCancelled
		/// error leaves message empty, so no alert is shown.
		/// </summary>
		static async void ProcessError(InAppBillingPurchaseException purchaseEx)
		{
			var message = string.Empty;
			switch (purchaseEx.PurchaseError)
			{
				case PurchaseError.AppStoreUnavailable:
					message = "Currently the app store seems to be unavailble. Try again later.";
					break;
				case PurchaseError.BillingUnavailable:
					message = "Billing seems to be unavailable, please try again later.";
					break;
				case PurchaseError.PaymentInvalid:
					message = "Payment seems to be invalid, please try again.";
					break;
				case PurchaseError.PaymentNotAllowed:
					message = "Payment does not seem to be enabled/allowed, please try again.";
					break;
				case PurchaseError.UserCancelled:
					break;
				default:
					message = AppResources.ErrorDonating;
					break;
			}

			// The alert is marshalled to the UI thread because this can run after an awaited
			// billing call.
			Device.BeginInvokeOnMainThread(async () =>
			{
				if (!string.IsNullOrEmpty(message))
					await Application.Current.MainPage.DisplayAlert("", message, AppResources.Ok);
			});
		}

		public static async Task<ObservableCollection<InAppBillingProduct>> GetProducts()
		{
			// Starting with an empty collection means a caught exception returns empty, while a
			// failed connection returns null, so callers must handle both.
			ObservableCollection<InAppBillingProduct> res = new ObservableCollection<InAppBillingProduct>();

			var billing = CrossInAppBilling.Current;
			try
			{
				string[] productKeys = {CONSUMABLE_x1, CONSUMABLE_x3, CONSUMABLE_x5};

				var connected = await billing.ConnectAsync();
				if (!connected)
				{
					return null;
				}

				//check purchases
				var items = await billing.GetProductInfoAsync(ItemType.InAppPurchase, productKeys);
				res = new ObservableCollection<InAppBillingProduct>(items);

				foreach (var item in res)
				{
					// Removes each parenthesised part and one optional space before it, for
					// example "Coffee (Store Title)" becomes "Coffee". The lazy match stops at the
					// first closing parenthesis.
					item.Name = Regex.Replace(item.Name, @" ?\(.*?\)", string.Empty);
				}
			}
			catch (InAppBillingPurchaseException purchaseEx)
			{
				ProcessError(purchaseEx);
			}
			catch (Exception)
			{
				//Something has gone wrong
			}
			finally
			{
				await billing.DisconnectAsync();
			}

			return res;
		}

		/// <summary>
		/// Unlike the other methods, this is an instance method. It returns true if any past
		/// purchase matches any of the given ids, and false when no ids are passed.
		/// </summary>
		public async Task<bool> WasItemPurchased(params string[] productId)
		{
			var billing = CrossInAppBilling.Current;
			try
			{
				//check if billing is avaialble, if not, it will throw an exception (which is fine)
				var connected = await billing.ConnectAsync();
				if (!connected)
				{
					return false;
				}

				//check for previous purchases
				var purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase);

				//check for null just incase
				if (purchases?.Any(p => productId.Contains(p.ProductId)) == true)
				{
					//Wohoo, user has donated in the past
					return true;
				}
			}
			catch (InAppBillingPurchaseException)
			{
			}
			catch (Exception)
			{
			}
			finally
			{
				await billing.DisconnectAsync();
			}

			return false;
		}

		public static async Task<bool> AnyPurchaseEver()
		{
			var billing = CrossInAppBilling.Current;
			try
			{
				//check if billing is avaialble, if not, it will throw an exception (which is fine)
				var connected = await billing.ConnectAsync();
				if (!connected)
				{
					return false;
				}

				//check for previous purchases
				var purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase);

				// A null purchase list would throw here, and the catch below turns that into
				// false.
				return purchases.Any();
			}
			catch (InAppBillingPurchaseException)
			{
			}
			catch (Exception)
			{
			}
			finally
			{
				await billing.DisconnectAsync();
			}

			return false;
		}

		public static async Task<bool> ConsumeAllPurchases()
		{
			var billing = CrossInAppBilling.Current;
			try
			{
				//check if billing is avaialble, if not, it will throw an exception (which is fine)
				var connected = await billing.ConnectAsync();
				if (!connected)
				{
					return false;
				}

				//check for previous purchases
				var purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase);

				// If one consume call throws, the loop stops and the method returns false, even
				// though earlier items were already consumed.
				foreach (var purchase in purchases)
				{
					await CrossInAppBilling.Current.ConsumePurchaseAsync(purchase.ProductId, purchase.PurchaseToken);
				}

				// Returns true even when there was nothing to consume.
				return true;
			}
			catch (InAppBillingPurchaseException)
			{
			}
			catch (Exception)
			{
			}
			finally
			{
				await billing.DisconnectAsync();
			}

			return false;
		}

		public static async Task<bool> ConsumePurchases()
		{
			var billing = CrossInAppBilling.Current;
			try
			{
				//check if billing is avaialble, if not, it will throw an exception (which is fine)
				var connected = await billing.ConnectAsync();
				if (!connected)
				{
					return false;
				}

				//check for previous purchases
				var purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase);

				// Unlike ConsumeAllPurchases, this becomes true only once at least one purchase
				// has been consumed, so an empty purchase list gives false.
				bool res = false;
				foreach (var purchase in purchases)
				{
					await CrossInAppBilling.Current.ConsumePurchaseAsync(purchase.ProductId, purchase.PurchaseToken);
					res = true;
				}

				return res;
			}
			catch (InAppBillingPurchaseException)
			{
			}
			catch (Exception)
			{
			}
			finally
			{
				await billing.DisconnectAsync();
			}

			return false;
		}
	}
}
