/* Stand-in for UtilLib.dll (a native Windows library of the SMS product): only Convert, as SmsPasswordUtils calls it
   (BSTR in, BSTR out, true when converted). It hands the text on unchanged; NULL or an empty text is invalid input.
   A BSTR here is what Mono marshals: UTF-16 text after a 4-byte byte count, allocated with malloc.
   Built by stubs/UtilLib/UtilLib.targets with gcc into libUtilLib.so, which Mono finds for "UtilLib.dll". */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#if defined(__i386__)
#define STDCALL __attribute__((stdcall))
#else
#define STDCALL
#endif

int STDCALL Convert(const uint16_t *source, uint16_t **dest)
{
    uint32_t bytes;
    uint32_t *copy;

    *dest = NULL;
    if (source == NULL || (bytes = ((const uint32_t *)source)[-1]) == 0)
        return 0;
    copy = malloc(sizeof(uint32_t) + bytes + sizeof(uint16_t));
    if (copy == NULL)
        return 0;
    copy[0] = bytes;
    memcpy(copy + 1, source, bytes);
    ((uint16_t *)(copy + 1))[bytes / 2] = 0;
    *dest = (uint16_t *)(copy + 1);
    return 1;
}
