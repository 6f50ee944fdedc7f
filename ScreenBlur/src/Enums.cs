/*
 * Declares the enumerations the settings and lock logic choose from: quick actions, what to hide
 * while locked, lock causes, and swipe-unlock modes.
 */
namespace ScreenBlur
{
    internal enum QuickAction
    {
        doNothing, openQuickMenu, lockScreen, desktopBlackout, monitorOff, sleepMode, disableLockWhenIdle, openSettings
    }

    internal enum LockAction
    {
        hideNothing, minimizeWindows, hideWindows, closeFileExplorer
    }

    internal enum LockReason
    {
        demand, idle, resume, login, restart, use, preview
    }

    internal enum SwipeType
    {
        anywhere, edgeOnly, justEndOnEdge, justStartOnEdge
    }
}
