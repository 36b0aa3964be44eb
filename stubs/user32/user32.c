/* Stand-in for Windows' user32.dll under Mono: the three calls the forms make.
   Built as libuser32.so into the program's folder. There is no Windows window manager here:
   window activation and animation are left to the toolkit, so the calls report success. */
#include <stdint.h>

static intptr_t foreground;

intptr_t GetForegroundWindow(void)
{
    return foreground;
}

int SetForegroundWindow(intptr_t hwnd)
{
    foreground = hwnd;
    return 1;
}

int AnimateWindow(intptr_t hwnd, int time, int flags)
{
    (void)hwnd; (void)time; (void)flags;
    return 1;
}
