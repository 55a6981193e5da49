/*
 * Stand-in for the Windows host: the user32.dll and kernel32.dll functions that dalnetix calls,
 * done on X11 (libX11, XFixes for clipboard changes, XTest for keys). dalnetix.exe.config maps
 * each spelling of those DLL names here with <dllmap>.
 * Windows messages reach a Mono window as a ClientMessage of type _SWF_PostMessageAtom; a Mono
 * form's handle is its inner window, whose parent is the top-level window that a window manager
 * sees.
 */
#include <X11/Xlib.h>
#include <X11/Xatom.h>
#include <X11/Xutil.h>
#include <X11/keysym.h>
#include <X11/extensions/Xfixes.h>
#include <X11/extensions/XTest.h>
#include <ctype.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define WM_DRAWCLIPBOARD 0x308
#define GMEM_ZEROINIT 0x40

static Display *ui;
static Window viewer;
static int watching;

/* On Windows a message to a window that is gone is dropped. X reports such an error to the
 * process's one handler, Mono's, which would then adopt the thread of this library that made the
 * request and wait for it at exit; the errors of those threads are dropped here instead. */
static __thread int own_thread;
static XErrorHandler mono_errors;
static pthread_once_t errors_once = PTHREAD_ONCE_INIT;

static int errors(Display *d, XErrorEvent *e)
{
	return own_thread ? 0 : mono_errors(d, e);
}

static void take_errors(void)
{
	mono_errors = XSetErrorHandler(errors);
}

/* A connection for a thread of this library. */
static Display *own_display(void)
{
	own_thread = 1;
	pthread_once(&errors_once, take_errors);
	return XOpenDisplay(NULL);
}

static Display *display(void)
{
	if (!ui)
		ui = XOpenDisplay(NULL);
	return ui;
}

static void post(Display *d, Window w, long msg, long wparam, long lparam)
{
	XEvent ev;
	memset(&ev, 0, sizeof ev);
	ev.xclient.type = ClientMessage;
	ev.xclient.window = w;
	ev.xclient.message_type = XInternAtom(d, "_SWF_PostMessageAtom", False);
	ev.xclient.format = 32;
	ev.xclient.data.l[0] = w;
	ev.xclient.data.l[1] = msg;
	ev.xclient.data.l[2] = wparam;
	ev.xclient.data.l[3] = lparam;
	XSendEvent(d, w, False, NoEventMask, &ev);
	XFlush(d);
}

static int property(Display *d, Window w, const char *name, Atom type, unsigned long *out)
{
	Atom actual;
	int format;
	unsigned long n, left;
	unsigned char *data = NULL;
	int found = XGetWindowProperty(d, w, XInternAtom(d, name, False), 0, 1, False, type,
		&actual, &format, &n, &left, &data) == Success && data && n == 1;
	if (found)
		*out = format == 32 ? *(unsigned long *)data : 0;
	if (data)
		XFree(data);
	return found;
}

static Window parent_of(Display *d, Window w)
{
	Window root, parent = 0, *kids = NULL;
	unsigned int n;
	if (!XQueryTree(d, w, &root, &parent, &kids, &n))
		return 0;
	if (kids)
		XFree(kids);
	return parent == root ? 0 : parent;
}

/* The top-level window of w as its program made it: the one a window manager marks with
 * WM_STATE, else the last one below the root. */
static Window client_of(Display *d, Window w)
{
	unsigned long state;
	Window p;
	while (w && !property(d, w, "WM_STATE", AnyPropertyType, &state) && (p = parent_of(d, w)))
		w = p;
	return w;
}

static void *watch(void *unused)
{
	Display *d = own_display();
	int event_base, error_base;
	XEvent ev;
	if (!d || !XFixesQueryExtension(d, &event_base, &error_base))
		return NULL;
	XFixesSelectSelectionInput(d, DefaultRootWindow(d), XInternAtom(d, "CLIPBOARD", False),
		XFixesSetSelectionOwnerNotifyMask);
	XSync(d, False);
	for (;;) {
		XNextEvent(d, &ev);
		if (ev.type == event_base + XFixesSelectionNotify && viewer
			&& ((XFixesSelectionNotifyEvent *)&ev)->owner != None)
			post(d, viewer, WM_DRAWCLIPBOARD, 0, 0);
	}
	return NULL;
}

int SetClipboardViewer(int hwnd)
{
	pthread_t thread;
	viewer = (Window)(unsigned int)hwnd;
	if (!watching && pthread_create(&thread, NULL, watch, NULL) == 0)
		watching = 1;
	/* Joining the chain tells the new viewer of what is already copied. */
	post(display(), viewer, WM_DRAWCLIPBOARD, 0, 0);
	return 0;
}

int ChangeClipboardChain(uintptr_t remove, uintptr_t next)
{
	if ((Window)remove == viewer)
		viewer = 0;
	return 1;
}

int SendMessage(uintptr_t hwnd, int msg, intptr_t wparam, intptr_t lparam)
{
	if (hwnd)
		post(display(), (Window)hwnd, msg, wparam, lparam);
	return 0;
}

uintptr_t GetForegroundWindow(void)
{
	Display *d = display();
	unsigned long active = 0;
	Window w;
	int revert;
	if (!property(d, DefaultRootWindow(d), "_NET_ACTIVE_WINDOW", XA_WINDOW, &active)) {
		/* No window manager: the window that has the focus. */
		XGetInputFocus(d, &w, &revert);
		active = w == None || w == PointerRoot || w == DefaultRootWindow(d) ? 0 : client_of(d, w);
	}
	/* This program names its window by the inner one, the clipboard viewer. */
	if (active && viewer && active == client_of(d, viewer))
		return viewer;
	return active;
}

int GetWindowText(uintptr_t hwnd, char *buf, int max)
{
	Display *d = display();
	Window w = hwnd;
	unsigned char *name = NULL;
	XTextProperty text;
	Atom actual;
	int format;
	unsigned long n, left;
	size_t len = 0;
	if (max <= 0)
		return 0;
	for (; w && !name; w = parent_of(d, w)) {
		if (XGetWindowProperty(d, w, XInternAtom(d, "_NET_WM_NAME", False), 0, 1024, False,
			XInternAtom(d, "UTF8_STRING", False), &actual, &format, &n, &left, &name) != Success || !n) {
			if (name)
				XFree(name);
			name = NULL;
			if (XGetWMName(d, w, &text) && text.value && text.nitems)
				name = text.value;
			else if (text.value)
				XFree(text.value);
		}
	}
	if (name) {
		len = strlen((char *)name);
		if (len > (size_t)max - 1)
			len = max - 1;
		memcpy(buf, name, len);
		XFree(name);
	}
	buf[len] = 0;
	return len;
}

static int activate(uintptr_t hwnd)
{
	Display *d = display();
	Window w = client_of(d, hwnd);
	unsigned long active;
	XEvent ev;
	if (!w)
		return 0;
	if (property(d, DefaultRootWindow(d), "_NET_ACTIVE_WINDOW", XA_WINDOW, &active)) {
		memset(&ev, 0, sizeof ev);
		ev.xclient.type = ClientMessage;
		ev.xclient.window = w;
		ev.xclient.message_type = XInternAtom(d, "_NET_ACTIVE_WINDOW", False);
		ev.xclient.format = 32;
		ev.xclient.data.l[0] = 2;
		ev.xclient.data.l[1] = CurrentTime;
		XSendEvent(d, DefaultRootWindow(d), False,
			SubstructureRedirectMask | SubstructureNotifyMask, &ev);
	} else {
		XRaiseWindow(d, w);
		XSetInputFocus(d, w, RevertToParent, CurrentTime);
	}
	XSync(d, False);
	return 1;
}

int SetForegroundWindow(uintptr_t hwnd)
{
	return activate(hwnd);
}

int SetFocus(uintptr_t hwnd)
{
	activate(hwnd);
	return 0;
}

static KeySym keysym_of(int vk)
{
	if (vk == 0x10)
		return XK_Shift_L;
	if (vk == 0x11)
		return XK_Control_L;
	if (vk >= 'A' && vk <= 'Z')
		return XK_a + (vk - 'A');
	if (vk >= '0' && vk <= '9')
		return XK_0 + (vk - '0');
	return NoSymbol;
}

void keybd_event(int vk, int scan, int flags, int extra)
{
	Display *d = display();
	KeyCode code = XKeysymToKeycode(d, keysym_of(vk & 0xff));
	if (!code)
		return;
	XTestFakeKeyEvent(d, code, !(flags & 2), CurrentTime);
	XFlush(d);
}

short VkKeyScan(int ch)
{
	ch &= 0xff;
	if (!isalnum(ch))
		return -1;
	return (isupper(ch) ? 0x100 : 0) | toupper(ch);
}

/* Movable memory: a block that knows its size. */
typedef struct { size_t size; } block;

void *GlobalAlloc(int flags, int size)
{
	block *b = (flags & GMEM_ZEROINIT) ? calloc(1, sizeof(block) + size) : malloc(sizeof(block) + size);
	if (b)
		b->size = size;
	return b;
}

void *GlobalLock(void *mem)
{
	return mem ? (block *)mem + 1 : NULL;
}

int GlobalUnlock(void *mem)
{
	return 0;
}

void *GlobalFree(void *mem)
{
	free(mem);
	return NULL;
}

/* The clipboard: what SetClipboardData gave between OpenClipboard and CloseClipboard is served
 * on the X CLIPBOARD by a thread of its own, until another program takes the selection. As on
 * Windows, the clipboard then owns the memory it was given and frees it itself. */
typedef struct {
	Atom format;
	block *mem;
	pthread_mutex_t lock;
	pthread_cond_t owned;
	int ready;
} clip;

static clip *pending;

unsigned int RegisterClipboardFormat(const char *name)
{
	return XInternAtom(display(), name, False);
}

int OpenClipboard(uintptr_t owner)
{
	return 1;
}

int EmptyClipboard(void)
{
	if (pending) {
		free(pending->mem);
		free(pending);
		pending = NULL;
	}
	return 1;
}

void *SetClipboardData(unsigned int format, void *mem)
{
	EmptyClipboard();
	pending = calloc(1, sizeof(clip));
	pending->format = format;
	pending->mem = mem;
	return mem;
}

static void *serve(void *arg)
{
	clip *c = arg;
	Display *d = own_display();
	Atom clipboard, targets;
	Window w = 0;
	XEvent ev, reply;
	if (d) {
		clipboard = XInternAtom(d, "CLIPBOARD", False);
		targets = XInternAtom(d, "TARGETS", False);
		w = XCreateSimpleWindow(d, DefaultRootWindow(d), 0, 0, 1, 1, 0, 0, 0);
		XSetSelectionOwner(d, clipboard, w, CurrentTime);
		XSync(d, False);
	}
	pthread_mutex_lock(&c->lock);
	c->ready = 1;
	pthread_cond_signal(&c->owned);
	pthread_mutex_unlock(&c->lock);
	while (w) {
		XNextEvent(d, &ev);
		if (ev.type == SelectionClear)
			break;
		if (ev.type != SelectionRequest)
			continue;
		XSelectionRequestEvent *r = &ev.xselectionrequest;
		Atom prop = r->property != None ? r->property : r->target;
		memset(&reply, 0, sizeof reply);
		reply.xselection.type = SelectionNotify;
		reply.xselection.requestor = r->requestor;
		reply.xselection.selection = r->selection;
		reply.xselection.target = r->target;
		reply.xselection.time = r->time;
		reply.xselection.property = prop;
		if (r->target == targets) {
			Atom list[2] = { targets, c->format };
			XChangeProperty(d, r->requestor, prop, XA_ATOM, 32, PropModeReplace, (unsigned char *)list, 2);
		} else if (r->target == c->format) {
			XChangeProperty(d, r->requestor, prop, c->format, 8, PropModeReplace, (unsigned char *)(c->mem + 1), c->mem->size);
		} else {
			reply.xselection.property = None;
		}
		XSendEvent(d, r->requestor, False, NoEventMask, &reply);
		XFlush(d);
	}
	if (d)
		XCloseDisplay(d);
	free(c->mem);
	free(c);
	return NULL;
}

int CloseClipboard(void)
{
	pthread_t thread;
	clip *c = pending;
	if (!c)
		return 1;
	pending = NULL;
	pthread_mutex_init(&c->lock, NULL);
	pthread_cond_init(&c->owned, NULL);
	pthread_mutex_lock(&c->lock);
	if (pthread_create(&thread, NULL, serve, c) == 0) {
		pthread_detach(thread);
		while (!c->ready)
			pthread_cond_wait(&c->owned, &c->lock);
	}
	pthread_mutex_unlock(&c->lock);
	return 1;
}
