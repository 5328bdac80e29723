/*
 * Lets the user load a photo from the camera or the gallery, draw and erase strokes, place text
 * over it, and then save or share the result. SetPicture decodes the photo and resizes it to the
 * canvas width into the static Bitmap, and the paint handler renders it through an SKScene built
 * with LinesRenderer. Committed strokes and text go on the static Actions stack, while strokes
 * still being drawn are kept per touch id in InProgressPolylines. Touch input goes to one of three
 * places: the gesture recognizer when zooming, the text popup when the text tool is armed, or
 * finger drawing otherwise. Save and share only set a flag and invalidate the surface; the next
 * paint pass snapshots the rendered surface, encodes it, writes or shares it, and clears the flag.
 */
using SkiaSharp.Views.Forms;
using SkiaSharp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TouchTracking;
using CrossItOff.Models;
using SkiaScene;
using SkiaScene.TouchManipulation;
using System.Collections.Generic;
using System;
using System.Threading.Tasks;
using System.Timers;
using System.IO;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Services;

namespace CrossItOff
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        #region "Members"
        /// <summary>
        /// Path of the most recent camera shot, which SetPicture passes to DeleteCameraShot when
        /// asked to delete after loading.
        /// </summary>
        public static string PhotoPath = string.Empty;
        /// <summary>
        /// Undo stack of committed items, holding both FingerPaintPolyline and PaintText. It is
        /// typed as object so strokes and text keep one shared order for undo.
        /// </summary>
        public static Stack<object> Actions = new Stack<object>();
        /// <summary>
        /// Keyed by touch id so several fingers can draw at once. An entry lives from Pressed until
        /// Released, when it moves to Actions, or until Cancelled, when it is dropped.
        /// </summary>
        public static Dictionary<long, FingerPaintPolyline> InProgressPolylines = new Dictionary<long, FingerPaintPolyline>();
        
        /// <summary>
        /// Created lazily on the first paint pass that has a bitmap. Until then it is null, and
        /// SetSceneCenter returns early.
        /// </summary>
        ISKScene _scene;
        private ITouchGestureRecognizer _touchGestureRecognizer;
        private ISceneGestureResponder _sceneGestureResponder;
        /// <summary>
        /// Asks the next paint pass to share a snapshot of the surface. It is cleared after sharing
        /// or on a paint error.
        /// </summary>
        private bool _shareFlag = false;
        private MainPageViewModel _vm = new MainPageViewModel();
        /// <summary>
        /// Photo already resized to the canvas pixel width. A null value means no image is loaded,
        /// which blocks touch input, the tools, save and share, and keeps the shake hint running.
        /// </summary>
        public static SKBitmap Bitmap;
        /// <summary>
        /// Offsets that centre the bitmap on the canvas, recomputed on every paint. For example, a
        /// 1080x1920 canvas with a 1080x810 bitmap gives X = 0 and Y = 555.
        /// </summary>
        public static int BitmapX;
        public static int BitmapY;
       
        /// <summary>
        /// System.Timers.Timer with a 4000 ms interval that repeats by default. Each tick shakes
        /// the open and camera buttons while no image is loaded.
        /// </summary>
        Timer TimerAnimation = new Timer(4000);
        #endregion


        #region XF items
        /// <summary>
        /// The four tool buttons act as a dropdown. When collapsed, only the selected one is
        /// visible; when expanded, all four are.
        /// </summary>
        public List<Button> GroupedButtons = new List<Button>();
        /// <summary>
        /// True while the text tool is armed, so the next touch opens the text popup instead of
        /// drawing.
        /// </summary>
        private bool _willWrite = false;
        /// <summary>
        /// True while the text popup is open. The paint handler returns at once, without clearing
        /// or drawing.
        /// </summary>
        private bool _isWriting = false;
        /// <summary>
        /// Asks the next paint pass to write a snapshot to disk. It is cleared after the write or
        /// on a paint error.
        /// </summary>
        private bool _saveFlag = false;
        public IAdIntersitial AdsIntersitial = DependencyService.Get<IAdIntersitial>();
        private bool menuOpened = false;
        public enum ModeSelected
        {
            Pencil,
            Erase,
            Text,
        }
        /// <summary>
        /// Sets the stroke colour and blend mode in DrawWithFinger. Text mode is acted on through
        /// _willWrite, not through this field.
        /// </summary>
        private ModeSelected Mode = ModeSelected.Pencil;
        private Button _selectedButton;
        #endregion


        public MainPage()
        {
            BindingContext = _vm;
            InitializeComponent();
            // Built after InitializeComponent, because the named buttons are only assigned there.
            GroupedButtons = new List<Button>() { PencilButton, EraserButton,  TextButton, ZoomButton };
            // Starts with the pencil selected, which also hides the other three buttons.
            SetButtonSelected(PencilButton);
            SizeChanged += MainPage_SizeChanged;
            TimerAnimation.Elapsed += TimerAnimation_Elapsed;
            TimerAnimation.Start();
            // Runs in a background task so the constructor does not wait for the picker to be
            // built.
            Task.Run(() => { CreateColorPicker(); });
        }

        private void CreateColorPicker()
        {
            // One picker is shared app-wide and built only once. Its Disappearing handler raises a
            // property change so the colour shown on this page refreshes after a pick.
            if (App.ColorPicker == null)
            {
                App.ColorPicker = new ColorPickerView();
                App.ColorPicker.Disappearing += (o, args) =>
                {
                    _vm.RaiseOnPropertyChange(nameof(_vm.ColorMainWithOpacity));
                };
            }
        }

        void MainPage_SizeChanged(object sender, System.EventArgs e)
        {
            SetSceneCenter();
        }

        /// <summary>
        /// Points the scene at the canvas pixel centre, for example (540, 960) on a 1080x1920
        /// canvas. It runs again on every size change.
        /// </summary>
        void SetSceneCenter()
        {
            if (_scene == null) { return; }
            var sceneCenter = new SKPoint(CanvasView.CanvasSize.Width / 2, CanvasView.CanvasSize.Height / 2);
            _scene.ScreenCenter = sceneCenter;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.BackgroundColor = Common.DarkGray;
            // The description is shown only while there is no image.
            ContentViewDescription.IsVisible = Bitmap == null;
            App.CheckReview();
        }

        private async void TimerAnimation_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Shakes the open button first, then the camera button, one after the other.
            if (Bitmap == null) { await ShakeControl(OpenButton); await ShakeControl(CameraButton); }
        }

        /// <summary>
        /// Five moves of 30 ms each, about 150 ms in total, ending back at the origin.
        /// </summary>
        private async Task ShakeControl(View control)
        {
            await control.TranslateTo(3, 0, 30);
            await control.TranslateTo(-3, 0, 30);
            await control.TranslateTo(0, -3, 30);
            await control.TranslateTo(0, 3, 30);
            await control.TranslateTo(0, 0, 30);
        }

        async void CameraButton_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                await CrossMedia.Current.Initialize();
                App.Utils.CheckAppPermissions();
                var options = new StoreCameraMediaOptions()
                {
                    PhotoSize = PhotoSize.Medium,
                    CompressionQuality = 92,
                    SaveToAlbum = false
                };
                var file = await CrossMedia.Current.TakePhotoAsync(options);
                // A cancelled capture gives null, and the current image and strokes are kept.
                if (file == null) { return; }
                PhotoPath = file.Path;
                // Clears the old strokes and text before the new photo loads, so they do not cover
                // it.
                ResetScene();
                SetPicture(file.GetStream());
                // A null LastPhotoPath marks the image as unsaved. The first save then builds a
                // file name from LastPhotoTakenPath and deletes the temporary shot.
                Settings.LastPhotoPath = null; //null bc is temporal
                Settings.LastPhotoTakenPath = file.Path; //saves the temporal path for the generated node
                Settings.CurrentImageIsFromGallery = false;
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.ToString(), "Ok");
            }
        }

        /// <summary>
        /// Drops all committed and in-progress drawing and any pending save. The scene object
        /// itself is kept.
        /// </summary>
        private void ResetScene()
        {
            _saveFlag = false;
            InProgressPolylines.Clear();
            Actions.Clear();
        }

        /// <summary>
        /// Decoding and resizing run on the main thread through BeginInvokeOnMainThread; Task.Run
        /// only queues that work. Being async void, callers do not wait, and the loader stays
        /// visible until the finally block.
        /// </summary>
        private async void SetPicture(Stream stream, bool deleteAfterLoad = false)
        {
            try
            {
                if (stream != null)
                {
                    Loader.IsVisible = true;
                    await Task.Run(() =>
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            try
                            {
                                // Frees the previous photo before it is replaced.
                                Bitmap?.Dispose();
                                Bitmap = SKBitmap.Decode(stream);
                                if (deleteAfterLoad)
                                {
                                    App.Utils.DeleteCameraShot(PhotoPath);
                                }
                                // Scales to fit the canvas width. For example, on a canvas 1080 px
                                // wide a 2160x1620 photo gets scale 0.5 and becomes 1080x810. A
                                // tall photo can end up taller than the canvas.
                                float scale = CanvasView.CanvasSize.Width / Bitmap.Width;
                                float width = Bitmap.Width * scale;
                                float height = Bitmap.Height * scale;

                                var info = new SKImageInfo((int)width, (int)height);
                                // Keeps the full-size decode so it can be freed once Resize has
                                // returned the new bitmap.
                                var decoded = Bitmap;
                                Bitmap = Bitmap.Resize(info, SKFilterQuality.Medium);
                                decoded.Dispose();
                                // Triggers a paint, which creates the scene on first use and
                                // renders the new image.
                                CanvasView.InvalidateSurface();
                            }
                            catch (Exception ex)
                            {
                                System.Console.WriteLine(ex.ToString());
                                DisplayAlert(string.Empty, AppResources.GenericError, AppResources.Ok);
                            }
                            finally
                            {
                                // Runs on success and on failure, so the loader never stays stuck.
                                ContentViewDescription.IsVisible = false;
                                this.BackgroundColor = Common.DarkGray;
                                Loader.IsVisible = false;
                            }
                        });
                    });
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Renders the scene, and also performs any deferred save or share requested by the flags.
        /// </summary>
        void CanvasView_OnPaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            try
            {
                // While the text popup is open, the surface is left as it was.
                if (_isWriting) { return; }
                var info = e.Info;
                var surface = e.Surface;
                var canvas = surface.Canvas;
                canvas.Clear();

                //Leaving page and comming back
                if (!string.IsNullOrEmpty(Settings.LastPhotoPath) && Bitmap == null && !Loader.IsVisible)
                {
                    // Reloads a previously saved edit when the page has an image path but no
                    // bitmap in memory. The loader check stops a second load from starting while
                    // SetPicture is already running, since it shows the loader first.
                    App.Utils.CheckAppPermissions();
                    Stream stream = App.Utils.GetImageStreamFromPath(Settings.LastPhotoPath);
                    SetPicture(stream);
                }

                if (Bitmap != null)
                {
                    if (_scene == null)
                    {
                        InitScene();
                    }

                    BitmapX = (int)(CanvasView.CanvasSize.Width - Bitmap.Width) / 2;
                    BitmapY = (int)(CanvasView.CanvasSize.Height - Bitmap.Height) / 2;
                    // The bitmap and drawing are drawn through the scene, which applies its own
                    // zoom and pan.
                    _scene.Render(canvas);

                    // The snapshot is of the rendered surface, so the saved or shared file matches
                    // the canvas as drawn rather than the original photo.
                    if (_shareFlag || _saveFlag)
                    {
                        using var snapshot = surface.Snapshot();
                        using Stream img = snapshot.Encode(SKEncodedImageFormat.Jpeg, 80).AsStream(true);
                        // If both flags are set, this pass only shares. _saveFlag stays set and is
                        // handled on a later paint.
                        if (_shareFlag)
                        {
                            App.Utils.Share(img);
                            _shareFlag = false;
                            AdsIntersitial.ShowAd();
                        }
                        else if (_saveFlag)
                        {
                            //new shot
                            if (string.IsNullOrEmpty(Settings.LastPhotoPath))
                            {
                                // First save of this image. The name comes from the source file:
                                // "IMG_1.jpeg" stays "IMG_1.jpeg", and a name with no extension
                                // becomes "IMG_1.jpg".
                                FileInfo photoInfo = Settings.CurrentImageIsFromGallery ? new FileInfo(Settings.LastGalleryPickedPath) : new FileInfo(Settings.LastPhotoTakenPath);
                                var extension = string.IsNullOrEmpty(photoInfo.Extension) ? "jpg" : photoInfo.Extension;
                                string filename = Path.GetFileNameWithoutExtension(photoInfo.Name) + "." + extension.TrimStart('.');
                                //we save the new path for future reference - it won't ovewrite.
                                Settings.LastPhotoPath = App.Utils.Save(img, FileLocation.PicFolder, filename);

                                //if it was taken with camera we need to delete the temp file.
                                if (!Settings.CurrentImageIsFromGallery && Settings.LastPhotoPath != null)
                                {
                                    // The temporary camera file is deleted only after the save has
                                    // returned a path. Gallery originals are never deleted here.
                                    App.Utils.DeleteFile(Settings.LastPhotoTakenPath);
                                }
                            }
                            //Edited picture already exists since we're overwriting it
                            else
                            {
                                // Overwrites the file written by the first save.
                                App.Utils.Save(img, FileLocation.Custom, Settings.LastPhotoPath);
                            }
                            _saveFlag = false;
                        }
                    }
                    // Hides the loader that SetPicture, save or share showed, once rendering is
                    // done.
                    Loader.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                // Clearing both flags stops the next paint from trying the failed save or share
                // again.
                _shareFlag = _saveFlag = false;
                Loader.IsVisible = false;
                DisplayAlert(string.Empty, AppResources.GenericError, AppResources.Ok);
            }
        }

        private void InitScene()
        {
            // The scene allows zoom from 1x to 3x. The responder redraws the canvas on each
            // manipulation, limited to 100 frames per second.
            _scene = new SKScene(new LinesRenderer()) { MaxScale = 3, MinScale = 1 };
            SetSceneCenter();

            _touchGestureRecognizer = new TouchGestureRecognizer();
            _sceneGestureResponder = new SceneGestureRenderingResponder(
                () => CanvasView.InvalidateSurface(),
                _scene,
                _touchGestureRecognizer) { TouchManipulationMode = TouchManipulationMode.IsotropicScale, MaxFramesPerSecond = 100 };
            // A factor of 1 means a double tap does not zoom. Instead, the handler below leaves
            // zoom mode.
            _sceneGestureResponder.DoubleTapScaleFactor = 1;

            _sceneGestureResponder.StartResponding();
            _touchGestureRecognizer.OnDoubleTap += _touchGestureRecognizer_OnDoubleTap;
        }

        void _touchGestureRecognizer_OnDoubleTap(object sender, TapEventArgs args)
        {
            SetZoom(false);
        }

        /// <summary>
        /// Converts view units to canvas pixels, then maps the result through the scene transform
        /// so a stroke lands on the image point under the finger at any zoom. For example, a canvas
        /// 1080 px wide shown 360 units wide gives a factor of 3, so the touch (100, 200) becomes
        /// (300, 600) before the scene mapping.
        /// </summary>
        private SKPoint ConvertToPixel(Point pt)
        {
            SKPoint point = new SKPoint((float)(CanvasView.CanvasSize.Width * pt.X / CanvasView.Width), (float)(CanvasView.CanvasSize.Height * pt.Y / CanvasView.Height));
            return _scene.GetCanvasPointFromViewPoint(point);
        }

        /// <summary>
        /// Rotates the point about (cx, cy) by rad radians. For example, (2, 1) about (1, 1) by π/2
        /// becomes the offset (1, 0), rotates to (0, 1), and ends at (1, 2).
        /// </summary>
        private SKPoint RotatePoint(SKPoint point, int cx, int cy, float rad)
        {
            float sinRad = (float)Math.Sin(rad);
            float cosRad = (float)Math.Cos(rad);
            float translateX = point.X - cx;
            float translateY = point.Y - cy;
            float xnew = translateX * cosRad - translateY * sinRad;
            float ynew = translateX * sinRad + translateY * cosRad;
            return new SKPoint(xnew + cx, ynew + cy);
        }

        /// <summary>
        /// Scales by the width ratio only. It is used for X, for Y and for stroke width.
        /// </summary>
        private float ConvertToPixel(float fl)
        {
            return (float)(CanvasView.CanvasSize.Width * fl / CanvasView.Width);
        }

        async void TouchEffect_OnTouchAction(object sender, TouchActionEventArgs args)
        {
            try
            {
                if (Bitmap != null)
                {
                    if (_vm.IsZooming)
                    {
                        // When zooming, the recognizer gets raw canvas pixels without the scene
                        // mapping, because it moves the scene itself.
                        _touchGestureRecognizer.ProcessTouchEvent(args.Id, args.Type, new SKPoint(ConvertToPixel((float)args.Location.X), ConvertToPixel((float)args.Location.Y)));
                    }
                    else if (_willWrite)
                    {
                        await StartWriting(args);
                    }
                    else
                    {
                        DrawWithFinger(args);
                    }
                }
            }
            catch (Exception)
            {
                // After any failure while handling a touch, zoom mode is left and the scene and
                // recognizer are rebuilt.
                SetZoom(false);
                InitScene();
            }
        }

        private void DrawWithFinger(TouchActionEventArgs args)
        {
            TouchActionType type = args.Type;
            Point pt = args.Location;
            switch (type)
            {
                case TouchActionType.Pressed:
                    // A repeated Pressed for the same id is ignored, so the stroke already in
                    // progress is kept.
                    if (!InProgressPolylines.ContainsKey(args.Id))
                    {
                        var poly = new FingerPaintPolyline
                        {
                            StrokeColor = Mode == ModeSelected.Erase ? Color.Transparent : Settings.ColorMainWithOpacity,
                            BlendMode = Mode == ModeSelected.Erase ? SKBlendMode.Clear : SKBlendMode.SrcOver,
                            StrokeWidth = ConvertToPixel((float)ThicknessView.SelectedThickness),
                        };
                        poly.Path.MoveTo(ConvertToPixel(pt));
                        InProgressPolylines.Add(args.Id, poly);
                        CanvasView.InvalidateSurface();
                    }
                    break;
                case TouchActionType.Moved:
                    if (InProgressPolylines.ContainsKey(args.Id))
                    {
                        InProgressPolylines[args.Id].Path.LineTo(ConvertToPixel(pt));
                        CanvasView.InvalidateSurface();
                    }
                    break;
                case TouchActionType.Released:
                    if (InProgressPolylines.ContainsKey(args.Id))
                    {
                        // Releasing commits the stroke to the undo stack.
                        Actions.Push(InProgressPolylines[args.Id]);
                        InProgressPolylines.Remove(args.Id);
                        CanvasView.InvalidateSurface();
                    }
                    break;
                case TouchActionType.Cancelled:
                    if (InProgressPolylines.ContainsKey(args.Id))
                    {
                        // A cancelled touch is dropped without being committed.
                        InProgressPolylines.Remove(args.Id);
                        CanvasView.InvalidateSurface();
                    }
                    break;
            }
        }

        /// <summary>
        /// Clearing _willWrite stops further touches during the animation and popup from opening a
        /// second popup. _isWriting pauses painting until the popup closes.
        /// </summary>
        private async Task StartWriting(TouchActionEventArgs args)
        {
            try
            {
                _isWriting = true;
                _willWrite = false;
                await AnimateWriting(args.Location);
                var popUp = new TextPage(args.Location);
                popUp.Disappearing += (s, e) =>
                {
                    // Popup closed: painting resumes, and the text is committed only if some was
                    // entered.
                    _isWriting = false;

                    if (!string.IsNullOrEmpty(popUp.Text))
                    {
                        var paintText = new PaintText(popUp.Text)
                        {
                            TextColor = Settings.ColorMainWithOpacity,
                            BlendMode = SKBlendMode.SrcOver,
                            TextSize = (float)(Settings.TextSize * DeviceDisplay.MainDisplayInfo.Density),
                            Location = ConvertToPixel(args.Location),
                            FontAttributes = popUp.FontAttributes,
                            FontPick = popUp.FontPick ?? Settings.SelectedFontPick,
                        };
                        Actions.Push(paintText);
                        CanvasView.InvalidateSurface();
                    }
                    // Re-arms the text tool, so the next tap writes again.
                    _willWrite = true;
                    popUp = null;
                    _vm.RaiseOnPropertyChange(nameof(_vm.ColorMainWithOpacity));
                };
                await PopupNavigation.Instance.PushAsync(popUp, false);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Only requests a share; the paint pass does the snapshot and the share.
        /// </summary>
        private async void ShareButton_OnClicked(object sender, EventArgs e)
        {
            SetZoom(false);
            if (Bitmap != null)
            {
                App.Utils.CheckAppPermissions();
                Loader.IsVisible = true;
                _shareFlag = true;
                // Task.Run only posts the invalidate back to the main thread.
                await Task.Run(() =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        CanvasView.InvalidateSurface();
                    });
                });
            }
        }

        private async void ColorButton_OnClicked(object sender, EventArgs e)
        {
            ((Button)sender).IsEnabled = false;
            try
            {
                CloseDropdownButtons();
                SetZoom(false);
                if (App.ColorPicker == null)
                {
                    CreateColorPicker();
                }
                await PopupNavigation.Instance.PushAsync(App.ColorPicker, false);
            }
            catch (Exception ex)
            {

            }
            ((Button)sender).IsEnabled = true;
        }

        private void CloseDropdownButtons()
        {
            // Collapses the dropdown to the selected tool only.
            GroupedButtons.ForEach(p => p.IsVisible = p == _selectedButton);
            menuOpened = false;
        }

        private void OpenDropdownButton()
        {
            GroupedButtons.ForEach(p => p.IsVisible = true);
            menuOpened = true;
        }

        private async void ThicknessButton_OnClicked(object sender, EventArgs e)
        {
            try
            {
                ((Button)sender).IsEnabled = false;
                CloseDropdownButtons();
                SetZoom(false);
                var popup = new ThicknessView();
                await PopupNavigation.Instance.PushAsync(popup, false);
                ((Button)sender).IsEnabled = true;
            }
            catch (Exception ex)
            {
                
            }
        }

        private async void OpenButton_OnClicked(object sender, EventArgs e)
        {
            SetZoom(false);
            App.Utils.CheckAppPermissions();
            OpenButton.IsEnabled = false;
            try
            {
                PickMediaOptions options = new PickMediaOptions()
                {
                    PhotoSize = PhotoSize.Medium,
                    CompressionQuality = 80,
                };
                MediaFile mediaFile = await CrossMedia.Current.PickPhotoAsync(options);

                // A cancelled pick gives a null mediaFile and so a null stream, which leaves the
                // current image alone. The stream returned has the photo's rotation applied.
                Stream photoStream = mediaFile?.GetStreamWithImageRotatedForExternalStorage();

                if (photoStream != null)
                {
                    // A null LastPhotoPath makes the first save write a new file. The gallery flag
                    // keeps the source file from being deleted.
                    Settings.LastPhotoPath = null;
                    Settings.LastGalleryPickedPath = mediaFile.Path;
                    Settings.CurrentImageIsFromGallery = true;
                    ResetScene();
                    SetPicture(photoStream);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
                await DisplayAlert(string.Empty, AppResources.GenericError, AppResources.Ok);
            }
            OpenButton.IsEnabled = true;
        }

        private void GroupedButton_OnClicked(object sender, EventArgs e)
        {
            if (Bitmap != null)
            {
                SetZoom(false);
                // The first tap on any tool only expands the menu; a second tap picks a tool.
                if (!menuOpened)
                {
                    OpenDropdownButton();
                }
                else if ((sender == ZoomButton || sender == TextButton) && !Settings.DonatedEver && Settings.DateUnlockFeature <= DateTime.Now)
                {
                    CloseDropdownButtons();
                    PopupNavigation.Instance.PushAsync(new DialogPage(sender == ZoomButton ? Feature.Zoom : Feature.Write));
                }
                else
                {
                    SetButtonSelected((Button)sender);
                    menuOpened = false;
                }
            }
        }

        private void SetButtonSelected(Button button)
        {
            // Restyles all four buttons, so only the chosen one stays visible and highlighted.
            GroupedButtons.ForEach(p => SetButtonSelected(p, p == button));
            if (button == PencilButton) { Mode = ModeSelected.Pencil; };
            if (button == EraserButton) { Mode = ModeSelected.Erase; };
            if (button == TextButton) { Mode = ModeSelected.Text; };
            // Choosing zoom toggles zoom and leaves Mode unchanged.
            if (button == ZoomButton) { SetZoom(!_vm.IsZooming); };
            // Only the text button arms writing. Any other choice disarms it.
            _willWrite = button == TextButton;

        }
        /// <summary>
        /// Applies the selected style (64-unit accent button) or the unselected style (45-unit
        /// white button). It also records the selected button for CloseDropdownButtons.
        /// </summary>
        private void SetButtonSelected(Button button, bool selected)
        {
            button.IsVisible = selected;
            if (selected)
            {
                button.BackgroundColor = Common.Accent;
                button.BorderWidth = 1;
                button.TextColor = Color.White;
                button.HeightRequest = 64;
                button.WidthRequest = 64;
                button.FontSize = 28;
                _selectedButton = button;
            }
            else
            {
                button.BackgroundColor = Color.White;
                button.TextColor = Common.DarkRed;
                button.BorderWidth = 0;
                button.HeightRequest = 45;
                button.WidthRequest = 45;
                button.FontSize = 20;
            }

        }

        private void UndoButton_OnClicked(object sender, EventArgs e)
        {
            SetZoom(false);
            if (Actions.Count > 0)
            { 
                // Removes the most recent committed stroke or text. Strokes still in progress are
                // not affected.
                Actions.Pop();
                CanvasView.InvalidateSurface();
            }
        }

        private void SaveButton_OnClicked(object sender, EventArgs e)
        {
            SetZoom(false);
            SavePicture();
            // The ad is shown right after the request, before the deferred paint pass has written
            // the file.
            AdsIntersitial.ShowAd();
        }

        /// <summary>
        /// Only requests a save; the paint pass picks the new-file or overwrite branch and performs
        /// the write.
        /// </summary>
        public async void SavePicture()
        {
            if (Bitmap != null)
            {
                Loader.IsVisible = true;
                _saveFlag = true;
                await Task.Run(() =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        CanvasView.InvalidateSurface();
                    });
                });
            }
        }

        private async void DonateButton_Clicked(object sender, System.EventArgs e)
        {
            DonateButton.IsEnabled = false;
            await Navigation.PushModalAsync(new DonatePage());
            DonateButton.IsEnabled = true;
        }

        private void ZoomButton_Clicked(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// The flag changes at once. The hint animation plays only when zoom is turned on and takes
        /// about 800 ms (100 + 275 + 50 + 275 + 50 + 50).
        /// </summary>
        private async void SetZoom(bool active)
        {
            _vm.IsZooming = active;
            if (_vm.IsZooming)
            {
                ImagePinch.Opacity = 0;
                ImagePinch.Source = "pinch";
                ImagePinch.IsVisible = true;
                await ImagePinch.FadeTo(1, 100);
                await ImagePinch.ScaleTo(2.5, 275);
                await ImagePinch.ScaleTo(1, 50);
                ImagePinch.Source = "move";
                await ImagePinch.ScaleTo(2.5, 275);
                await ImagePinch.ScaleTo(1, 50);
                await ImagePinch.FadeTo(0, 50);
                ImagePinch.IsVisible = false;
            }
        }

        private void TextButton_Clicked(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Places the icon with its bottom-right corner at the touch point, then blinks it twice
        /// over 400 ms. It ends fully transparent, while IsVisible stays true.
        /// </summary>
        private async Task AnimateWriting(Point location)
        {
            ImageText.IsVisible = true;
            await ImageText.TranslateTo(location.X - ImageText.Width, location.Y - ImageText.Height, 0);
            await ImageText.FadeTo(1, 100);
            await ImageText.FadeTo(0, 100);
            await ImageText.FadeTo(1, 100);
            await ImageText.FadeTo(0, 100);
        }
    }
}
