/*
 * Declares an unsafe callback, since its only parameter is a std.ht pointer named path.
 */
using System.Runtime.CompilerServices;

internal unsafe delegate void InternalSnapshotCallbackDelegate(std.ht* path);
