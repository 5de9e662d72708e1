/*
 * Stand-in for the licence service library (sls.dll / sls64.dll), which is not part of the suite
 * and cannot be had. It exports the calls the suite makes, under the names SLS.dll.config maps
 * the ordinal entry points onto, and it never grants a licence: there is no licence handle, an
 * install is refused and a request is posted nowhere. Error codes are those of SLS.API.
 */
#include <stdint.h>
#include <stdio.h>
#include <unistd.h>

#define SLSLOGLEVEL_ERROR 0x2000
#define SLSERR_LICENSE_NOT_AVAILABLE (SLSLOGLEVEL_ERROR + 0x006)

/* #5: the licence handle of a product; 0, none. */
uint32_t SLSGetLicense(const char *p_ProductID)
{
    (void)p_ProductID;
    return 0;
}

/* #4: this machine's id, from the host id, written into p_HID. */
uint32_t SLSGetHardwareID(char *p_HID, int32_t p_HIDSize)
{
    if (p_HID == NULL || p_HIDSize <= 0)
        return SLSERR_LICENSE_NOT_AVAILABLE;
    snprintf(p_HID, (size_t)p_HIDSize, "%08lX", (unsigned long)(gethostid() & 0xFFFFFFFFUL));
    return 0;
}

/* #14: installs a licence file; refused. */
uint32_t SLSInstall(const uint16_t *p_Path, const uint16_t *p_Pass, uint8_t p_Force)
{
    (void)p_Path; (void)p_Pass; (void)p_Force;
    return SLSERR_LICENSE_NOT_AVAILABLE;
}

/* #20: makes a licence or contact request; nothing is posted or written, so it is refused. */
uint32_t SLSCreateRequest(const uint16_t *p_ProductID, const uint16_t *p_Name, const uint16_t *p_Email,
                          const uint16_t *p_Content, uint16_t *p_Dest, uint32_t p_DestSize, uint8_t p_PostOnServer)
{
    (void)p_ProductID; (void)p_Name; (void)p_Email; (void)p_Content; (void)p_PostOnServer;
    if (p_Dest != NULL && p_DestSize > 0)
        p_Dest[0] = 0;
    return SLSERR_LICENSE_NOT_AVAILABLE;
}
