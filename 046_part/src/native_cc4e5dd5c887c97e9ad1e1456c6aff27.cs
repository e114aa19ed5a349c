/*
 * Declares an unsafe callback receiving std.ht pointers for error and path, plus an integer code.
 */
using System.Runtime.CompilerServices;

internal unsafe delegate void InternalErrorCallbackDelegate(std.ht* error, std.ht* path, int errorCode);
