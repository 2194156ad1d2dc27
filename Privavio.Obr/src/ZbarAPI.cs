/*
 * Declares the native ZBar C functions that the component calls through P/Invoke, all with the C
 * calling convention from one library. Symbol, image and scanner handles are opaque pointers that
 * are created and destroyed only through these calls. The name functions return pointers to C
 * strings, which callers copy with PtrToStringAnsi. The one managed method rebuilds a
 * parse-and-apply helper out of two exported functions.
 */
using System;
using System.Runtime.InteropServices;

namespace Privavio.Obr {

    //-------------------------------------------
    //            Zbar API
    //-------------------------------------------

    internal sealed class ZbarAPI
    {

        /// <summary>
        /// Resolved by the runtime on the first call into any of these functions; a missing library
        /// fails at that call, not when the class loads.
        /// </summary>
        internal const string ZBar = "libzbar.dll";

        
        /// <summary>
        /// These four name lookups return pointers to strings owned by the library, which callers
        /// copy and never free.
        /// </summary>
        [DllImport(ZBar, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr zbar_get_modifier_name(int modifier);

        [DllImport(ZBar, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr zbar_get_orientation_name(int orientation);

        [DllImport(ZBar, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr zbar_get_symbol_name(int symb);

        [DllImport(ZBar, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr zbar_get_addon_name(int sym);

        #region zbar_symbol API

        /// <summary>
        /// Every symbol call takes a handle from zbar_image_first_symbol or zbar_symbol_next.
        /// </summary>
        [DllImport(ZBar, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int zbar_symbol_get_count(IntPtr symbol);

        /// <summary>
        /// Returns a pointer to the symbol's bytes; zbar_symbol_get_data_length gives how many are
        /// valid, including any zero bytes.
        /// </summary>
        [DllImport(ZBar, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr zbar_symbol_get_data(IntPtr symbol);

        [DllImport(ZBar, CallingConvention = CallingConvention.Cdecl)]
        internal static extern UInt32 zbar_symbol_get_data_length(IntPtr symbol);

        [DllImport(ZBar, CallingConvention = CallingConvention.Cdecl)]
        internal static extern UInt32 zbar_symbol_get_loc_size(IntPtr symbol);

        [DllImport(ZBar, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int zbar_symbol_get_loc_x(IntPtr symbol, UInt32 index);

        [DllImport(ZBar, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int zbar_symbol_get_loc_y(IntPtr symbol, UInt32 index);

        [DllImport(ZBar, CallingConvention = CallingConvention.Cdecl)]
        internal static extern UInt32 zbar_symbol_get_modifiers(IntPtr symbol);

        [DllImport(ZBar, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int zbar_symbol_get_orientation(IntPtr symbol);

        [DllImport(ZBar, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int zbar_symbol_get_quality(IntPtr symbol);

        [DllImport(ZBar, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int zbar_symbol_get_type(IntPtr symbol);

        #endregion

        #region zbar_image API

        /// <summary>
        /// Returns zero on failure, which ObrImage turns into an ObrException.
        /// </summary>
        [DllImport(ZBar, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr zbar_image_create();

        [DllImport(ZBar, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void zbar_image_set_format(IntPtr image, UInt32 format);
        
        [DllImport(ZBar, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void zbar_image_set_size(IntPtr image, UInt32 width, UInt32 height);

        /// <summary>
        /// The last argument is the cleanup handler. ObrImage passes zero, so the caller keeps
        /// ownership of the buffer.
        /// </summary>
        [DllImport(ZBar, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void zbar_image_set_data(IntPtr image, IntPtr data, UInt32 data_byte_length, IntPtr cleanup_hndlr);

        [DllImport(ZBar, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void zbar_image_destroy(IntPtr image);
        
        [DllImport(ZBar, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr zbar_image_get_data(IntPtr image);
        
        [DllImport(ZBar, CallingConvention = CallingConvention.Cdecl)]
        internal static extern UInt32 zbar_image_get_data_length(IntPtr image);
        
        [DllImport(ZBar, CallingConvention = CallingConvention.Cdecl)]
        internal static extern UInt32 zbar_image_get_format(IntPtr image);

        [DllImport(ZBar, CallingConvention = CallingConvention.Cdecl)]
        internal static extern UInt32 zbar_image_get_height(IntPtr image);

        [DllImport(ZBar, CallingConvention = CallingConvention.Cdecl)]
        internal static extern UInt32 zbar_image_get_width(IntPtr image);

        #endregion
        
        #region zbar_image_Scanner API

        [DllImport(ZBar, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr zbar_image_scanner_create();
        
        [DllImport(ZBar, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void zbar_image_scanner_destroy(IntPtr scanner);
        
        /// <summary>
        /// The enable flag is an int, where 1 turns the cache on and 0 turns it off.
        /// </summary>
        [DllImport(ZBar, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void zbar_image_scanner_enable_cache(IntPtr scanner, int enable);
        
        /// <summary>
        /// Returns 0 on success; ObrImageScanner.Configure treats anything else as an error.
        /// </summary>
        [DllImport(ZBar, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int zbar_image_scanner_set_config(IntPtr scanner, int symbology, int config, int value);
        
        /// <summary>
        /// The string is marshalled as a zero-terminated ANSI string. On success the call returns 0
        /// and fills the three outputs that zbar_image_scanner_set_config takes.
        /// </summary>
        [DllImport(ZBar, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int zbar_parse_config([MarshalAs(UnmanagedType.LPStr)] string config_string,
            out int symbology, out int config, out int value);

        /// <summary>
        /// A static inline in zbar.h, not an export: parses the setting, then applies it.
        /// </summary>
        internal static int zbar_image_scanner_parse_config(IntPtr scanner, string config_string)
        {
            int symbology, config, value;
            // A parse failure returns 1 without touching the scanner. Otherwise the parsed values
            // are applied, and the scanner's own result is returned.
            return zbar_parse_config(config_string, out symbology, out config, out value) != 0 ? 1 :
                zbar_image_scanner_set_config(scanner, symbology, config, value);
        }
        
        /// <summary>
        /// Returns the number of symbols found, or a negative value on error.
        /// </summary>
        [DllImport(ZBar, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int zbar_scan_image(IntPtr scanner, IntPtr image);
        
        #endregion
        
        /// <summary>
        /// Start of the image's symbol list; zbar_symbol_next steps to the following symbol.
        /// </summary>
        [DllImport(ZBar, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr zbar_image_first_symbol(IntPtr image);
        
        [DllImport(ZBar, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr zbar_symbol_next(IntPtr symbol);
    }

}
