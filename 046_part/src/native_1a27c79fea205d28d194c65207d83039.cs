/*
 * Declares a callback signature receiving a new frame number and a long timestamp.
 */
using System.Runtime.CompilerServices;

internal delegate void InternalFrameNumberCallbackDelegate(int newFrameNumber, long timestamp);
