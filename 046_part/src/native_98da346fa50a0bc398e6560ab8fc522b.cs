/*
 * Declares an unsafe callback, since it receives pointers to a std.ht path and an nlohmann.hu
 * result.
 */
using System.Runtime.CompilerServices;

internal unsafe delegate void InternalCompletionCallbackDelegate(std.ht* path, nlohmann.hu* result);
