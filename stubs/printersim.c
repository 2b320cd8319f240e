/*
 * Stand-in for the USB photo printers, their status DLLs and the Windows print spooler
 * (winspool.drv), for running the program's non-UI code on machines that have none of them
 * (see README). The test build compiles this one file under each name the code imports
 * (libCX2WStat.so, libCsjCx2Status.so, libCZ01Stat.so, libCyStat.so, winspool.drv).
 *
 * The simulated printers come from the text file named by the PRINTER_SIM environment
 * variable, read again on every call. One printer a line, fields separated by '|', each
 * key=value: name, port, attributes, status, counter, media (prints left), serial, firmware,
 * mediacode, buffer (free buffer), panorama (panorama printable code), sensor, extra (bytes of
 * driver-private DEVMODE), listfails (1: the driver counts its papers but fails to list them), and
 * paper=NAME:NUMBER once per paper size. A status DLL port number
 * is the printer's line index. Each SetContPanorama call is appended to PRINTER_SIM.sent as a
 * "PORT CONTINUOUS OVERLAP" line.
 */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define MAX_PRINTERS 16
#define MAX_PAPERS 128
#define TEXT 256
#define PAPER_SLOT 64
#define DC_PAPERS 2
#define DC_PAPERNAMES 16
#define DM_OUT_BUFFER 2
#define DEVMODEW_SIZE 220
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_INVALID_LEVEL 124
#define ERROR_INVALID_PRINTER_NAME 1801
#define ERROR_INVALID_HANDLE 6

typedef struct {
    char name[TEXT], port[TEXT], serial[TEXT], firmware[TEXT], mediacode[TEXT], sensor[TEXT];
    long attributes, status, counter, media, buffer, panorama, extra, listfails;
    int papers;
    char paper_name[MAX_PAPERS][PAPER_SLOT];
    short paper_number[MAX_PAPERS];
} printer;

static printer printers[MAX_PRINTERS];

static void copy_text(char *dst, const char *src, size_t size)
{
    strncpy(dst, src, size - 1);
    dst[size - 1] = 0;
}

static void set_field(printer *p, const char *key, const char *value)
{
    if (!strcmp(key, "name")) copy_text(p->name, value, TEXT);
    else if (!strcmp(key, "port")) copy_text(p->port, value, TEXT);
    else if (!strcmp(key, "serial")) copy_text(p->serial, value, TEXT);
    else if (!strcmp(key, "firmware")) copy_text(p->firmware, value, TEXT);
    else if (!strcmp(key, "mediacode")) copy_text(p->mediacode, value, TEXT);
    else if (!strcmp(key, "sensor")) copy_text(p->sensor, value, TEXT);
    else if (!strcmp(key, "attributes")) p->attributes = strtol(value, NULL, 0);
    else if (!strcmp(key, "status")) p->status = strtoul(value, NULL, 0);
    else if (!strcmp(key, "counter")) p->counter = strtol(value, NULL, 0);
    else if (!strcmp(key, "media")) p->media = strtol(value, NULL, 0);
    else if (!strcmp(key, "buffer")) p->buffer = strtol(value, NULL, 0);
    else if (!strcmp(key, "panorama")) p->panorama = strtol(value, NULL, 0);
    else if (!strcmp(key, "extra")) p->extra = strtol(value, NULL, 0);
    else if (!strcmp(key, "listfails")) p->listfails = strtol(value, NULL, 0);
    else if (!strcmp(key, "paper") && p->papers < MAX_PAPERS) {
        const char *colon = strrchr(value, ':');
        if (!colon) return;
        size_t len = (size_t)(colon - value) < PAPER_SLOT - 1 ? (size_t)(colon - value) : PAPER_SLOT - 1;
        memcpy(p->paper_name[p->papers], value, len);
        p->paper_name[p->papers][len] = 0;
        p->paper_number[p->papers++] = (short)atoi(colon + 1);
    }
}

/* Reads the printers; returns how many there are. */
static int load(void)
{
    const char *path = getenv("PRINTER_SIM");
    FILE *f = path ? fopen(path, "r") : NULL;
    char line[4096];
    int n = 0;
    memset(printers, 0, sizeof printers);
    if (!f) return 0;
    while (n < MAX_PRINTERS && fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = 0;
        if (!line[0] || line[0] == '#') continue;
        for (char *field = strtok(line, "|"); field; field = strtok(NULL, "|")) {
            char *eq = strchr(field, '=');
            if (!eq) continue;
            *eq = 0;
            set_field(&printers[n], field, eq + 1);
        }
        n++;
    }
    fclose(f);
    return n;
}

/* UTF-16 text as the code passes it (names and ports are ASCII) to 8-bit text. */
static void narrow(const uint16_t *w, char *out)
{
    int i = 0;
    while (w && w[i] && i < TEXT - 1) { out[i] = (char)w[i]; i++; }
    out[i] = 0;
}

static printer *by_name(const char *name)
{
    int n = load();
    for (int i = 0; i < n; i++)
        if (!strcmp(printers[i].name, name)) return &printers[i];
    return NULL;
}

static printer *by_port_no(int port)
{
    return (port >= 0 && port < load()) ? &printers[port] : NULL;
}

static printer *by_handle(void *h)
{
    return by_port_no((int)(intptr_t)h - 1);
}

static int put_text(const char *s, char *out)
{
    copy_text(out, s, TEXT);
    return (int)strlen(out);
}

/* ---- the spooler ---- */

int OpenPrinterW(const uint16_t *name, void **handle, void *defaults)
{
    char n[TEXT];
    narrow(name, n);
    int count = load();
    for (int i = 0; i < count; i++) {
        if (!strcmp(printers[i].name, n)) {
            *handle = (void *)(intptr_t)(i + 1);
            return 1;
        }
    }
    errno = ERROR_INVALID_PRINTER_NAME;
    return 0;
}

int ClosePrinter(void *handle)
{
    return 1;
}

typedef struct {
    char *pPrinterName;
    char *pPortName;
    int32_t Attributes, DeviceNotSelectedTimeout, TransmissionRetryTimeout;
} printer_info_5;

/* Level 5 only. The names follow the structure in the caller's buffer, in the character size
 * that Marshal.PtrToStringAuto reads on this platform (8-bit here, UTF-16 on Windows). */
int GetPrinterW(void *handle, int level, unsigned char *buf, int size, int *needed)
{
    printer *p = by_handle(handle);
    if (!p) { errno = ERROR_INVALID_HANDLE; return 0; }
    if (level != 5) { errno = ERROR_INVALID_LEVEL; return 0; }
    size_t name_len = strlen(p->name) + 1, port_len = strlen(p->port) + 1;
    *needed = (int)(sizeof(printer_info_5) + name_len + port_len);
    if (size < *needed) { errno = ERROR_INSUFFICIENT_BUFFER; return 0; }
    printer_info_5 *info = (printer_info_5 *)buf;
    info->pPrinterName = (char *)buf + sizeof(printer_info_5);
    info->pPortName = info->pPrinterName + name_len;
    memcpy(info->pPrinterName, p->name, name_len);
    memcpy(info->pPortName, p->port, port_len);
    info->Attributes = (int32_t)p->attributes;
    info->DeviceNotSelectedTimeout = 15000;
    info->TransmissionRetryTimeout = 45000;
    return 1;
}

/* Paper names in slots of 64 characters of char_size bytes, or paper numbers as shorts. */
static int capabilities(const char *device, int capability, unsigned char *out, int char_size)
{
    printer *p = by_name(device);
    if (!p || (capability != DC_PAPERS && capability != DC_PAPERNAMES) || (out && p->listfails)) return -1;
    for (int i = 0; out && i < p->papers; i++) {
        if (capability == DC_PAPERS) {
            memcpy(out + 2 * i, &p->paper_number[i], 2);
            continue;
        }
        memset(out + i * PAPER_SLOT * char_size, 0, PAPER_SLOT * char_size);
        for (int c = 0; p->paper_name[i][c]; c++)
            out[(i * PAPER_SLOT + c) * char_size] = (unsigned char)p->paper_name[i][c];
    }
    return p->papers;
}

int DeviceCapabilitiesA(const char *device, const char *port, int capability, unsigned char *out, void *devmode)
{
    return capabilities(device, capability, out, 1);
}

int DeviceCapabilitiesW(const uint16_t *device, const uint16_t *port, int capability, unsigned char *out, void *devmode)
{
    char d[TEXT];
    narrow(device, d);
    return capabilities(d, capability, out, 2);
}

/* The printer's default DEVMODEW: public part then `extra` bytes for the driver. */
int DocumentPropertiesW(void *hwnd, void *handle, const uint16_t *device, unsigned char *out, void *in, int mode)
{
    printer *p = by_handle(handle);
    if (!p) return -1;
    if (mode == 0) return DEVMODEW_SIZE + (int)p->extra;
    if ((mode & DM_OUT_BUFFER) && out) {
        int16_t dm_size = DEVMODEW_SIZE, dm_extra = (int16_t)p->extra;
        memset(out, 0, DEVMODEW_SIZE + p->extra);
        memcpy(out + 68, &dm_size, 2);
        memcpy(out + 70, &dm_extra, 2);
    }
    return 1;
}

/* ---- the status DLLs ---- */

int PortInitialize(const uint16_t *port)
{
    char name[TEXT];
    narrow(port, name);
    int n = load();
    for (int i = 0; i < n; i++)
        if (!strcmp(printers[i].port, name)) return i;
    return -1;
}

int CvInitialize(const uint16_t *port)
{
    return PortInitialize(port);
}

int RegisterPrinterName(int port, const uint16_t *printer_name)
{
    char name[TEXT];
    printer *p = by_port_no(port);
    narrow(printer_name, name);
    return (p && !strcmp(p->name, name)) ? 1 : 0;
}

uint32_t GetStatus(int port)
{
    printer *p = by_port_no(port);
    return p ? (uint32_t)p->status : 0;
}

#define NUMBER_EXPORT(export, field) \
    int export(int port) { printer *p = by_port_no(port); return p ? (int)p->field : -1; }
NUMBER_EXPORT(GetCounterL, counter)
NUMBER_EXPORT(GetMediaCounter, media)
NUMBER_EXPORT(GetFreeBuffer, buffer)
NUMBER_EXPORT(GetPanoramaPrintable, panorama)

#define TEXT_EXPORT(export, field) \
    int export(int port, char *out) { printer *p = by_port_no(port); return p ? put_text(p->field, out) : -1; }
TEXT_EXPORT(GetSerialNo, serial)
TEXT_EXPORT(GetFirmwVersion, firmware)
TEXT_EXPORT(GetMedia, mediacode)
TEXT_EXPORT(GetRfidMediaClass, mediacode)
TEXT_EXPORT(GetSensorInfo, sensor)

int SetContPanorama(int port, unsigned int continuous, unsigned int overlap)
{
    char path[4096];
    if (!by_port_no(port) || !getenv("PRINTER_SIM")) return 0;
    snprintf(path, sizeof path, "%s.sent", getenv("PRINTER_SIM"));
    FILE *f = fopen(path, "a");
    if (!f) return 0;
    fprintf(f, "%d %u %u\n", port, continuous, overlap);
    fclose(f);
    return 1;
}
