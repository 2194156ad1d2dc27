/*
 * Wraps a native OCR engine as a designer component. Setting Active to true creates the engine
 * with OcrAPI.New and initialises it from DataPath, Language and EngineMode. Setting it false
 * deletes the engine and frees the pixel buffer, and Dispose does the same. Between BeginInit and
 * EndInit, activation is only recorded, and EndInit applies it. Recognize copies Picture into an
 * unmanaged 32-bit buffer, hands it to the engine and runs recognition, passing a GCHandle to this
 * object so the static progress callback can raise Progress. Text and SymbolChoices then read the
 * results and release the native memory they got.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text;

namespace Privavio.Ocr
{
	/// <summary>
	/// The engine modes that Init takes.
	/// </summary>
	public enum EngineMode
	{
		TesseractOnly,
		LstmOnly,
		TesseractLstmCombined,
		Default
	}

	/// <summary>
	/// Raised while Recognize runs; setting Cancel stops the recognition.
	/// </summary>
	public class OcrProgressEventArgs : CancelEventArgs
	{
		public int Progress { get; private set; }
		public int WordCount { get; private set; }

		public OcrProgressEventArgs(int progress, int wordCount)
		{
			this.Progress = progress;
			this.WordCount = wordCount;
		}
	}

	//-------------------------------------------
	// Ocr
	//-------------------------------------------

	public class Ocr : Component, ISupportInitialize
	{
		internal const string ErrorCantCreateEngine = "Can't create OCR engine";
		internal const string ErrorInitError = "OCR engine initialisation error";
		internal const string ErrorInactive = "Cannot perform this operation on an inactive component";

		/// <summary>
		/// Static, so the delegate that native code calls stays referenced while Recognize runs.
		/// </summary>
		private static readonly OcrAPI.Progress progressCallback = ProgressCallback;

		/// <summary>
		/// True between BeginInit and EndInit; while it is set, Active's setter only stores the
		/// wanted state in active.
		/// </summary>
		private bool initialize;
		private bool active;
		/// <summary>
		/// Native engine handle; IntPtr.Zero means there is no engine, and outside design mode that
		/// is what Active reports.
		/// </summary>
		private IntPtr api;
		private Image picture;
		/// <summary>
		/// Unmanaged pixel buffer the engine reads; it is freed when Picture changes, when the
		/// component is deactivated and when Recognize starts again.
		/// </summary>
		private IntPtr pictureData;
		private string dataPath;
		private string language = "eng";
		private EngineMode engineMode = EngineMode.Default;

		public event EventHandler<OcrProgressEventArgs> Progress;

		public Ocr()
		{ }

		public Ocr(IContainer container)
			: this()
		{
			container.Add(this);
		}

		protected override void Dispose(bool disposing)
		{
			Active = false;
			base.Dispose(disposing);
		}

		#region ISupportInitialize Members

		public void BeginInit()
		{
			initialize = true;
		}

		public void EndInit()
		{
			initialize = false;
			// Re-applies the state stored during initialisation. Active's getter looks at the real
			// engine handle, so a stored true now creates the engine.
			Active = active;
		}
		#endregion

		#region Utils

		internal static void Check(bool condition, string errorMessage)
		{
			if (!condition)
				throw new OcrException(errorMessage);
		}

		private void CheckActive()
		{
			Check(Active, ErrorInactive);
		}

		private static byte[] Utf8(string value)
		{
			// The appended \0 makes the bytes a zero-terminated C string; a null string gives a
			// null array.
			return value == null ? null : Encoding.UTF8.GetBytes(value + "\0");
		}

		private static string PtrToUtf8String(IntPtr ptr)
		{
			if (ptr == IntPtr.Zero)
				return String.Empty;
			// Counts bytes up to the terminating zero, so "abc\0" gives length 3, then decodes
			// that many bytes as UTF-8; a null pointer yields an empty string.
			int length = 0;
			while (Marshal.ReadByte(ptr, length) != 0)
				length++;
			byte[] array = new byte[length];
			Marshal.Copy(ptr, array, 0, length);
			return Encoding.UTF8.GetString(array);
		}

		private static bool ProgressCallback(IntPtr ocr, int progress, int wordCount)
		{
			// ocr is the GCHandle that Recognize allocated, so its target is the Ocr running the
			// recognition; the returned bool tells the engine whether to go on.
			return ((Ocr)GCHandle.FromIntPtr(ocr).Target).OnProgress(progress, wordCount);
		}

		/// <summary>
		/// Returns whether recognition goes on.
		/// </summary>
		protected virtual bool OnProgress(int progress, int wordCount)
		{
			OcrProgressEventArgs e = new OcrProgressEventArgs(progress, wordCount);
			if (Progress != null)
				Progress(this, e);
			return !e.Cancel;
		}

		private void FreePictureData()
		{
			if (pictureData != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(pictureData);
				pictureData = IntPtr.Zero;
			}
		}
		#endregion

		#region Properties

		[
		DefaultValue(false),
		Description("Set Active property to true to initialise the OCR engine."),
		Category("Action"),
		Browsable(true)
		]
		public bool Active
		{
			get
			{
				return DesignMode ? active : api != IntPtr.Zero;
			}
			set
			{
				// Nothing is created or deleted when the state is unchanged, in design mode or
				// during initialisation, but active still stores the value below.
				if ((Active != value) && !DesignMode && !initialize)
					if (value)
					{
						int version;
						api = OcrAPI.New(out version);
						Check(api != IntPtr.Zero, ErrorCantCreateEngine);
						// A nonzero result from Init means failure: the half-made engine is
						// deleted and the handle cleared before Check throws, so Active stays
						// false and active is not updated.
						if (OcrAPI.Init(api, Utf8(dataPath), Utf8(language), (int)engineMode, 0, IntPtr.Zero, IntPtr.Zero) != 0)
						{
							OcrAPI.Delete(api);
							api = IntPtr.Zero;
							Check(false, ErrorInitError);
						}
					}
					else
					{
						OcrAPI.Delete(api);
						api = IntPtr.Zero;
						// The buffer goes with the engine that read it.
						FreePictureData();
					}
				active = value;
			}
		}

		[
		DefaultValue(null),
		Description("The folder that holds the language data; null for the engine's own."),
		Category("Data")
		]
		public string DataPath
		{
			get { return dataPath; }
			set { dataPath = value; }
		}

		[
		DefaultValue("eng"),
		Description("The language of the text, as the name of its language data."),
		Category("Data")
		]
		public string Language
		{
			get { return language; }
			set { language = value; }
		}

		[
		DefaultValue(EngineMode.Default),
		Category("Data")
		]
		public EngineMode EngineMode
		{
			get { return engineMode; }
			set { engineMode = value; }
		}

		[
		Bindable(true),
		Category("Data"),
		DefaultValue(null),
		Description("The picture used for recognition."),
		Browsable(true)
		]
		public Image Picture
		{
			get { return picture; }
			set
			{
				// The new picture is handed to the engine when Recognize runs.
				picture = value;
				FreePictureData();
			}
		}

		[Browsable(false)]
		public string Text
		{
			get
			{
				CheckActive();
				IntPtr text = OcrAPI.GetUTF8Text(api);
				try
				{
					return PtrToUtf8String(text);
				}
				finally
				{
					// The engine's string is released even when decoding throws.
					OcrAPI.DeleteString(text);
				}
			}
		}

		[Browsable(false)]
		public SymbolChoice[] SymbolChoices
		{
			get
			{
				CheckActive();
				IntPtr items;
				// items points to count consecutive SymbolChoiceItem structures owned by the
				// engine.
				int count = OcrAPI.GetSymbolChoiceItems(api, out items);
				try
				{
					SymbolChoice[] ret = new SymbolChoice[count];
					int itemSize = Marshal.SizeOf(typeof(OcrAPI.SymbolChoiceItem));
					int choiceSize = Marshal.SizeOf(typeof(OcrAPI.ChoiceItem));
					for (int i = 0; i < count; i++)
					{
						// Element i sits i times the marshalled size past items; if the structure
						// marshals to 40 bytes, element 2 starts 80 bytes in.
						OcrAPI.SymbolChoiceItem item = (OcrAPI.SymbolChoiceItem)Marshal.PtrToStructure(new IntPtr(items.ToInt64() + i * itemSize), typeof(OcrAPI.SymbolChoiceItem));
						Choice[] choices = new Choice[item.ChoiceCount];
						for (int j = 0; j < item.ChoiceCount; j++)
						{
							OcrAPI.ChoiceItem choice = (OcrAPI.ChoiceItem)Marshal.PtrToStructure(new IntPtr(item.Choices.ToInt64() + j * choiceSize), typeof(OcrAPI.ChoiceItem));
							choices[j] = new Choice(PtrToUtf8String(choice.Text), choice.Confidence);
						}
						ret[i] = new SymbolChoice(Rectangle.FromLTRB(item.Left, item.Top, item.Right, item.Bottom), PtrToUtf8String(item.Text), item.Confidence, choices);
					}
					return ret;
				}
				finally
				{
					// The native array is freed even on an exception, after its strings have been
					// copied into managed ones.
					OcrAPI.DeleteSymbolChoiceItems(items, count);
				}
			}
		}
		#endregion

		#region Runtime Methods

		/// <summary>
		/// Hands the picture to the engine and recognises it; returns false when the recognition
		/// was stopped from the Progress event or failed.
		/// </summary>
		public bool Recognize()
		{
			CheckActive();
			// A buffer from an earlier run is freed first, even when Picture is null.
			FreePictureData();
			if (picture != null)
			{
				// The engine reads the pixels from this buffer, so it is kept until the picture
				// changes or the component is deactivated.
				using (Bitmap bitmap = new Bitmap(picture))
				{
					// LockBits writes the 32-bit pixels straight into the kept buffer.
					BitmapData data = new BitmapData { Width = bitmap.Width, Height = bitmap.Height, Stride = bitmap.Width * 4, PixelFormat = PixelFormat.Format32bppArgb };
					// The buffer holds Stride times Height bytes, so a 100 by 50 picture takes 400
					// times 50, or 20000 bytes; the same address serves as the lock target and the
					// kept pointer.
					pictureData = data.Scan0 = Marshal.AllocHGlobal(data.Stride * data.Height);
					// With UserInputBuffer, LockBits fills the caller's Scan0 with pixels
					// converted to 32bppArgb, so unlocking at once leaves that copy in
					// pictureData.
					bitmap.UnlockBits(bitmap.LockBits(new Rectangle(0, 0, data.Width, data.Height), ImageLockMode.ReadOnly | ImageLockMode.UserInputBuffer, PixelFormat.Format32bppArgb, data));
					// 4 bytes per pixel and Stride bytes per row match the layout requested for
					// LockBits.
					OcrAPI.SetImage(api, pictureData, data.Width, data.Height, 4, data.Stride);
				}
			}
			// The handle keeps this object reachable for the callback and is freed once the native
			// Recognize returns.
			GCHandle handle = GCHandle.Alloc(this);
			try
			{
				return OcrAPI.Recognize(api, progressCallback, GCHandle.ToIntPtr(handle));
			}
			finally
			{
				handle.Free();
			}
		}
		#endregion
	}
}
