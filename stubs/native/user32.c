/* Stand-in for user32.dll: the window calls the ribbon makes to bring the command monitor to the
   front. Mono's WinForms has no native window handles to move; the window is shown already. */
int SetForegroundWindow(void *hwnd) { (void)hwnd; return 1; }
int ShowWindowAsync(void *hwnd, int cmd) { (void)hwnd; (void)cmd; return 1; }
int IsIconic(void *hwnd) { (void)hwnd; return 0; }
