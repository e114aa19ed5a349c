/*
 * Declares a callback taking four int arguments and one pointer-sized nint, passed positionally.
 */
using System;
using System.Runtime.CompilerServices;

internal delegate void InternalAudioFrameCallbackDelegate(int nCC, int nSS, int nBA, nint pAD, int nL);
