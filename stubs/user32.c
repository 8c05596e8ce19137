/* Stand-in for user32.dll on X11: only FindWindow and PostMessage, the two that Form1 calls.
 * Build: gcc -shared -fPIC -o stubs/libuser32.so stubs/user32.c -lX11 */
#include <string.h>
#include <X11/Xlib.h>

#define WM_CLOSE 0x0010

/* Depth-first search under parent for the window whose WM_NAME equals title. */
static Window findByName(Display *display, Window parent, const char *title)
{
    Window root, owner, *children, found = 0;
    unsigned int count, i;
    char *name;

    if (XFetchName(display, parent, &name))
    {
        int same = strcmp(name, title) == 0;
        XFree(name);
        if (same)
            return parent;
    }
    if (!XQueryTree(display, parent, &root, &owner, &children, &count))
        return 0;
    for (i = 0; i < count && !found; i++)
        found = findByName(display, children[i], title);
    if (children)
        XFree(children);
    return found;
}

/* The window titled lpWindowName on $DISPLAY, 0 when there is none; the class name is not matched. */
void *FindWindow(const char *lpClassName, const char *lpWindowName)
{
    Display *display = XOpenDisplay(NULL);
    Window found = 0;

    if (!display)
        return 0;
    if (lpWindowName)
        found = findByName(display, DefaultRootWindow(display), lpWindowName);
    XCloseDisplay(display);
    return (void *)found;
}

/* WM_CLOSE becomes the WM_DELETE_WINDOW request a window manager sends; other messages are not sent. */
int PostMessage(void *hWnd, int msg, void *wParam, void *lParam)
{
    Display *display;
    XEvent event;
    int sent;

    if (msg != WM_CLOSE || !(display = XOpenDisplay(NULL)))
        return 0;
    memset(&event, 0, sizeof event);
    event.xclient.type = ClientMessage;
    event.xclient.window = (Window)hWnd;
    event.xclient.message_type = XInternAtom(display, "WM_PROTOCOLS", False);
    event.xclient.format = 32;
    event.xclient.data.l[0] = XInternAtom(display, "WM_DELETE_WINDOW", False);
    event.xclient.data.l[1] = CurrentTime;
    sent = XSendEvent(display, (Window)hWnd, False, NoEventMask, &event) != 0;
    XCloseDisplay(display);
    return sent;
}
