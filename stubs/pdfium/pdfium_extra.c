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

/* The image object's bitmap, which the caller destroys, with its size, stride and format
 * (1 gray, 2 BGR, 3 BGRx, 4 BGRA). */
static FPDF_BITMAP image_bitmap(void *page_object, int *height, int *width, int *stride, int *format)
{
    FPDF_BITMAP (*get_bitmap)(void *) = pdfium("FPDFImageObj_GetBitmap");
    int (*get_width)(FPDF_BITMAP) = pdfium("FPDFBitmap_GetWidth");
    int (*get_height)(FPDF_BITMAP) = pdfium("FPDFBitmap_GetHeight");
    int (*get_stride)(FPDF_BITMAP) = pdfium("FPDFBitmap_GetStride");
    int (*get_format)(FPDF_BITMAP) = pdfium("FPDFBitmap_GetFormat");
    FPDF_BITMAP bitmap = get_bitmap(page_object);
    if (bitmap) {
        *width = get_width(bitmap);
        *height = get_height(bitmap);
        *stride = get_stride(bitmap);
        *format = get_format(bitmap);
    }
    return bitmap;
}

static unsigned char *pixels(FPDF_BITMAP bitmap)
{
    unsigned char *(*get_buffer)(FPDF_BITMAP) = pdfium("FPDFBitmap_GetBuffer");
    return get_buffer(bitmap);
}

static void destroy(FPDF_BITMAP bitmap)
{
    void (*destroy_bitmap)(FPDF_BITMAP) = pdfium("FPDFBitmap_Destroy");
    destroy_bitmap(bitmap);
}

/* The image's pixels as pdfium decodes them, stride times height bytes. */
int FPDFPageObj_GetImage(void *page_object, int *pixel_height, int *pixel_width, unsigned int *size, void *data)
{
    int stride, format;
    FPDF_BITMAP bitmap = image_bitmap(page_object, pixel_height, pixel_width, &stride, &format);
    if (!bitmap)
        return 0;
    *size = (unsigned int)(stride * *pixel_height);
    if (data)
        memcpy(data, pixels(bitmap), *size);
    destroy(bitmap);
    return 1;
}

/* The image as a 32-bit BGRA device-independent bitmap, opaque unless pdfium's has alpha. */
int FPDFPageObj_GetDIB(void *page_object, int *height, int *width, int *bpp, int *scan_line_size, void *data)
{
    int stride, format;
    FPDF_BITMAP bitmap = image_bitmap(page_object, height, width, &stride, &format);
    if (!bitmap)
        return 0;
    *bpp = 32;
    *scan_line_size = *width * 4;
    if (data) {
        const unsigned char *from = pixels(bitmap);
        unsigned char *to = data;
        int step = format == 1 ? 1 : format == 2 ? 3 : 4;
        for (int y = 0; y < *height; y++)
            for (int x = 0; x < *width; x++) {
                const unsigned char *p = from + y * stride + x * step;
                unsigned char *q = to + y * *scan_line_size + x * 4;
                q[0] = p[0];
                q[1] = step == 1 ? p[0] : p[1];
                q[2] = step == 1 ? p[0] : p[2];
                q[3] = format == 4 ? p[3] : 0xFF;
            }
    }
    destroy(bitmap);
    return 1;
}
