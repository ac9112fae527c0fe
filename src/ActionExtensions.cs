/*
 * Extension methods that call an Action only when it is non-null, so an unassigned handler becomes
 * a no-op.
 */
using System;

public static class ActionExtensions {

    public static void TryInvoke(this Action action) {
        if (action != null) action();
    }

    public static void TryInvoke<T>(this Action<T> action, T arg) {
        if (action != null) action(arg);
    }
}
