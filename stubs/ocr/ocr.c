/*
 * Stand-in for ocr.dll, the native C wrapper over Tesseract that Privavio.Ocr calls (OcrAPI.cs).
 * Built as libocr.so, which Mono finds for "ocr.dll". It exports only the entry points that the
 * Ocr component calls, with OcrAPI's signatures and struct layouts, and does the work through
 * Debian's libtesseract C API.
 */
#include <stdlib.h>
#include <string.h>
#include <tesseract/capi.h>

typedef int (*Progress)(void *ocr, int progress, int wordCount);

typedef struct {
    char *Text;
    float Confidence;
} ChoiceItem;

typedef struct {
    int Left, Top, Right, Bottom;
    char *Text;
    float Confidence;
    int ChoiceCount;
    ChoiceItem *Choices;
} SymbolChoiceItem;

typedef struct {
    Progress progress;
    void *ocr;
    ETEXT_DESC *monitor;
} Recognition;

TessBaseAPI *New(int *version)
{
    *version = atoi(TessVersion());
    return TessBaseAPICreate();
}

void Delete(TessBaseAPI *api)
{
    TessBaseAPIDelete(api);
}

int Init(TessBaseAPI *api, const char *datapath, const char *language, int engineMode,
         int variableCount, char **variableNames, char **variableValues)
{
    int result = TessBaseAPIInit4(api, datapath, language, (TessOcrEngineMode)engineMode, NULL, 0,
                                  variableNames, variableValues, (size_t)variableCount, 0);
    /* Symbol choices list each symbol's alternatives: with the LSTM model Tesseract gives them only
     * in choice mode 2. */
    if (result == 0)
        TessBaseAPISetVariable(api, "lstm_choice_mode", "2");
    return result;
}

void SetImage(TessBaseAPI *api, const unsigned char *imageData, int width, int height,
              int bytesPerPixel, int bytesPerLine)
{
    TessBaseAPISetImage(api, imageData, width, height, bytesPerPixel, bytesPerLine);
}

/* Tesseract asks once per text line whether to stop, passing the page's total word count; the
 * managed callback answers whether to go on. */
static bool Cancel(void *cancelThis, int words)
{
    Recognition *r = cancelThis;
    return !r->progress(r->ocr, TessMonitorGetProgress(r->monitor), words);
}

int Recognize(TessBaseAPI *api, Progress progress, void *ocr)
{
    Recognition r = { progress, ocr, TessMonitorCreate() };
    TessMonitorSetCancelThis(r.monitor, &r);
    if (progress)
        TessMonitorSetCancelFunc(r.monitor, Cancel);
    int result = TessBaseAPIRecognize(api, r.monitor);
    TessMonitorDelete(r.monitor);
    return result == 0;
}

char *GetUTF8Text(TessBaseAPI *api)
{
    return TessBaseAPIGetUTF8Text(api);
}

void DeleteString(char *str)
{
    TessDeleteText(str);
}

int GetSymbolChoiceItems(TessBaseAPI *api, SymbolChoiceItem **items)
{
    int count = 0;
    *items = NULL;
    TessResultIterator *it = TessBaseAPIGetIterator(api);
    if (!it)
        return 0;
    const TessPageIterator *page = TessResultIteratorGetPageIteratorConst(it);
    do {
        char *text = TessResultIteratorGetUTF8Text(it, RIL_SYMBOL);
        if (!text)
            continue;
        *items = realloc(*items, (count + 1) * sizeof(SymbolChoiceItem));
        SymbolChoiceItem *item = &(*items)[count++];
        TessPageIteratorBoundingBox(page, RIL_SYMBOL, &item->Left, &item->Top, &item->Right, &item->Bottom);
        item->Text = text;
        item->Confidence = TessResultIteratorConfidence(it, RIL_SYMBOL);
        item->ChoiceCount = 0;
        item->Choices = NULL;
        TessChoiceIterator *choice = TessResultIteratorGetChoiceIterator(it);
        if (choice) {
            do {
                const char *choiceText = TessChoiceIteratorGetUTF8Text(choice);
                if (!choiceText)
                    continue;
                item->Choices = realloc(item->Choices, (item->ChoiceCount + 1) * sizeof(ChoiceItem));
                item->Choices[item->ChoiceCount].Text = strdup(choiceText);
                item->Choices[item->ChoiceCount++].Confidence = TessChoiceIteratorConfidence(choice);
            } while (TessChoiceIteratorNext(choice));
            TessChoiceIteratorDelete(choice);
        }
    } while (TessResultIteratorNext(it, RIL_SYMBOL));
    TessResultIteratorDelete(it);
    return count;
}

void DeleteSymbolChoiceItems(SymbolChoiceItem *items, int size)
{
    for (int i = 0; i < size; i++) {
        TessDeleteText(items[i].Text);
        for (int j = 0; j < items[i].ChoiceCount; j++)
            free(items[i].Choices[j].Text);
        free(items[i].Choices);
    }
    free(items);
}
