/*
 * Stand-in for the device: the vendor libraries M2DllInfo and M3DllInfo, and the board ID,
 * expansion ID, keyboard and battery drivers reached through kernel32's CreateFileW,
 * DeviceIoControl and CloseHandle. It is not the device: it answers from a plain device
 * description, one key=value a line, in the file that DEVICE_DESCRIPTION names.
 * A missing key makes its call fail. A driver opens only when the description holds a key of
 * its group ("board.", "expansion.", "keyboard.", "battery").
 * Built three times: -DM2DLLINFO (libM2DllInfo.so), -DM3DLLINFO (libM3DllInfo.so),
 * -DKERNEL32 (libkernel32.so).
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef int BOOL;

/* Copies the value of key into out; 0 when the key or the description is missing.
 * With out NULL, 1 when any key starts with the given text. */
static int lookup(const char *key, char *out, size_t size)
{
    const char *path = getenv("DEVICE_DESCRIPTION");
    FILE *f = path ? fopen(path, "r") : NULL;
    char line[512];
    size_t n = strlen(key);
    int found = 0;

    while (f && !found && fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = '\0';
        if (strncmp(line, key, n) == 0 && (out == NULL || line[n] == '=')) {
            if (out)
                snprintf(out, size, "%s", line + n + 1);
            found = 1;
        }
    }
    if (f)
        fclose(f);
    return found;
}

#ifndef KERNEL32
/* Reads a number (decimal or 0x hex); 0 when the key is missing. */
static int number(const char *key, long *value)
{
    char text[64];
    if (!lookup(key, text, sizeof text))
        return 0;
    *value = strtol(text, NULL, 0);
    return 1;
}

/* The string pattern: a NULL buffer reports the length needed, a buffer that long gets the text. */
static BOOL text(const char *key, char *buffer, uint32_t *length)
{
    char value[256];
    uint32_t needed;
    if (!lookup(key, value, sizeof value))
        return 0;
    needed = (uint32_t)strlen(value) + 1;
    if (buffer == NULL || *length < needed) {
        *length = needed;
        return buffer == NULL;
    }
    memcpy(buffer, value, needed);
    *length = needed;
    return 1;
}

static BOOL word(const char *key, uint16_t *out)
{
    long v;
    if (!number(key, &v))
        return 0;
    *out = (uint16_t)v;
    return 1;
}

static BOOL region(int32_t *region, int32_t *power, BOOL *cellDisabled)
{
    long r, p, c;
    if (!number("rfid_region", &r) || !number("rfid_power", &p) || !number("rfid_cell_disabled", &c))
        return 0;
    *region = (int32_t)r;
    *power = (int32_t)p;
    *cellDisabled = c != 0;
    return 1;
}

BOOL GetSerialNumber(char *b, uint32_t *l) { return text("serial", b, l); }
BOOL GetModelNumber(char *b, uint32_t *l) { return text("model", b, l); }
BOOL GetBiosFamily(char *b, uint32_t *l) { return text("bios_family", b, l); }
BOOL GetBiosVersion(char *b, uint32_t *l) { return text("bios_version", b, l); }
BOOL GetOriginalOsVersion(char *b, uint32_t *l) { return text("original_os", b, l); }
BOOL GetPatchOsVersion(char *b, uint32_t *l) { return text("patch_os", b, l); }
BOOL GetUBloxDevice(uint16_t *v) { return word("ublox", v); }
BOOL GetCellType(uint16_t *v) { return word("cell", v); }

#ifdef M2DLLINFO
BOOL GetPmicVersion(char *b, uint32_t *l) { return text("pmic", b, l); }
BOOL GetBoardRev(uint16_t *v) { return word("board_rev", v); }
BOOL GetUlpmcVersion(uint8_t *v)
{
    long n;
    if (!number("ulpmc", &n))
        return 0;
    *v = (uint8_t)n;
    return 1;
}
BOOL GetMesa2RfidRegion(int32_t *r, int32_t *p, BOOL *c) { return region(r, p, c); }
#endif

#ifdef M3DLLINFO
BOOL GetWifiType(uint16_t *v) { return word("wifi", v); }
BOOL GetBtType(uint16_t *v) { return word("bt", v); }
BOOL GetEcVersion(uint16_t *v) { return word("ec", v); }
BOOL GetRfidRegion(int32_t *r, int32_t *p, BOOL *c) { return region(r, p, c); }
#endif
#endif

#ifdef KERNEL32
#define INVALID_HANDLE_VALUE ((intptr_t)-1)

/* The drivers, by device name; a handle is 0x100 plus the index. */
static const struct { const char *name, *group; } drivers[] = {
    { "\\\\.\\BoardIdDriver", "board." },
    { "\\\\.\\ExpansionIdDriver", "expansion." },
    { "\\\\.\\KeyboardDriver", "keyboard." },
    { "\\\\.\\BatteryDriver", "battery" },
};
#define DRIVER_COUNT ((int)(sizeof drivers / sizeof drivers[0]))

/* The control codes, by the driver that answers them and the key they read. */
static const struct { uint32_t code; int driver; const char *key; } requests[] = {
    { 0x222000, 0, "board.revision" },
    { 0x222004, 1, "expansion.id" },
    { 0x222008, 2, "keyboard.version" },
    { 0x22200C, 3, "present" },
    { 0x222010, 3, "remaining" },
    { 0x222014, 3, "full" },
    { 0x222018, 3, "ok_to_charge" },
    { 0x22201C, 3, "ok_to_discharge" },
    { 0x222020, 3, "cell1" },
    { 0x222024, 3, "cell2" },
    { 0x222028, 3, "temperature" },
    { 0x22202C, 3, "version" },
};

intptr_t CreateFileW(const uint16_t *fileName, uint32_t access, uint32_t share, void *security,
                     uint32_t disposition, uint32_t flags, void *templateFile)
{
    char name[128];
    int i;

    for (i = 0; fileName[i] && i < (int)sizeof name - 1; i++)
        name[i] = (char)fileName[i];
    name[i] = '\0';
    for (i = 0; i < DRIVER_COUNT; i++)
        if (strcmp(name, drivers[i].name) == 0 && lookup(drivers[i].group, NULL, 0))
            return 0x100 + i;
    return INVALID_HANDLE_VALUE;
}

BOOL DeviceIoControl(intptr_t device, uint32_t code, void *in, uint32_t inSize, void *out,
                     uint32_t outSize, uint32_t *returned, void *overlapped)
{
    char key[64], value[256];
    uint32_t battery;
    long n;
    size_t i;

    for (i = 0; i < sizeof requests / sizeof requests[0]; i++) {
        if (requests[i].code != code || device != 0x100 + requests[i].driver)
            continue;
        if (requests[i].driver == 3) {
            if (inSize < 4)
                return 0;
            memcpy(&battery, in, 4);
            snprintf(key, sizeof key, "battery%u.%s", battery, requests[i].key);
        } else {
            snprintf(key, sizeof key, "%s", requests[i].key);
        }
        if (!lookup(key, value, sizeof value))
            return 0;
        memset(out, 0, outSize);
        if (requests[i].driver == 2) { /* the keyboard version is text */
            if (strlen(value) >= outSize)
                return 0;
            memcpy(out, value, strlen(value));
            *returned = (uint32_t)strlen(value) + 1;
            return 1;
        }
        n = strtol(value, NULL, 0);
        memcpy(out, &n, outSize < sizeof n ? outSize : sizeof n); /* little-endian */
        *returned = outSize;
        return 1;
    }
    return 0;
}

BOOL CloseHandle(intptr_t handle)
{
    return handle >= 0x100 && handle < 0x100 + DRIVER_COUNT;
}
#endif
