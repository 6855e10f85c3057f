/* Stand-in for the one call PowerDialog makes into user32.dll, for running it off Windows.
 * Built into libuser32.so and found by Mono on LD_LIBRARY_PATH. It never touches this
 * machine's power: each request is written as one line to standard output and, when
 * POWERDIALOG_USER32_LOG names a file, appended to that file. Returns TRUE. */
#include <stdio.h>
#include <stdlib.h>

int ExitWindowsEx(unsigned int uFlags, int dwReason)
{
    const char *what = (uFlags & 0x8) ? "power off" : (uFlags & 0x2) ? "restart" : "other";
    const char *path = getenv("POWERDIALOG_USER32_LOG");
    char line[96];
    FILE *f;
    snprintf(line, sizeof line, "ExitWindowsEx: %s (flags 0x%x, reason %d)\n", what, uFlags, dwReason);
    fputs(line, stdout);
    fflush(stdout);
    if (path && (f = fopen(path, "a")) != NULL) {
        fputs(line, f);
        fclose(f);
    }
    return 1;
}
