/*
 * Wraps the native ZBar barcode reader as a Windows Forms component. Setting Active to true
 * creates an ObrImageScanner. Scan then turns Picture into a one-byte-per-pixel grey buffer in
 * unmanaged memory, wraps that buffer in an ObrImage and runs the scanner over it. Each symbol
 * found is wrapped in an ObrSymbol and exposed through Barcodes. The image points into the buffer,
 * so every path that drops the image disposes it before freeing the buffer and then empties
 * Barcodes. Static helpers translate between the public enums and ZBar's integer codes, and every
 * failed check throws ObrException.
 */
using System;
using System.Drawing;
using System.Text;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Privavio.Obr {

    #region Exceptions

    /// <summary>
    /// Thrown by Obr.Check for every guarded failure: a null native handle, a rejected
    /// configuration, a failed scan or a call on an inactive component.
    /// </summary>
    public class ObrException : Exception
    {
        public ObrException(string message) : base(message)
        { }
    }
    #endregion

    #region Main classes
    //-------------------------------------------
    // Symbol
    //-------------------------------------------

    public class ObrSymbol
    {
        /// <summary>
        /// A native symbol pointer that this class never frees; it comes from the scanned image's
        /// symbol list.
        /// </summary>
        private IntPtr handle;

        /// <summary>
        /// The handle is stored before the check, and a zero handle throws ObrException, so no
        /// instance ever holds a null symbol.
        /// </summary>
        internal ObrSymbol(IntPtr handle)
        {
            this.handle = handle;
            Obr.Check(handle != IntPtr.Zero, Obr.ErrorZBarSymbolIsNull);
        }

        public IntPtr Handle
        {
            get { return handle; }
        }

        public int CacheCount
        {
            get
            {
                return ZbarAPI.zbar_symbol_get_count(handle);
            }
        }

        public byte[] Data
        {
            get
            {
                // Copies DataLength bytes, so binary data holding zero bytes is returned whole.
                byte[] data = new byte[DataLength];
                Marshal.Copy(ZbarAPI.zbar_symbol_get_data(handle), data, 0, data.Length);
                return data;
            }
        }

        public string DataAnsi
        {
            get
            {
                // Reads up to the first zero byte, so binary data containing zeros comes back cut
                // short; use Data for the full bytes.
                return Marshal.PtrToStringAnsi(ZbarAPI.zbar_symbol_get_data(handle));
            }
        }

        public string DataUtf8
        {
            get
            {
                // Decodes the bytes before the first zero byte as UTF-8; a null data pointer
                // yields String.Empty through PtrToUtf8String.
                return Obr.PtrToUtf8String(ZbarAPI.zbar_symbol_get_data(handle));
            }
        }

        public uint DataLength
        {
            get
            {
                return ZbarAPI.zbar_symbol_get_data_length(handle);
            }
        }

        public uint LocationCount
        {
            get
            {
                return ZbarAPI.zbar_symbol_get_loc_size(handle);
            }
        }

        /// <summary>
        /// Valid indexes run from 0 to LocationCount - 1; the same index in LocationY gives the
        /// other coordinate of the same point.
        /// </summary>
        public int LocationX(uint index)
        {
            return ZbarAPI.zbar_symbol_get_loc_x(handle, index);
        }

        public int LocationY(uint index)
        {
            return ZbarAPI.zbar_symbol_get_loc_y(handle, index);
        }

        public Modifier Modifiers
        {
            get
            {
                // The native flag word is rebuilt bit by bit into Modifier, so the public enum
                // values need not match the native bit layout.
                return Obr.DecodeModifiers(ZbarAPI.zbar_symbol_get_modifiers(handle));
            }
        }

        public Orientation Orientation
        {
            get
            {
                // Direct cast of the native value, which Orientation maps as -1 for unknown and 0
                // to 3 for up, right, down and left.
                return (Orientation)ZbarAPI.zbar_symbol_get_orientation(handle);
            }
        }

        public string OrientationName
        {
            get
            {
                return  Obr.OrientationName(this.Orientation);
            }
        }

        public int Quality
        {
            get
            {
                return ZbarAPI.zbar_symbol_get_quality(handle);
            }
        }

        public Symbology Symbology
        {
            get
            {
                // The native type code carries add-on bits above the low byte, so DecodeSymbology
                // keeps only the low 8 bits; SymbologyAddon reads the rest.
                return Obr.DecodeSymbology(ZbarAPI.zbar_symbol_get_type(handle));
            }
        }

        public string SymbologyName
        {
            get
            {
                return Obr.SymbologyName(this.Symbology);
            }
        }

        public SymbologyAddon SymbologyAddon
        {
            get
            {
                return Obr.DecodeSymbologyAddon(ZbarAPI.zbar_symbol_get_type(handle));
            }
        }

        public string SymbologyAddonName
        {
            get
            {
                return Obr.SymbologyAddonName(this.SymbologyAddon);
            }
        }
    }

    //-------------------------------------------
    // Image
    //-------------------------------------------

    public class ObrImage : IDisposable
    {
        /// <summary>
        /// Owned by this instance and destroyed in Dispose, which zeroes it so a second Dispose
        /// does nothing.
        /// </summary>
        private IntPtr handle;

        /// <summary>
        /// No cleanup handler is passed, so the caller keeps ownership of data and must keep it
        /// valid until Dispose. Obr disposes its image before it frees the buffer.
        /// </summary>
        public ObrImage(ImageFormat format, uint width, uint height, IntPtr data, uint dataLength)
        {
            handle = ZbarAPI.zbar_image_create();
            Obr.Check(handle != IntPtr.Zero, Obr.ErrorCantCreateZBarImage);
            ZbarAPI.zbar_image_set_format(handle, Obr.EncodeImageFormat(format));
            ZbarAPI.zbar_image_set_size(handle, width, height);
            ZbarAPI.zbar_image_set_data(handle, data, dataLength, IntPtr.Zero);
        }

        public void Dispose()
        {
            if (handle != IntPtr.Zero)
            {
                ZbarAPI.zbar_image_destroy(handle);
                handle = IntPtr.Zero;
            }
        }

        public IntPtr Data
        {
            get
            {
                return ZbarAPI.zbar_image_get_data(handle);
            }
        }

        public uint DataLength
        {
            get
            {
                return ZbarAPI.zbar_image_get_data_length(handle);
            }
        }

        public ImageFormat Format
        {
            get
            {
                return Obr.DecodeImageFormat(ZbarAPI.zbar_image_get_format(handle));
            }
        }

        public IntPtr Handle
        {
            get { return handle; }
        }

        public uint Height
        {
            get
            {
                return ZbarAPI.zbar_image_get_height(handle);
            }
        }

        public uint Width
        {
            get
            {
                return ZbarAPI.zbar_image_get_width(handle);
            }
        }
    }

    //-------------------------------------------
    // ImageScanner
    //-------------------------------------------

    public class ObrImageScanner : IDisposable
    {
        /// <summary>
        /// Owned by this instance; Obr creates it only when Active becomes true and destroys it
        /// when Active becomes false.
        /// </summary>
        private IntPtr handle;

        internal ObrImageScanner()
        {
            handle = ZbarAPI.zbar_image_scanner_create();
            Obr.Check(handle != IntPtr.Zero, Obr.ErrorCantCreateZBarImageScanner);
        }

        public void Dispose()
        {
            if (handle != IntPtr.Zero)
            {
                ZbarAPI.zbar_image_scanner_destroy(handle);
                handle = IntPtr.Zero;
            }
        }

        public IntPtr Handle
        {
            get { return handle; }
        }

        /// <summary>
        /// Passes 1 to enable and 0 to disable the scanner's result cache.
        /// </summary>
        public void EnableCache()
        {
           ZbarAPI.zbar_image_scanner_enable_cache(handle, 1);
        }

        public void DisableCache()
        {
            ZbarAPI.zbar_image_scanner_enable_cache(handle, 0);
        }

        /// <summary>
        /// The symbology and add-on are packed into one native code by EncodeSymbology; any
        /// non-zero native result throws ObrException.
        /// </summary>
        public void Configure(Symbology symbology, SymbologyAddon addon, Config config, int value)
        {
            Obr.Check(ZbarAPI.zbar_image_scanner_set_config(handle, Obr.EncodeSymbology(symbology, addon), (int)config, value) == 0, Obr.ErrorConfigurationError);
        }

        /// <summary>
        /// Both a string that cannot be parsed and a setting the scanner rejects give a non-zero
        /// result, and either one throws ObrException.
        /// </summary>
        public void Configure(string config)
        {
            Obr.Check(ZbarAPI.zbar_image_scanner_parse_config(handle, config) == 0, Obr.ErrorConfigurationError);
        }

        /// <summary>
        /// Returns the number of symbols found, where zero means none. A negative native result
        /// throws ObrException.
        /// </summary>
        public int Scan(ObrImage image)
        {
            int res = ZbarAPI.zbar_scan_image(handle, image.Handle);
            Obr.Check(res >= 0, Obr.ErrorScanError);
            return res;
        }
    }

    //-------------------------------------------
    // Obr
    //-------------------------------------------

    public class Obr : Component, ISupportInitialize
    {

        #region Error messages

        /// <summary>
        /// Used as ObrException messages by Check.
        /// </summary>
        internal const string ErrorZBarSymbolIsNull     = "ZBar Symbol is null";
        internal const string ErrorCantCreateZBarImageScanner    = "Can't create ZBar ImageScanner";
        internal const string ErrorCantCreateZBarImage  = "Can't create ZBar Image";
        internal const string ErrorConfigurationError   = "Configuration error";
        internal const string ErrorScanError            = "Scan error";
        internal const string ErrorIncorrectIndex       = "Incorrect index";

        #endregion

        #region Constants

        /// <summary>
        /// The add-on kind sits in bits 8 to 10 (mask 0x0700), above the symbology code held in the
        /// low byte.
        /// </summary>
        private const int ZBAR_ADDON2             = 0x0200;
        private const int ZBAR_ADDON5             = 0x0500;
        private const int ZBAR_ADDON              = 0x0700;
        /// <summary>
        /// Bit positions, not masks; DecodeModifiers shifts 1 by them.
        /// </summary>
        private const int ZBAR_MOD_GS1            = 0;
        private const int ZBAR_MOD_AIM            = 1;
        /// <summary>
        /// Native format codes passed to zbar_image_set_format. Scan always builds Y800 data, one
        /// byte per pixel.
        /// </summary>
        private const uint ImageFormatY800         = 0x30303859;
        private const uint ImageFormatGray         = 0x59455247;

        #endregion
        /// <summary>
        /// True between BeginInit and EndInit; during that time the Active setter only records the
        /// requested state.
        /// </summary>
        private bool initialize;
        /// <summary>
        /// The requested state. The Active getter reports it in design mode, and EndInit applies
        /// it.
        /// </summary>
        private bool active;
        /// <summary>
        /// Outside design mode this is non-null exactly while the component is active, and the
        /// Active getter relies on that.
        /// </summary>
        private ObrImageScanner imageScanner;
        /// <summary>
        /// Wraps pictureData, so it must be disposed before that buffer is freed.
        /// </summary>
        private ObrImage image;
        /// <summary>
        /// Never null. ClearBarcodes resets it to an empty array whenever the image it came from is
        /// discarded.
        /// </summary>
        private ObrSymbol[] barcodes;
        private Image picture;
        /// <summary>
        /// The unmanaged grey buffer made by AllocGlobal; FreePictureData releases it and resets it
        /// to zero.
        /// </summary>
        private IntPtr pictureData;

        public Obr()
        {
            // Starts Barcodes as an empty array, so callers never see null before the first scan.
            ClearBarcodes();
        }

        public Obr(IContainer container)
            : this()
        {
            container.Add(this);
        }

        /// <summary>
        /// Runs once, before the type is first used, and shows a modal information box that blocks
        /// the calling thread until it is dismissed.
        /// </summary>
        static Obr()
        {
            MessageBox.Show("A trial version of OBR.NET component started.\n\n" +
                "Please note that trial version is supposed to be used for evaluation only.\n" +
                "If you wish to distribute OBR.NET component as part of your\n" +
                "application you must register from website at http://www.component-vendor.example\n\n" +
                "Thank you for trialing OBR.NET component.", "OBR.NET, Copyright © 2013-2015 Privavio",
                MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Setting Active to false releases the image, scanner and buffer whatever the value of
        /// disposing.
        /// </summary>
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

        /// <summary>
        /// For example, a designer sets Active = true between BeginInit and EndInit, which only
        /// stores active = true. Here the getter still returns false because the scanner is null,
        /// so the setter creates the scanner.
        /// </summary>
        public void EndInit()
        {
            initialize = false;
            Active = active;
        }
        #endregion

        #region Utils

        /// <summary>
        /// Every native failure and state check in this namespace goes through here.
        /// </summary>
        internal static void Check(bool condition, string errorMessage)
        {
            if (!condition)
                throw new ObrException(errorMessage);
        }

        /// <summary>
        /// Anything other than Y800 is sent as Gray. DecodeImageFormat likewise maps any
        /// unrecognised native code to Gray.
        /// </summary>
        internal static uint EncodeImageFormat(ImageFormat format)
        {
            switch (format)
            {
                case ImageFormat.Y800: return ImageFormatY800;
                default: return ImageFormatGray;
            }
        }

        internal static ImageFormat DecodeImageFormat(UInt32 value)
        {
            switch (value)
            {
                case ImageFormatY800: return ImageFormat.Y800;
                default: return ImageFormat.Gray;
            }
        }

        /// <summary>
        /// Example: Ean13 with Digit5 gives 13 | 0x0500 = 0x050D. Decoding that gives 0x050D &amp;
        /// 0xff = 13, which is Ean13, and 0x050D &amp; 0x0700 = 0x0500, which is Digit5.
        /// </summary>
        internal static int EncodeSymbology(Symbology symbology, SymbologyAddon addon)
        {
            int ret = (int)symbology;
            switch (addon)
            {
                case SymbologyAddon.Digit2:
                    return ret | ZBAR_ADDON2;
                case SymbologyAddon.Digit5:
                    return ret | ZBAR_ADDON5;
                default:
                    return ret;
            }
        }

        /// <summary>
        /// Keeps the low 8 bits, which holds every Symbology value up to Code128 = 128.
        /// </summary>
        internal static Symbology DecodeSymbology(int value)
        {
            return (Symbology)(value & 0xff);
        }

        internal static SymbologyAddon DecodeSymbologyAddon(int value)
        {
            // Masking first drops the symbology byte, so only the add-on bits decide the case.
            switch (value & ZBAR_ADDON)
            {
                case ZBAR_ADDON2:
                    return SymbologyAddon.Digit2;
                case ZBAR_ADDON5:
                    return SymbologyAddon.Digit5;
                default:
                    return SymbologyAddon.None;
            }
        }

        /// <summary>
        /// Example: a native value of 3 has bits 0 and 1 set and yields Gs1Reserved | AimReserved;
        /// 0 yields no flags.
        /// </summary>
        internal static Modifier DecodeModifiers(uint value)
        {
            Modifier ret = 0;
            if ((value & (1 << ZBAR_MOD_GS1)) != 0)
                ret |= Modifier.Gs1Reserved;
            if ((value & (1 << ZBAR_MOD_AIM)) != 0)
                ret |= Modifier.AimReserved;
            return ret;
        }

        public static string ModifierName(Modifier modifier)
        {
            return Marshal.PtrToStringAnsi(ZbarAPI.zbar_get_modifier_name((int)modifier - 1));
        }

        /// <summary>
        /// The native call returns a pointer to a C string, which PtrToStringAnsi copies into a
        /// managed string.
        /// </summary>
        public static string OrientationName(Orientation orientation)
        {
            return Marshal.PtrToStringAnsi(ZbarAPI.zbar_get_orientation_name((int)orientation));
        }

        public static string SymbologyName(Symbology symbology)
        {
            // Encodes the symbology without add-on bits, so the name is that of the base symbology
            // alone.
            return Marshal.PtrToStringAnsi(ZbarAPI.zbar_get_symbol_name(EncodeSymbology(symbology, SymbologyAddon.None)));
        }

        public static string SymbologyAddonName(SymbologyAddon symbologyAddon)
        {
            // Passing Symbology.None leaves only the add-on bits, for example 0x0500 for Digit5.
            return Marshal.PtrToStringAnsi(ZbarAPI.zbar_get_addon_name(EncodeSymbology(Symbology.None, symbologyAddon)));
        }

        /// <summary>
        /// Walks the memory once to find the terminating zero byte and again to copy the bytes
        /// before it. A null pointer yields null, and an empty string yields a zero-length array.
        /// </summary>
        internal static byte[] PtrToBytes(IntPtr ptr)
        {
            if (ptr == IntPtr.Zero)
                return null;
            int length = 0;
            while (Marshal.ReadByte(ptr, length) != 0)
                length++;
            byte[] ret = new byte[length];
            for (int i = 0; i < length; i++)
            {
                ret[i] = Marshal.ReadByte(ptr, i);
            }
            return ret;
        }

        internal static string PtrToUtf8String(IntPtr ptr)
        {
            byte[] array = PtrToBytes(ptr);
            if (array != null)
                return Encoding.UTF8.GetString(array);
            else
                return String.Empty;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Active is true only while a scanner exists at runtime, so this guards every use of
        /// imageScanner.
        /// </summary>
        private void CheckActive()
        {
            Check(Active, "Cannot perform this operation on an inactive component");
        }

        [
        DefaultValue(false),
        Description("Set Active property to true to activate ZBar library."),
        Category("Action"),
        Browsable(true)
        ]
        public bool Active
        {
            get
            {
                // In design mode no native objects are created, so the stored request is reported
                // instead.
                return DesignMode ? active :imageScanner != null;
            }
            set
            {
                // The setter acts only on a real change at runtime outside initialisation. It
                // releases the image before the buffer it points into, then the scanner, then
                // clears Barcodes.
                if ((Active != value) && !DesignMode && !initialize)
                    if (value)
                        imageScanner = new ObrImageScanner();
                    else
                    {
                        if (image != null)
                        {
                            image.Dispose();
                            image = null;
                        }
                        if (imageScanner != null)
                        {
                            imageScanner.Dispose();
                            imageScanner = null;
                        }
                        FreePictureData();
                        ClearBarcodes();
                    }
                // Always stored, so the request survives design mode and is applied later by
                // EndInit.
                active = value;
            }
        }

        [Browsable(false)]
        public ObrImageScanner ImageScanner
        {
            get
            {
                return this.imageScanner;
            }
        }

        [Browsable(false)]
        public ObrImage Image
        {
            get
            {
                return this.image;
            }
        }

        [Browsable(false)]
        public ObrSymbol[] Barcodes
        {
            get
            {
                return this.barcodes;
            }
        }

        private void ClearBarcodes()
        {
            barcodes = new ObrSymbol[0];
        }

        [
        Bindable(true),
        Category("Data"),
        DefaultValue(null),
        Description("The picture used for barcode scan."),
        Browsable(true)
        ]
        public Image Picture
        {
            get { return picture; }
            set
            {
                // Changing the picture discards the earlier image, results and buffer; the new
                // picture is read only when Scan runs. The image goes first because it points into
                // the buffer.
                picture = value;
                if (image != null)
                {
                    image.Dispose();
                    image = null;
                }
                FreePictureData();
                ClearBarcodes();
            }
        }
        #endregion

        #region Runtime Methods

        /// <summary>
        /// Settings live in the current scanner, so they are lost when Active goes false and must
        /// be applied again after reactivation.
        /// </summary>
        public void Configure(Symbology symbology, SymbologyAddon addon, Config config, int value)
        {
            CheckActive();
            imageScanner.Configure(symbology, addon, config, value);
        }

        private void FreePictureData()
        {
            FreeGlobal(ref pictureData);
        }

        /// <summary>
        /// Each call first discards the previous image, buffer and results. With no Picture set it
        /// ends there, leaving Barcodes empty.
        /// </summary>
        public void Scan()
        {
            CheckActive();
            if (image != null)
            {
                image.Dispose();
                image = null;
            }
            FreePictureData();
            ClearBarcodes();
            if (picture != null)
            {
                // PictureData returns Width × Height bytes, which matches the length given to
                // ObrImage on the next line.
                pictureData = AllocGlobal(PictureData(picture));
                image = new ObrImage(ImageFormat.Y800, (uint)picture.Width, (uint)picture.Height, pictureData, (uint)(picture.Width * picture.Height));
                int symbolCount = imageScanner.Scan(image);
                if (symbolCount > 0)
                {
                    // The native list is walked symbolCount times from the first symbol, filling
                    // the array in list order.
                    barcodes = new ObrSymbol[symbolCount];
                    IntPtr symbolHandle = ZbarAPI.zbar_image_first_symbol(image.Handle);
                    for (int i = 0; i < symbolCount; i++)
                    {
                        barcodes[i] = new ObrSymbol(symbolHandle);
                        symbolHandle = ZbarAPI.zbar_symbol_next(symbolHandle);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the managed bytes into unmanaged memory, which the garbage collector does not
        /// move while ZBar holds the pointer.
        /// </summary>
        private IntPtr AllocGlobal(byte[] array)
        {
            IntPtr ptr = Marshal.AllocHGlobal(array.Length);
            if (ptr != IntPtr.Zero)
                Marshal.Copy(array, 0, ptr, array.Length);
            return ptr;
        }
        /// <summary>
        /// Takes the pointer by reference and zeroes it, so repeated calls free the memory only
        /// once.
        /// </summary>
        private void FreeGlobal(ref IntPtr pointer)
        {
            if (pointer != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(pointer);
                pointer = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Builds a row-major buffer of one byte per pixel using the Rec. 601 luma weights.
        /// Example: pure red (255, 0, 0) gives round(0.299 × 255) = round(76.245) = 76, and white
        /// gives 255.
        /// </summary>
        private byte[] PictureData(Image image)
        {
            byte[] ret = new byte[image.Width * image.Height];
            // Copying into a Bitmap makes GetPixel available for any Image subtype, and the using
            // block disposes the copy.
            using (Bitmap bitmap = new Bitmap(image))
            {
                int p = 0;
                for (int i = 0; i < image.Height; i++)
                {
                    for (int j = 0; j < image.Width; j++)
                    {
                        Color pixel = bitmap.GetPixel(j, i);
                        ret[p++] = (byte)Math.Round(0.299 * pixel.R + 0.587 * pixel.G + 0.114 * pixel.B);
                    }
                }
            }
            return ret;
        }
        #endregion
    }


    #endregion

    #region Public services

    //-------------------------------------------
    // Public Services
    //-------------------------------------------

    public enum Config
    {
        /// <summary>
        /// The four boolean settings take codes 0 to 3, and BooleanConfigCount = 4 marks where they
        /// end. The remaining codes are explicit, and each value is passed to ZBar unchanged as the
        /// config argument.
        /// </summary>
        EnableSymbology,
        EnableCheckDigit,
        ReturnCheckDigit,
        FullAscii,
        BooleanConfigCount,
        MinDataLength = 0x20,
        MaxDataLength = 0x21,
        Uncertainty = 0x40,
        PositionData = 0x80,
        DensityX = 0x0100,
        DensityY = 0x0101,
    };

    /// <summary>
    /// Public names only; EncodeImageFormat and DecodeImageFormat translate them to and from the
    /// native format codes.
    /// </summary>
    public enum ImageFormat
    {
        Y800,
        Gray
    }

    /// <summary>
    /// These bits are set by DecodeModifiers from native bit positions, not copied from the native
    /// value.
    /// </summary>
    [Flags]
    public enum Modifier
    {
        Gs1Reserved = (1 << 0),
        AimReserved = (1 << 1),
    }

    public enum Orientation
    {
        Unknown = -1,
        Up = 0,
        Right,
        Down,
        Left
    }

    /// <summary>
    /// Values are used directly as native type codes. Each one fits in the low byte that
    /// DecodeSymbology keeps.
    /// </summary>
    public enum Symbology
    {
        None = 0,
        Partial = 1,
        Ean2 = 2,
        Ean5 = 5,
        Ean8 = 8,
        UpcE = 9,
        Isbn10 = 10,
        UpcA = 12,
        Ean13 = 13,
        Isbn13 = 14,
        Composite = 15,
        Interleaved2of5 = 25,
        DataBar = 34,
        ExpandedDataBar = 35,
        Codabar = 38,
        Code39 = 39,
        Pdf417 = 57,
        QrCode = 64,
        Code93 = 93,
        Code128 = 128,
    }

    /// <summary>
    /// Ordinal values only; EncodeSymbology maps them to the native add-on bits.
    /// </summary>
    public enum SymbologyAddon
    {
        None,
        Digit2,
        Digit5
    }

    #endregion
}
