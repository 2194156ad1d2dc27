/*
 * Stand-in for three pdfium exports that Privavio.PDFium calls and that only the maker's own
 * build of pdfium had: FPDFText_GetCharcode, FPDFPageObj_GetImage and FPDFPageObj_GetDIB.
 * Privavio.PDFium.dll.config maps just these entries of "pdfium.dll" to this libpdfium_extra.so;
 * they do the work over upstream pdfium's exports, found in the libpdfium.so already loaded.
 * Upstream pdfium has no way to read a character's code in its font: FPDFText_GetCharcode returns
 * the character's Unicode value instead (the same for simple fonts with a standard encoding).
 */
#include <dlfcn.h>
#include <string.h>

typedef void *FPDF_BITMAP;

static void *pdfium(const char *name)
{
    static void *library;
    if (!library)
        library = dlopen("libpdfium.so", RTLD_LAZY | RTLD_NOLOAD);
    if (!library)
        library = dlopen("libpdfium.so", RTLD_LAZY);
    return library ? dlsym(library, name) : NULL;
}

unsigned int FPDFText_GetCharcode(void *text_page, int index)
{
    unsigned int (*get_unicode)(void *, int) = pdfium("FPDFText_GetUnicode");
    return get_unicode(text_page, index);
}

/* The image object's bitmap: its size, bits per pixel, stride and pixels (copied when data is
 * given). Returns 0 when the object has no bitmap. */
static int image_bitmap(void *page_object, int *height, int *width, int *bpp, int *stride, void *data)
{
    FPDF_BITMAP (*get_bitmap)(void *) = pdfium("FPDFImageObj_GetBitmap");
    int (*get)(FPDF_BITMAP);
    FPDF_BITMAP bitmap = get_bitmap(page_object);
    if (!bitmap)
        return 0;
    get = pdfium("FPDFBitmap_GetWidth");
    *width = get(bitmap);
    get = pdfium("FPDFBitmap_GetHeight");
    *height = get(bitmap);
    get = pdfium("FPDFBitmap_GetStride");
    *stride = get(bitmap);
    get = pdfium("FPDFBitmap_GetFormat");
    int format = get(bitmap);  /* 1 gray, 2 BGR, 3 BGRx, 4 BGRA */
    *bpp = format == 1 ? 8 : format == 2 ? 24 : 32;
    if (data) {
        void *(*get_buffer)(FPDF_BITMAP) = pdfium("FPDFBitmap_GetBuffer");
        memcpy(data, get_buffer(bitmap), (size_t)*stride * *height);
    }
    void (*destroy)(FPDF_BITMAP) = pdfium("FPDFBitmap_Destroy");
    destroy(bitmap);
    return 1;
}

int FPDFPageObj_GetImage(void *page_object, int *pixel_height, int *pixel_width, unsigned int *size, void *data)
{
    int bpp, stride;
    if (!image_bitmap(page_object, pixel_height, pixel_width, &bpp, &stride, data))
        return 0;
    *size = (unsigned int)(stride * *pixel_height);
    return 1;
}

int FPDFPageObj_GetDIB(void *page_object, int *height, int *width, int *bpp, int *scan_line_size, void *data)
{
    return image_bitmap(page_object, height, width, bpp, scan_line_size, data);
}
