/*
 * Android versions of the shared IDependencyUtils services. They save, read, share and delete JPEG
 * images, find the camera folder, request storage permissions, read the device and network
 * country, and load a font asset for SkiaSharp. Most calls go through Platform.CurrentActivity, so
 * they need a live activity. Share writes the image through Save before wrapping the file in a
 * FileProvider URI. When Save fails on storage permission, it shows an alert and then calls
 * CheckAppPermissions.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Telephony;
using Android.Util;
using AndroidX.Core.Content;
using CrossItOff.Models;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;
using Bitmap = Android.Graphics.Bitmap;
using File = Java.IO.File;

[assembly: Dependency(typeof(CrossItOff.Droid.DependencyUtils))]

namespace CrossItOff.Droid
{
	public class DependencyUtils : IDependencyUtils
	{
		#region Methods

		/// <summary>
		/// When source exists, it is deleted, and so is a file with the same name in the SD card
		/// camera folder; when source is missing, nothing happens.
		/// </summary>
		public void DeleteCameraShot(string source)
		{
			if (System.IO.File.Exists(source))
			{
				File file = new File(source);
				file.Delete();

				System.IO.FileInfo info = new System.IO.FileInfo(source);
				var name = info.Name;

				file = new File(GetBaseFolderPath(true), name);
				if (file.Exists())
				{
					file.Delete();
				}
			}
		}

		/// <summary>
		/// Deletes every .jpg in source's folder except source itself; source must be given as the
		/// same full path string that FileInfo.FullName returns, or it is deleted too.
		/// </summary>
		public void ClearFolder(string source)
		{
			System.IO.FileInfo info = new System.IO.FileInfo(source);
			var dir = info.Directory;
			foreach (var file in dir.GetFiles("*.jpg"))
			{
				if (file.FullName != source)
					file.Delete();
			}
		}

		/// <summary>
		/// Returns the camera folder at the root of a matching volume: internal emulated storage by
		/// default, or a removable, non-emulated card when getSDPath is true. Each app files folder
		/// sits four levels below its volume root; for example,
		/// /storage/emulated/0/Android/data/{package}/files climbs to /storage/emulated/0 and gives
		/// /storage/emulated/0/DCIM/Camera. If several volumes match, the last one wins; with no
		/// match or an error, the path stays unset.
		/// </summary>
		public static string GetBaseFolderPath(bool getSDPath = false)
		{
			string path = "";
			try
			{
				//we can have multiple paths vor various kind of SD cards
				foreach (var extFile in Android.App.Application.Context.GetExternalFilesDirs(null))
				{
					bool isRemovable = Android.OS.Environment.InvokeIsExternalStorageRemovable(extFile);
					bool isEmulated = Android.OS.Environment.InvokeIsExternalStorageEmulated(extFile);

					if (getSDPath ? isRemovable && !isEmulated : !isRemovable && isEmulated)
					{
						path = System.IO.Path.Combine(extFile.ParentFile.ParentFile.ParentFile.ParentFile.AbsolutePath, "DCIM/Camera");
					}
				}
			}
			catch (System.Exception ex)
			{
				System.Console.WriteLine("GetBaseFolderPath caused the follwing exception: {0}", ex);
			}

			return path;
		}

		public void Share(Stream image)
		{
			Intent sharingIntent = new Intent(Intent.ActionSend);
			{
				sharingIntent.AddFlags(ActivityFlags.GrantReadUriPermission);
				sharingIntent.AddFlags(ActivityFlags.GrantWriteUriPermission);
				sharingIntent.SetType("image/*");

				var tempFile = Save(image, FileLocation.LocalUserStorage);

				// FileProvider turns the file path into a content URI under the package's
				// .fileprovider authority, which the receiving app can open because of the grant
				// flags set above.
				tempFile = FileProvider.GetUriForFile(Platform.CurrentActivity,
											Platform.CurrentActivity.PackageName + ".fileprovider",
											new File(tempFile))
										.ToString();

				sharingIntent.PutExtra(Intent.ExtraStream, Android.Net.Uri.Parse(tempFile));
			}

			Platform.CurrentActivity.StartActivity(Intent.CreateChooser(sharingIntent, ""));
		}

		/// <summary>
		/// Opens the file through the content resolver and returns null if the file is missing or
		/// cannot be opened; the caller owns the returned stream.
		/// </summary>
		public Stream GetImageStreamFromPath(string path)
		{
			try
			{
				if (System.IO.File.Exists(path))
				{
					var uri = Android.Net.Uri.FromFile(new Java.IO.File(path));
					return Platform.CurrentActivity.ContentResolver.OpenInputStream(uri);
				}
			}
			catch (Exception)
			{
				Log.Error("CrossItOff", $"Error reading image from {path}");
			}
			return null;
		}

		/// <summary>
		/// Decodes the stream from its start as a bitmap, picks the target path by location, writes
		/// a JPEG at quality 80 and asks the media scanner to index it; returns the path, or null
		/// on any failure.
		/// </summary>
		public string Save(Stream stream, FileLocation location, string filePath = null)
		{
			string path = string.Empty;

			try
			{
				stream.Position = 0;
				Bitmap bitmap = Android.Graphics.BitmapFactory.DecodeStream(stream);

				switch (location)
				{
					case FileLocation.Location:
						path = filePath;
						break;

					case FileLocation.SharedImage:
						var external = Android.OS.Environment.GetExternalStoragePublicDirectory(
							   Android.OS.Environment.DirectoryPictures + Java.IO.File.Separator + AppResources.AppName).AbsolutePath;

						if (!Directory.Exists(external))
						{
							Directory.CreateDirectory(external);
						}

						// Without a given name, the name comes from the current time as two-digit
						// year, month, day, T, hours, minutes and seconds. Two saves in the same
						// second therefore get the same name, and FileMode.Create overwrites the
						// first.
						filePath = filePath ?? $"CIOFF{DateTime.Now:yyMMddTHHmmss}.jpg";
						path = Path.Combine(external, filePath);
						break;

					case FileLocation.TemporarySharedStorage:
						path = Android.App.Application.Context.FilesDir.AbsolutePath + File.Separator +
							   $"CIOFF{DateTime.Now:yyMMddTHHmmss}.jpg";
						break;

					// Any other location, including the LocalUserStorage that Share uses, writes
					// the fixed temp.jpg, so each save replaces the last one.
					default:
						path = new File(Platform.CurrentActivity.GetExternalFilesDir(Android.OS.Environment.DirectoryPictures),
										"temp.jpg").ToString();
						break;
				}

				using (var os = new FileStream(path, FileMode.Create))
				{
					bitmap.Compress(Bitmap.CompressFormat.Jpeg, 80, os);
				}

				MediaScannerConnection.ScanFile(Platform.CurrentActivity, new string[] { path }, null, null);
			}
			catch (UnauthorizedAccessException)
			{
				path = null;
				// The alert runs on the main thread, and the permission request follows only after
				// the user dismisses it.
				Device.BeginInvokeOnMainThread(async () => {
					await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", AppResources.NeedToAcceptPermissions, AppResources.Ok);
					CheckAppPermissions();
				});
			}
			catch (Exception ex)
			{
				Log.Error("CrossItOff", $"Error saving image on {location}: {ex}");
				path = null;
			}

			return path;
		}

		public void DeleteFile(string path)
		{
			if (System.IO.File.Exists(path))
				System.IO.File.Delete(path);
		}

		/// <summary>
		/// Below Android 6.0 (API 23), storage permissions come at install, so nothing is
		/// requested; on newer versions both storage permissions are requested together with
		/// request code 1.
		/// </summary>
		public void CheckAppPermissions()
		{
			if (Build.VERSION.SdkInt < BuildVersionCodes.M)
			{
				return;
			}
			else
			{
				if (Platform.CurrentActivity.PackageManager.CheckPermission(Android.Manifest.Permission.ReadExternalStorage, Platform.CurrentActivity.PackageName) != Permission.Granted
					&& Platform.CurrentActivity.PackageManager.CheckPermission(Android.Manifest.Permission.WriteExternalStorage, Platform.CurrentActivity.PackageName) != Permission.Granted)
				{
					var permissions = new string[] { Android.Manifest.Permission.ReadExternalStorage,
													Android.Manifest.Permission.WriteExternalStorage};

					Platform.CurrentActivity.RequestPermissions(permissions, 1);
				}
			}
		}

		public RegionInfo GetDeviceLanguage()
		{
			return new RegionInfo(Platform.CurrentActivity.Resources.Configuration.Locale.Country);
		}

		public RegionInfo GetNetworkCountry()
		{
			// The network ISO code goes to RegionInfo as it is; a null or empty code returns null.
			string networkCountryISO = ((TelephonyManager)Platform.CurrentActivity.GetSystemService(Context.TelephonyService)).NetworkCountryIso;
			if (!string.IsNullOrEmpty(networkCountryISO))
			{
				return new RegionInfo(networkCountryISO);
			}
			return null;
		}

		/// <summary>
		/// Copies the asset into memory and rewinds it before handing it to SkiaSharp, so the
		/// typeface does not rely on the asset stream, which is disposed at the end of the using
		/// block.
		/// </summary>
		public SKTypeface GetSkiaTypefaceFromAssetFont(string fileName)
		{
			SKTypeface typeface;
			using (var stream = Platform.CurrentActivity.Assets.Open(fileName))
			{
				var streamMemory = new MemoryStream();
				stream.CopyTo(streamMemory);
				streamMemory.Flush();

				streamMemory.Position = 0;
				typeface = SKTypeface.FromStream(streamMemory);
			}
			return typeface;
		}

		#endregion Methods
	}
}
