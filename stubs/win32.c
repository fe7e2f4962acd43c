/*
 * Stand-in for the Windows host: the user32.dll and kernel32.dll functions that
 * MainForm.ThisActive calls, for Mono on Linux, which has no Windows API.
 * Built by WindowsStandIns.targets into libuser32.so and libkernel32.so beside the
 * launcher. Thread ids are the calling thread's real id; the window calls report
 * success and change nothing (Mono's own Form.Activate raises the window).
 */
#define _GNU_SOURCE
#include <unistd.h>
#include <sys/syscall.h>

int GetCurrentThreadId(void) { return (int)syscall(SYS_gettid); }
int GetWindowThreadProcessId(void *hWnd, void *processId) { return (int)syscall(SYS_gettid); }
void *GetForegroundWindow(void) { return 0; }
int AttachThreadInput(int idAttach, int idAttachTo, int fAttach) { return 1; }
int AllowSetForegroundWindow(int processId) { return 1; }
int SetForegroundWindow(void *hWnd) { return 1; }
void *SetActiveWindow(void *hWnd) { return hWnd; }
