// Stand-in for CodeWriter.Unity.All (plain replacement). The only file importing this namespace,
// scenes/storeGrab/StoreGrabScene.cs, calls Atom.Value and Atom.Func without importing
// CodeWriter.Async, so this namespace forwards those two factories to CodeWriter.Async.Atom.
// Note: a file that imports both CodeWriter.Unity.All and CodeWriter.Async would find `Atom`
// ambiguous.
using System;

namespace CodeWriter.Unity.All
{
    public static class Atom
    {
        public static CodeWriter.Async.Atom<T> Value<T>(T value)
        {
            return CodeWriter.Async.Atom.Value(value);
        }

        public static CodeWriter.Async.Atom<T> Func<T>(Func<T> getter, Action<T> setter = null)
        {
            return CodeWriter.Async.Atom.Func(getter, setter);
        }
    }
}
