/*
 * Declares a callback signature that receives a single integer status value.
 */
using System.Runtime.CompilerServices;

internal delegate void InternalStatusCallbackDelegate(int status);
