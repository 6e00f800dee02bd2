/*
 * Shows a borderless splash screen from an embedded image, with version, edition, build type and
 * an ILaysenseInfo status line painted on it, through a per-pixel-alpha layered window. All state
 * is static and only one form exists at a time. Show creates and paints it, Update brings it
 * forward, EnterModalLoop can pump messages until one of two input messages arrives, and Hide
 * closes and disposes it. Text positions come from the settings or, where left empty, are computed
 * once by CalculateGraphics from the measured text and the form width.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;

using Devart.Common;
using Devart.Shell.Utils;
namespace Devart.Shell.Studio
{
	public class SplashForm: Form
	{
		/// <summary>
		/// The single live instance; null before Show and after Hide.
		/// </summary>
		private static SplashForm splashForm = null;
		/// <summary>
		/// While true, EnterModalLoop keeps pumping and DrawInfo adds the prompt text. Hide clears
		/// it to end the loop.
		/// </summary>
		private static bool closeOnInputIvent = false;
		private static Font font;
		private static Font boldFont;
        private static Font editionFont;
        private static Bitmap splashImage;
        private static string versionText;
        private static string editionText, buildTypeText, laysenseText, closeOnInputEventText;
        private static PointF versionTextPosition, localizationTextPosition, buildTypeTextPosition, laysenseTextPosition, closeOnInputEventTextPosition;

        /// <summary>
        /// Shows Splash Form
        /// </summary>
        /// <param name="initParameters"></param>
        public static void Show(StudioInitParameters initParameters) {
            // Later calls skip setup and only repaint the existing form. A missing assembly,
            // resource name or stream makes Show return without a splash.
            if (splashForm == null) {
                if (initParameters.SplashSettings.ImageResourceAssembly == null)
                    return;
                if (string.IsNullOrEmpty(initParameters.SplashSettings.ImageResourceName))
                    return;

                System.IO.Stream stream = initParameters.SplashSettings.ImageResourceAssembly.GetManifestResourceStream(initParameters.SplashSettings.ImageResourceName);
                if (stream == null)
                    return;

                splashImage = new Bitmap(stream);
                if (splashImage == null)
                    return;

                splashForm = new SplashForm();

                versionTextPosition = initParameters.SplashSettings.VersionTextPosition;
                localizationTextPosition = initParameters.SplashSettings.LocalizationTextPosition;
                buildTypeTextPosition = initParameters.SplashSettings.BuildTypeTextPosition;
                laysenseTextPosition = initParameters.SplashSettings.MiscTextPosition;
                closeOnInputEventTextPosition = initParameters.SplashSettings.CloseOnInputEventTextPosition;

                WinUtils.FixFPU();
                font = WinUtils.FontTahoma;
                boldFont = new Font(font.FontFamily, 8, FontStyle.Bold);
                editionFont = new Font(font.FontFamily, 9, FontStyle.Bold);


                Version version = initParameters.ProductInfo.Version;
                versionText = String.Format(CultureInfo.CurrentCulture, "{0} {1}.{2}.{3}", ShellSR.Version, version.Major, version.Minor, version.Build);
                if (version.Revision != 0)
                    versionText = versionText + "." + version.Revision;

                editionText = initParameters.SplashSettings.FormText;
                // Without FormText, the product ID is used, with " Edition" appended unless the
                // locale's two-letter language is "ru" (case-insensitive). An empty ID stays
                // empty.
                if (string.IsNullOrEmpty(editionText)) {
                    editionText = initParameters.ProductInfo.GetString(ProductInfoString.ID);
                    if (!string.IsNullOrEmpty(editionText) && !ServiceManager.Shell.LocaleInfo.TwoLetterISOLanguageName.Equals("ru", StringComparison.InvariantCultureIgnoreCase))
                        editionText += " Edition";
                }

                // Only Alpha and Beta builds get a label; any other build type leaves it null, so
                // DrawInfo skips it.
                if (initParameters.ProductInfo.BuildType == BuildType.Alpha)
                    buildTypeText = GlossaryRes.Alpha;
                else if (initParameters.ProductInfo.BuildType == BuildType.Beta)
                    buildTypeText = GlossaryRes.Beta;

                int laysenseStatus = 0;
                ILaysenseInfo laysenseInfo = initParameters.ProductInfo as ILaysenseInfo;
                if (laysenseInfo != null)
                    laysenseStatus = laysenseInfo.LaysenseStatus;

                // A status of zero, or product info without ILaysenseInfo, means no status line.
                // The format string is read from ShellSR by a key passed through
                // MiscUtils.FromBase64.
                if (laysenseStatus != 0) {
                    string trialStr = new StringResourceAttribute(typeof(ShellSR), MiscUtils.FromBase64("VHJpYWxEYXlz")).GetValue();
                    // Shift binds tighter than &, so the second argument is the high 16 bits: a
                    // status of 0x0003001E passes 30 and 3.
                    laysenseText = String.Format(CultureInfo.CurrentCulture, trialStr, laysenseStatus & 0xFFFF, laysenseStatus >> 16 & 0xFFFF);
                }

                
                closeOnInputEventText = "<press any key to continue>";

                // The form is shown first, so its handle exists with the layered style before
                // SetBitmap pushes the image to it.
                splashForm.Show();
                splashForm.SetBitmap(splashImage, 255);
            }
            ((Control)splashForm).Update();
        }

        /// <summary>
        /// Does nothing when no splash is showing.
        /// </summary>
        public static void Update() {
            if (splashForm != null) {
                splashForm.BringToFront();
                ((Control)splashForm).Update();
            }
        }

		/// <summary>
		/// Clearing closeOnInputIvent also ends an EnterModalLoop that is still pumping.
		/// </summary>
		public static void Hide()
		{
			if (splashForm != null) 
			{
				closeOnInputIvent = false;
				splashForm.Close();
				splashForm.Dispose();
				splashForm = null;

				boldFont.Dispose();
				boldFont = null;
			}
		}

		/// <summary>
		/// Blocks the caller and pumps messages itself until one of two input message codes arrives
		/// or Hide runs from a dispatched message. The image is repainted first with the flag set,
		/// so the prompt text is drawn.
		/// </summary>
		public static void EnterModalLoop()
		{
			if (splashForm != null)
			{
				Update();
				closeOnInputIvent = true;
				splashForm.SetBitmap(splashImage, 255);
				splashForm.Cursor = Cursors.Arrow;
				while (closeOnInputIvent)
				{
					NativeMethods.Message msg = new NativeMethods.Message();
					// PeekMessage only tests for a message; the GetMessage variant matching the
					// target window's Unicode-ness then removes it. If GetMessage returns false,
					// the loop goes round and re-checks the flag.
					if (UnsafeNativeMethods.PeekMessage(ref msg, IntPtr.Zero, 0, 0, 0))
					{
						bool unicodeWindow = msg.hwnd != IntPtr.Zero && UnsafeNativeMethods.IsWindowUnicode(msg.hwnd);
						if (unicodeWindow)
                        {
                            if (!UnsafeNativeMethods.GetMessageW(ref msg, IntPtr.Zero, 0, 0))
                                continue;
						}
						else
                        {
                            if (!UnsafeNativeMethods.GetMessageA(ref msg, IntPtr.Zero, 0, 0))
                                continue;
						}
						UnsafeNativeMethods.TranslateMessage(ref msg);
						// The two ending messages are consumed here and not dispatched.
						if (msg.message == 0x102 || msg.message == 0x202) {
							break;
						}
						if (unicodeWindow)
							UnsafeNativeMethods.DispatchMessageW(ref msg);
						else
							UnsafeNativeMethods.DispatchMessageA(ref msg);
					}
					else
					{
						// Waits 5 ms when the queue is empty, instead of spinning.
						System.Threading.Thread.Sleep(5);
					}
				}
			}
			// Covers both the case of no splash at all and Hide having been called during the
			// loop.
			if (splashForm == null)
				return;
			// Switches back to the wait cursor and drops the prompt flag before repainting.
			splashForm.Cursor = Cursors.WaitCursor;
			closeOnInputIvent = false;
			Update();
			splashForm.Refresh();
		}

		/// <summary>
		/// Private, so instances come only from Show.
		/// </summary>
		private SplashForm
			()
		{
			InitializeComponent();
            Icon = ServiceManager.Shell.ProductInfo.Icon;
			FormBorderStyle = FormBorderStyle.None;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				splashImage.Dispose();
			base.Dispose(disposing);
		}

		public void SetBitmap(Bitmap bitmap, byte opacity)
		{
			DrawInfo(bitmap);
			IntPtr screenDc = UnsafeNativeMethods.GetDC(IntPtr.Zero);
			IntPtr memDc = UnsafeNativeMethods.CreateCompatibleDC(screenDc);
			IntPtr hBitmap = IntPtr.Zero;
			IntPtr oldBitmap = IntPtr.Zero;
			try
			{
				hBitmap = bitmap.GetHbitmap(Color.FromArgb(0));  // grab a GDI handle from this GDI+ bitmap
				oldBitmap = UnsafeNativeMethods.SelectObject(memDc, hBitmap);
				NativeMethods.SIZE size = new NativeMethods.SIZE(bitmap.Width, bitmap.Height);
				NativeMethods.POINT pointSource = new NativeMethods.POINT(0, 0);
				NativeMethods.POINT topPos = new NativeMethods.POINT(Left, Top);
				// AC_SRC_ALPHA uses the bitmap's per-pixel alpha, scaled by the constant opacity;
				// 255 leaves it unscaled.
				NativeMethods.BLENDFUNCTION blend = new NativeMethods.BLENDFUNCTION();
				blend.BlendOp = NativeMethods.AC_SRC_OVER;
				blend.BlendFlags = 0;
				blend.SourceConstantAlpha = opacity;
				blend.AlphaFormat = NativeMethods.AC_SRC_ALPHA;
				// Positions the window at its current Left/Top and sizes it to the bitmap in the
				// same call.
				UnsafeNativeMethods.UpdateLayeredWindow(this.Handle, screenDc, ref topPos, ref size, memDc, ref pointSource, 0, ref blend, NativeMethods.ULW_ALPHA);
			}
			finally
			{
				// Cleanup runs even if a GDI call throws. The old bitmap is reselected before the
				// new one is deleted, and only when one was created.
				UnsafeNativeMethods.ReleaseDC(IntPtr.Zero, screenDc);
				if (hBitmap != IntPtr.Zero)
				{
					UnsafeNativeMethods.SelectObject(memDc, oldBitmap);
					UnsafeNativeMethods.DeleteObject(hBitmap);
				}
				UnsafeNativeMethods.DeleteDC(memDc);
			}
		}

		protected override CreateParams CreateParams
		{
			get
			{
				// SetBitmap's UpdateLayeredWindow call needs the layered style; the designer gets
				// the plain parameters.
				if (!DesignMode)
				{
					CreateParams cp = base.CreateParams;
					cp.ExStyle |= 0x00080000; // layered window
					return cp;
				}
				return base.CreateParams;
			}
		}
        
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            // Sizes the form to the image and centres it in the primary working area; for example,
            // 1920 x 1040 with a 500 x 300 image gives Left 710 and Top 370.
            this.Size = splashImage.Size;
            Size screen = Screen.PrimaryScreen.WorkingArea.Size;
            Left = (screen.Width - Width) / 2;
            Top = (screen.Height - Height) / 2;
        }

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleMode = AutoScaleMode.None;
			this.ClientSize = new Size(292, 266);
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.Name = "SplashForm";
			this.ControlBox = false;
			this.Cursor = Cursors.Arrow;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.ResumeLayout(false);

		}

        /// <summary>
        /// Static and never reset, so positions computed for the first splash are reused by any
        /// later one.
        /// </summary>
        private static bool graphicsCalculated = false;
        /// <summary>
        /// Fills in only positions still empty, meaning (0,0), so a setting of exactly (0,0) is
        /// treated as unset. Right-aligned texts end 20 pixels from the right edge: a 120-pixel
        /// edition text on a 500-pixel form lands at X 360, Y 100. Version sits at Y 120 and the
        /// status line at Y 140.
        /// </summary>
        private void CalculateGraphics(Graphics g) {
            if (graphicsCalculated)
                return;

            SizeF size;
            if (!string.IsNullOrEmpty(editionText)) {
                size = g.MeasureString(editionText, editionFont);
                if (localizationTextPosition.IsEmpty)
                    localizationTextPosition = new PointF(splashForm.Width - size.Width - 20, 100);
            }

            if (!string.IsNullOrEmpty(versionText)) {
                size = g.MeasureString(versionText, font);
                if (versionTextPosition.IsEmpty)
                    versionTextPosition = new PointF(splashForm.Width - size.Width - 20, 120);
            }

            if (buildTypeTextPosition.IsEmpty)
                buildTypeTextPosition = new PointF(8, 8);

            if (!string.IsNullOrEmpty(laysenseText)) {
                size = g.MeasureString(laysenseText, boldFont);
                if (laysenseTextPosition.IsEmpty)
                    laysenseTextPosition = new PointF(splashForm.Width - size.Width - 20, 140);
            }

            // The prompt is centred horizontally, 18 pixels above the image's bottom edge. Its
            // position is computed even while the prompt is not drawn.
            if (!string.IsNullOrEmpty(closeOnInputEventText)) {
                size = g.MeasureString(closeOnInputEventText, boldFont);
                if (closeOnInputEventTextPosition.IsEmpty)
                    closeOnInputEventTextPosition = new PointF((splashForm.Width - size.Width) * 0.5f, splashImage.Height - 18);
            }

            graphicsCalculated = true;
        }

        /// <summary>
        /// Paints into the bitmap it is given, here the shared splashImage, so the text becomes
        /// part of that image. Positions are computed first on the first call.
        /// </summary>
        private void DrawInfo(Bitmap bmp) {
            Graphics g = Graphics.FromImage(bmp);
            CalculateGraphics(g);

            if (!string.IsNullOrEmpty(versionText))
                g.DrawString(versionText, font, Brushes.Black, versionTextPosition.X, versionTextPosition.Y);
            if (!string.IsNullOrEmpty(editionText))
                g.DrawString(editionText, editionFont, Brushes.RoyalBlue, localizationTextPosition.X, localizationTextPosition.Y);
            if (!string.IsNullOrEmpty(buildTypeText))
                g.DrawString(buildTypeText, boldFont, Brushes.Red, buildTypeTextPosition.X, buildTypeTextPosition.Y);
            if (!string.IsNullOrEmpty(laysenseText))
                g.DrawString(laysenseText, boldFont, Brushes.Red, laysenseTextPosition.X, laysenseTextPosition.Y);
            // The prompt appears only while EnterModalLoop is running.
            if (closeOnInputIvent && !string.IsNullOrEmpty(closeOnInputEventText))
                g.DrawString(closeOnInputEventText, boldFont, Brushes.Brown, closeOnInputEventTextPosition.X, closeOnInputEventTextPosition.Y);
            
            g.Dispose();
        }
	}
}
