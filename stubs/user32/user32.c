/*
 * Stand-in for the Windows user32 library, which can't be had here: the five functions that
 * ScreenCapture and Garviria.Ink call, over Xlib. A window handle is an X window id; the desktop
 * window is the root window of the default screen.
 */
#include <stdint.h>
#include <X11/Xlib.h>

#define GW_HWNDNEXT 2
#define GW_CHILD 5

typedef struct { int32_t left, top, right, bottom; } RECT;

/* Releases an image of libgdiplus's, which Bitmap.GetHicon gives under Mono. */
extern int GdipDisposeImage (void *image);

static Display *display (void)
{
	static Display *d;
	if (!d)
		d = XOpenDisplay (NULL);
	return d;
}

uintptr_t GetDesktopWindow (void)
{
	return DefaultRootWindow (display ());
}

/* GW_CHILD: the topmost child. GW_HWNDNEXT: the sibling just below, zero after the lowest. */
uintptr_t GetWindow (uintptr_t hWnd, uint32_t uCmd)
{
	Window root, parent, *children = NULL, result = 0;
	unsigned int count, i;

	/* XQueryTree lists the children from the lowest to the topmost. */
	if (uCmd == GW_CHILD) {
		if (XQueryTree (display (), hWnd, &root, &parent, &children, &count) && count > 0)
			result = children[count - 1];
	}
	else if (uCmd == GW_HWNDNEXT && XQueryTree (display (), hWnd, &root, &parent, &children, &count)) {
		if (children)
			XFree (children);
		children = NULL;
		if (XQueryTree (display (), parent, &root, &parent, &children, &count))
			for (i = 1; i < count; i++)
				if (children[i] == hWnd)
					result = children[i - 1];
	}
	if (children)
		XFree (children);
	return result;
}

int IsWindowVisible (uintptr_t hWnd)
{
	XWindowAttributes attributes;
	return XGetWindowAttributes (display (), hWnd, &attributes) && attributes.map_state == IsViewable;
}

/* The window's outer bounds, border included, in screen coordinates. */
int GetWindowRect (uintptr_t hWnd, RECT *rect)
{
	XWindowAttributes attributes;
	Window child;
	int x, y;

	if (!XGetWindowAttributes (display (), hWnd, &attributes)
	    || !XTranslateCoordinates (display (), hWnd, attributes.root, 0, 0, &x, &y, &child))
		return 0;
	rect->left = x - attributes.border_width;
	rect->top = y - attributes.border_width;
	rect->right = x + attributes.width + attributes.border_width;
	rect->bottom = y + attributes.height + attributes.border_width;
	return 1;
}

int DestroyIcon (void *hIcon)
{
	return GdipDisposeImage (hIcon) == 0;
}
