/*
 * Provides low-level native-memory helpers. It covers sized allocation with an overflow guard,
 * matching sized frees, and byte-count and limit calculations. It also covers raw 8-byte pointer
 * copies, swaps, exchanges and comparisons, along with cleanup wrappers for handles, COM task
 * memory, WinRT reference counts and error objects. Almost every method treats its pointer
 * arguments as 8-byte slots, which it reads or writes through long casts. No state is shared: each
 * method touches only the memory it is given. The delete helpers run a cleanup call first and
 * then, if bit 0 of their flags is set, free a fixed-size block.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

internal partial class Module1
{
  /// <summary>
  /// Reserves room for _Count 8-byte slots; _Al is never read. The limit 2305843009213693951 is
  /// ulong.MaxValue / 8 rounded down, the largest count whose byte size still fits in 64 bits, and
  /// a larger count goes to mfg before the multiply.
  /// </summary>
  internal static unsafe void** AllocatePointerArray(std.vg* _Al, ulong _Count)
  {
    if (_Count > 2305843009213693951UL)
      mfg();
    ulong byteCount = _Count * 8UL;
    void* voidPtr;
    // Requests of 4096 bytes or more go to nfs, smaller nonzero ones go to @new, and a zero count
    // returns null with no call. For example, _Count 600 gives 4800 bytes via nfs, while _Count 10
    // gives 80 bytes via @new.
    if (byteCount >= 4096UL)
      voidPtr = Module1.nfs(byteCount);
    else if (byteCount != 0UL)
      voidPtr = (void*) Module1.@new(byteCount);
    else
      voidPtr = (void*) null;
    return (void**) voidPtr;
  }

  internal static unsafe std.aao* AllocateBlock56(std.xh* _Al, ulong _Count)
  {
    if (_Count > 329406144173384850UL)
      mfg();
    ulong byteCount = _Count * 56UL;
    void* voidPtr;
    if (byteCount >= 4096UL)
      voidPtr = Module1.nfs(byteCount);
    else if (byteCount != 0UL)
      voidPtr = (void*) Module1.@new(byteCount);
    else
      voidPtr = (void*) null;
    return (std.aao*) voidPtr;
  }

  /// <summary>
  /// Frees one block through the sized delete, always passing 128 as the size whatever _Ptr points
  /// to; _Al is not used.
  /// </summary>
  internal static unsafe void FreeBlock128(std.uq* _Al, std.tw* _Ptr)
  {
    void* ptr = (void*) _Ptr;
    Module1.delete((void*) _Ptr, 128UL);
  }

  /// <summary>
  /// This and the other PassThrough methods return their argument as given, with no read and no
  /// null check, so a null input comes back as null.
  /// </summary>
  internal static unsafe std.us* PassThroughUs(std.us* _Arg) => _Arg;

  internal static unsafe RECORDING_OVERLAY*** PassThroughOverlayPtrPtr(RECORDING_OVERLAY*** _Arg) => _Arg;

  /// <summary>
  /// Dereferences once, so _It must point to a readable 8-byte slot; ReadOverlayPtrValue does the
  /// same.
  /// </summary>
  internal static unsafe RECORDING_OVERLAY** ReadOverlayPtrAt(RECORDING_OVERLAY*** _It) => *_It;

  internal static unsafe RECORDING_OVERLAY** ReadOverlayPtrValue(RECORDING_OVERLAY*** _Val) => *_Val;

  internal static unsafe std.uu* PassThroughUu(std.uu* _Arg) => _Arg;

  internal static unsafe RECORDING_SOURCE*** PassThroughSourcePtrPtr(RECORDING_SOURCE*** _Arg) => _Arg;

  internal static unsafe RECORDING_SOURCE** ReadSourcePtrAt(RECORDING_SOURCE*** _It) => *_It;

  internal static unsafe RECORDING_SOURCE** ReadSourcePtrValue(RECORDING_SOURCE*** _Val) => *_Val;

  internal static unsafe void*** PassThroughVoidPtrPtr(void*** _Arg) => _Arg;

  internal static unsafe void** ReadVoidPtrAt(void*** _It) => *_It;

  internal static unsafe std.vg* PassThroughVg(std.vg* _Arg) => _Arg;

  internal static unsafe void*** PassThroughVoidPtrPtrAlt(void*** _Arg) => _Arg;

  internal static unsafe void*** PassThroughVoidPtrPtrSecond(void*** _Arg) => _Arg;

  internal static unsafe void** ReadVoidPtrValue(void*** _Val) => *_Val;

  /// <summary>
  /// Copies the 8-byte value stored at _It into _A and returns _A so that calls can chain.
  /// </summary>
  internal static unsafe std.iu* CopyPointerFromHv(std.iu* _A, std.hv* _It)
  {
    *(long*) _A = *(long*) _It;
    return _A;
  }

  internal static unsafe void FreeBlock72(std.vp* _Al, std.wo* _Ptr)
  {
    void* ptr = (void*) _Ptr;
    Module1.delete((void*) _Ptr, 72UL);
  }

  internal static unsafe std.wh* PassThroughWh2(std.wh* _Arg) => _Arg;

  /// <summary>
  /// Overwrites the slot at _Obj with the raw 8 bytes at _Ptr; nothing the old pointer referred to
  /// is released or touched.
  /// </summary>
  internal static unsafe void CopyCharPointer(char** _Obj, char** _Ptr) => *(long*) _Obj = *(long*) _Ptr;

  internal static unsafe std.tp* PassThroughTp(std.tp* _Arg) => _Arg;

  internal static unsafe void CopySbytePointer(sbyte** _Obj, sbyte** _Ptr) => *(long*) _Obj = *(long*) _Ptr;

  internal static unsafe std.ur* PassThroughUr(std.ur* _Arg) => _Arg;

  internal static unsafe std._Zero_then_variadic_args_t* PassThroughZeroTag(
    std._Zero_then_variadic_args_t* _Arg)
  {
    return _Arg;
  }

  /// <summary>
  /// Returns _A untouched and ignores _Other.
  /// </summary>
  internal static unsafe std.aby* ReturnFirstAby(std.aby* _A, std.xh* _Other) => _A;

  internal static unsafe void NoOpAaoPtrPtr(std.aao** _Obj)
  {
  }

  internal static unsafe char** PassThroughCharPtrPtr(char** _Val) => _Val;

  internal static unsafe char** PassThroughCharPtrPtrAlt(char** _Arg) => _Arg;

  internal static unsafe sbyte** PassThroughSbytePtrPtr(sbyte** _Val) => _Val;

  internal static unsafe sbyte** PassThroughSbytePtrPtrAlt(sbyte** _Arg) => _Arg;

  internal static unsafe void CopyTwPointer(std.tw** _Obj, std.tw** _Ptr) => *(long*) _Obj = *(long*) _Ptr;

  internal static unsafe std._Ref_count_base** PassThroughRefCountBase(std._Ref_count_base** _Arg) => _Arg;

  /// <summary>
  /// 144115188075855871 is 2^57 - 1, which is ulong.MaxValue / 128, so any count up to it
  /// multiplies without wrapping; for example, 3 elements give 384 bytes.
  /// </summary>
  internal static ulong SizeOf128Array(ulong _Count)
  {
    if (_Count > 144115188075855871UL)
      mfg();
    return _Count * 128UL;
  }

  internal static unsafe std.iq* ReadIqPointer(std.iq** _It) => *_It;

  /// <summary>
  /// The limit here is long.MaxValue because each element takes 2 bytes; for example, 10 gives 20.
  /// </summary>
  internal static ulong SizeOf2Array(ulong _Count)
  {
    if (_Count > 9223372036854775807UL /*0x7FFFFFFFFFFFFFFF*/)
      mfg();
    return _Count * 2UL;
  }

  internal static ulong SizeOf8Array(ulong _Count)
  {
    if (_Count > 2305843009213693951UL)
      mfg();
    return _Count * 8UL;
  }

  internal static unsafe void CopyAaoPointer(std.aao** _Obj, std.aao** _Ptr) => *(long*) _Obj = *(long*) _Ptr;

  /// <summary>
  /// The left value is saved in a local before the left slot is overwritten, because without it
  /// both slots would end up holding the right-hand pointer.
  /// </summary>
  internal static unsafe void SwapAudioOptions(AUDIO_OPTIONS** _Left, AUDIO_OPTIONS** _Right)
  {
    AUDIO_OPTIONS* audioOptionsPtr = *_Left;
    *(long*) _Left = *(long*) _Right;
    *(long*) _Right = (long) audioOptionsPtr;
  }

  internal static ulong SizeOf56Array(ulong _Count)
  {
    if (_Count > 329406144173384850UL)
      mfg();
    return _Count * 56UL;
  }

  internal static unsafe void NoOpAct(std.act* _Unused)
  {
  }

  internal static unsafe void NoOpAcw(std.acw* _Unused)
  {
  }

  internal static unsafe void NoOpAcz(std.acz* _Unused)
  {
  }

  internal static unsafe void NoOpAda(std.ada* _Unused)
  {
  }

  /// <summary>
  /// Reads the owned pointer from the first slot of _Left and returns at once if it is null.
  /// Otherwise it runs mky and then frees 120 bytes; the slot itself is left holding the old
  /// address.
  /// </summary>
  internal static unsafe void DestroyAudioOptions(std.adl* _Left)
  {
    AUDIO_OPTIONS* _Ptr = *(AUDIO_OPTIONS**) _Left;
    if (_Ptr == null)
      return;
    Module1.mky(_Ptr);
    Module1.delete((void*) _Ptr, 120UL);
  }

  /// <summary>
  /// Writes _Ptr_ over whatever the slot held; nothing is released here.
  /// </summary>
  internal static unsafe std.adl* AssignAudioOptions(std.adl* _Right, AUDIO_OPTIONS* _Ptr_)
  {
    *(long*) _Right = (long) _Ptr_;
    return _Right;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool NotEqualIr(std.ir* _Left, std.ir* _Right)
  {
    return ((*(long*) _Left == *(long*) _Right ? 1 : 0) == 0 ? 1 : 0) != 0;
  }

  /// <summary>
  /// Reads the pointer stored in _Val's first 8 bytes and adds 16 bytes to it, so a stored 0x1000
  /// yields 0x1010.
  /// </summary>
  internal static unsafe std.ads* OffsetIrBy16(std.ir* _Val) => (std.ads*) ((long) *(long*) _Val + 16L);

  /// <summary>
  /// The argument order is the reverse of CopyPointerFromHv: here the first argument is the source
  /// and the second receives the value.
  /// </summary>
  internal static unsafe std.iu* CopyHvToIu(std.hv* _A, std.iu* _Right)
  {
    *(long*) _Right = *(long*) _A;
    return _Right;
  }

  internal static unsafe std.uq* PassThroughUq(std.uq* _A) => _A;

  internal static unsafe std.wo* AllocateBlock72(std.vp* _Al, ulong _Count)
  {
    if (_Count > 256204778801521550UL)
      mfg();
    ulong byteCount = _Count * 72UL;
    void* voidPtr;
    if (byteCount >= 4096UL)
      voidPtr = Module1.nfs(byteCount);
    else if (byteCount != 0UL)
      voidPtr = (void*) Module1.@new(byteCount);
    else
      voidPtr = (void*) null;
    return (std.wo*) voidPtr;
  }

  /// <summary>
  /// Always runs mky, and only when bit 0 of __flags is set also frees the 120-byte block. Flags 1
  /// or 3 therefore free it, while 0 or 2 do not, and _Ptr is returned in both cases.
  /// </summary>
  internal static unsafe void* DeleteAudioOptions(AUDIO_OPTIONS* _Ptr, uint __flags)
  {
    Module1.mky(_Ptr);
    if (((int) __flags & 1) != 0)
      Module1.delete((void*) _Ptr, 120UL);
    return (void*) _Ptr;
  }

  internal static unsafe void NoOpAdk(std.adk* _Unused)
  {
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool EqualIr(std.ir* _Left, std.ir* _Right)
  {
    return (*(long*) _Left == *(long*) _Right ? 1 : (false ? 1 : 0)) != 0;
  }

  internal static unsafe std.xh* ReturnFirstXh(std.xh* _A, std.aby* _Other) => _A;

  /// <summary>
  /// Installs the value at _Ptr into _Obj and returns what _Obj held before; _Ptr is not changed.
  /// </summary>
  internal static unsafe std.tw* ExchangeTwPointer(std.tw** _Obj, std.tw** _Ptr)
  {
    long oldValue = *(long*) _Obj;
    *(long*) _Obj = *(long*) _Ptr;
    return (std.tw*) oldValue;
  }

  internal static unsafe void NoOpTwPtrPtr(std.tw** _Obj)
  {
  }

  internal static unsafe RECORDING_OVERLAY** PassThroughOverlayPtr(RECORDING_OVERLAY** _Ptr) => _Ptr;

  internal static unsafe RECORDING_OVERLAY*** PassThroughOverlayPtrPtrAlt(RECORDING_OVERLAY*** _Arg) => _Arg;

  internal static unsafe RECORDING_SOURCE** PassThroughSourcePtr(RECORDING_SOURCE** _Ptr) => _Ptr;

  internal static unsafe RECORDING_SOURCE*** PassThroughSourcePtrPtrAlt(RECORDING_SOURCE*** _Arg) => _Arg;

  internal static unsafe void** PassThroughVoidPtr(void** _Ptr) => _Ptr;

  internal static unsafe void NoOpHvRange(std.hv* _First, std.hv* _Last)
  {
  }

  internal static unsafe std.wo* ExchangeWoPointer(std.wo** _Obj, std.wo** _Ptr)
  {
    long oldValue = *(long*) _Obj;
    *(long*) _Obj = *(long*) _Ptr;
    return (std.wo*) oldValue;
  }

  internal static unsafe void NoOpWoPtrPtr(std.wo** _Obj)
  {
  }

  internal static unsafe char** PassThroughCharPtrPtrThird(char** _Arg) => _Arg;

  internal static unsafe sbyte** PassThroughSbytePtrPtrThird(sbyte** _Arg) => _Arg;

  internal static unsafe std.xh* PassThroughXh(std.xh* _Arg) => _Arg;

  internal static unsafe std.ads* PassThroughAds(std.ads* _Val) => _Val;

  internal static unsafe std.tw** PassThroughTwPtrPtr(std.tw** _Val) => _Val;

  internal static unsafe std.tw** PassThroughTwPtrPtrAlt(std.tw** _Arg) => _Arg;

  internal static unsafe void NoOpIqRange(std.iq** _First, std.iq** _Last)
  {
  }

  internal static unsafe std.aby* PassThroughAby(std.aby* _Arg) => _Arg;

  internal static unsafe nlohmann.vn* PassThroughJsonValue(nlohmann.vn* _Arg) => _Arg;

  internal static unsafe std.aao** PassThroughAaoPtrPtr(std.aao** _Val) => _Val;

  internal static unsafe std.aao** PassThroughAaoPtrPtrAlt(std.aao** _Arg) => _Arg;

  internal static unsafe void CopyWoPointer(std.wo** _Obj, std.wo** _Ptr) => *(long*) _Obj = *(long*) _Ptr;

  internal static unsafe AUDIO_OPTIONS** PassThroughAudioOptionsPtrPtr(AUDIO_OPTIONS** _Arg) => _Arg;

  /// <summary>
  /// Mirrors the size check in AllocateBlock72, so 10 elements give 720 bytes.
  /// </summary>
  internal static ulong SizeOf72Array(ulong _Count)
  {
    if (_Count > 256204778801521550UL)
      mfg();
    return _Count * 72UL;
  }

  /// <summary>
  /// Copies the 8-byte value from _Right into _A and returns _A; AssignMt does the same for its
  /// type.
  /// </summary>
  [SpecialName]
  internal static unsafe Concurrency.details.ap.__l34.oi* AssignOi(
    Concurrency.details.ap.__l34.oi* _A,
    Concurrency.details.ap.__l34.oi* _Right)
  {
    *(long*) _A = *(long*) _Right;
    return _A;
  }

  [SpecialName]
  internal static unsafe Concurrency.details.ay.__l5.mt* AssignMt(
    Concurrency.details.ay.__l5.mt* _A,
    Concurrency.details.ay.__l5.mt* _Right)
  {
    *(long*) _A = *(long*) _Right;
    return _A;
  }

  internal static unsafe std.ht* CastAdsToHt(std.ads* _Val) => (std.ht*) _Val;

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool NotEqualIu(std.iu* _Left, std.iu* _Right)
  {
    return ((*(long*) _Left == *(long*) _Right ? 1 : 0) == 0 ? 1 : 0) != 0;
  }

  internal static unsafe std.nm* OffsetIuBy32(std.iu* _Val) => (std.nm*) ((long) *(long*) _Val + 32L);

  /// <summary>
  /// Stores _Where as the slot value; _Al is not read.
  /// </summary>
  internal static unsafe std.aee* StoreWhereInAee(std.pb* _Al, std.aee* _A, std.aao* _Where)
  {
    *(long*) _A = (long) _Where;
    return _A;
  }

  internal static unsafe std.vp* PassThroughVp(std.vp* _Arg) => _Arg;

  /// <summary>
  /// Stores _Right in the first slot; _Alloc is ignored, as it is in AssignAegFromAao.
  /// </summary>
  internal static unsafe std.aee* AssignAeeFromAao(std.aee* _A, std.aao* _Right, std.acb* _Alloc)
  {
    *(long*) _A = (long) _Right;
    return _A;
  }

  internal static unsafe std.aeg* AssignAegFromAao(std.aeg* _A, std.aao* _Right, std.acb* _Alloc)
  {
    *(long*) _A = (long) _Right;
    return _A;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool EqualIu(std.iu* _Left, std.iu* _Right)
  {
    return (*(long*) _Left == *(long*) _Right ? 1 : (false ? 1 : 0)) != 0;
  }

  /// <summary>
  /// Reinterprets the first 4 bytes at _A as a float.
  /// </summary>
  internal static unsafe float ReadFloat(std.mg* _A) => *(float*) _A;

  /// <summary>
  /// This and the other MaxSize methods return the same per-element limits used by the allocators:
  /// 329406144173384850 for 56 bytes, 2305843009213693951 for 8 bytes and 256204778801521550 for 72
  /// bytes.
  /// </summary>
  internal static unsafe ulong MaxSize329(std.pb* _Unused) => 329406144173384850;

  /// <summary>
  /// The stored value is whatever InitClearGuard placed there, passed to nkq as _Count. A guard
  /// whose slot was zeroed beforehand skips nkq entirely.
  /// </summary>
  internal static unsafe void ReleaseClearGuard(std.mg._Clear_guard* _A)
  {
    ulong _Count = (ulong) *(long*) _A;
    if (_Count == 0UL)
      return;
    Module1.nkq(_Count);
  }

  /// <summary>
  /// Records _Target_ in the guard's first slot, which arms ReleaseClearGuard.
  /// </summary>
  internal static unsafe std.mg._Clear_guard* InitClearGuard(std.mg._Clear_guard* _A, std.mg* _Target_)
  {
    *(long*) _A = (long) _Target_;
    return _A;
  }

  internal static unsafe std.ads* OffsetIqBy16(std.iq* _Val) => (std.ads*) ((long) *(long*) _Val + 16L);

  internal static unsafe ulong MaxSize2305(std.pa* _Unused) => 2305843009213693951;

  internal static unsafe float* CastMgToFloatPtr(std.mg* _Mystr) => (float*) _Mystr;

  internal static unsafe ulong MaxSize329Xh(std.xh* _A) => 329406144173384850;

  internal static unsafe std.xg* CastXfToXg(
    std.xf* _A)
  {
    return (std.xg*) _A;
  }

  internal static unsafe ulong MaxSize2305Xg(std.xg* _A) => 2305843009213693951;

  internal static unsafe float* CastAeiToFloatPtr(std.aei* _A) => (float*) _A;

  internal static unsafe void NoOpAcb(std.acb* _Unused)
  {
  }

  internal static unsafe std.xg* ReturnFirstXg(std.xg* _A, std.xh* _Other) => _A;

  internal static unsafe std.np* PassThroughNp(std.np* _Val) => _Val;

  /// <summary>
  /// Runs only the nmc cleanup and frees nothing; DeleteNp adds the optional 96-byte free.
  /// </summary>
  internal static unsafe void FreeNpBlock(std.uq* _Al, std.np* _Ptr) => Module1.nmc(_Ptr);

  internal static unsafe RECORDING_OVERLAY** PassThroughOverlayPtrAlt(RECORDING_OVERLAY** _Arg) => _Arg;

  /// <summary>
  /// Copies the pointer found at _Off into the slot at _Ptr and ignores the first argument;
  /// CopySourcePointer and CopyVoidPointer follow the same pattern.
  /// </summary>
  internal static unsafe void CopyOverlayPointer(
    std.us* _Unused,
    RECORDING_OVERLAY** _Ptr,
    RECORDING_OVERLAY** _Off)
  {
    *(long*) _Ptr = (long) *_Off;
  }

  internal static unsafe RECORDING_SOURCE** PassThroughSourcePtrAlt(RECORDING_SOURCE** _Arg) => _Arg;

  internal static unsafe void CopySourcePointer(
    std.uu* _Unused,
    RECORDING_SOURCE** _Ptr,
    RECORDING_SOURCE** _Off)
  {
    *(long*) _Ptr = (long) *_Off;
  }

  internal static unsafe void** PassThroughVoidPtrAlt(void** _Arg) => _Arg;

  internal static unsafe void CopyVoidPointer(std.vg* _Unused, void** _Ptr, void** _Off)
  {
    *(long*) _Ptr = (long) *_Off;
  }

  internal static unsafe std.nm* PassThroughNm(std.nm* _Val) => _Val;

  /// <summary>
  /// Hashing is left entirely to nmr, and _A is not used; HashKeyvalAlt behaves the same way.
  /// </summary>
  internal static unsafe ulong HashKeyval(std.aei* _A, std.ht* _Keyval) => Module1.nmr(_Keyval);

  internal static unsafe std.ads* PassThroughAdsAlt(std.ads* _Arg) => _Arg;

  internal static unsafe std.ht* CastAdsToHtAlt(std.ads* _Val) => (std.ht*) _Val;

  internal static unsafe std.iq* PassThroughIq(std.iq* _Arg) => _Arg;

  internal static unsafe std.wo** PassThroughWoPtrPtr(std.wo** _Val) => _Val;

  internal static unsafe std.wo** PassThroughWoPtrPtrAlt(std.wo** _Arg) => _Arg;

  /// <summary>
  /// Reads the new value through a void** and returns the previous aao pointer;
  /// ExchangeWoPointerAlt is the same for wo.
  /// </summary>
  internal static unsafe std.aao* ExchangeAaoPointer(std.aao** _Obj, void** _Ptr)
  {
    long oldValue = *(long*) _Obj;
    *(long*) _Obj = *(long*) _Ptr;
    return (std.aao*) oldValue;
  }

  internal static unsafe void CopyAaoPtrPtr(std.aao** _Obj, std.aao** _Ptr) => *(long*) _Obj = *(long*) _Ptr;

  internal static unsafe std.acb* PassThroughAcb(std.acb* _Val) => _Val;

  /// <summary>
  /// Returns the negation of ncp's result, so it is the complement of EqualKeyval.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool NotEqualKeyval(std.aei* _A, std.ht* _Keyval1, std.ht* _Keyval2)
  {
    return (!Module1.ncp(_Keyval1, _Keyval2) ? 1 : (false ? 1 : 0)) != 0;
  }

  /// <summary>
  /// Runs nmc, then frees 96 bytes only when bit 0 of __flags is set, and returns _Ptr either way.
  /// </summary>
  internal static unsafe void* DeleteNp(std.np* _Ptr, uint __flags)
  {
    Module1.nmc(_Ptr);
    if (((int) __flags & 1) != 0)
      Module1.delete((void*) _Ptr, 96UL);
    return (void*) _Ptr;
  }

  internal static unsafe std.ht* CastNmToHt(std.nm* _Val) => (std.ht*) _Val;

  internal static unsafe std.aeq* CastAepToAeq(std.aep* _A) => (std.aeq*) _A;

  internal static unsafe std.aes* CastAerToAes(std.aer* _A) => (std.aes*) _A;

  internal static unsafe ulong HashKeyvalAlt(std.aet* _A, std.ht* _Keyval) => Module1.nmr(_Keyval);

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool EqualKeyval(std.aes* _Unused, std.ht* _Left, std.ht* _Right)
  {
    return Module1.ncp(_Left, _Right);
  }

  /// <summary>
  /// Reinterprets _A as an aen pointer and hands it to nmq.
  /// </summary>
  internal static unsafe void ForwardAeuToAen(std.aeu* _A) => Module1.nmq((std.aen*) _A);

  internal static unsafe ulong MaxSize256(std.pc* _Unused) => 256204778801521550;

  internal static unsafe ulong MaxSize256Vp(std.vp* _Unused) => 256204778801521550;

  internal static unsafe std.vp* CastXjToVp(std.xj* _A) => (std.vp*) _A;

  internal static unsafe std.nm* PassThroughNmAlt(std.nm* _Arg) => _Arg;

  internal static unsafe std.aee* PassThroughAee(std.aee* _Arg) => _Arg;

  internal static unsafe bool* PassThroughBoolPtr(bool* _Arg) => _Arg;

  internal static unsafe std.iq* PassThroughIqAlt(std.iq* _Val) => _Val;

  internal static unsafe std.aao** PassThroughAaoPtrPtrThird(std.aao** _Arg) => _Arg;

  internal static unsafe std.wo* ExchangeWoPointerAlt(std.wo** _Obj, void** _Ptr)
  {
    long oldValue = *(long*) _Obj;
    *(long*) _Obj = *(long*) _Ptr;
    return (std.wo*) oldValue;
  }

  internal static unsafe nlohmann.vn* CastPcToVn(std.pc* _Unused) => (nlohmann.vn*) _Unused;

  internal static unsafe std.ads* OffsetAeeBy16(std.aee* _Val) => (std.ads*) ((long) *(long*) _Val + 16L);

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool EqualAeg(std.aeg* _Left, std.aeg* _Right)
  {
    return (*(long*) _Left == *(long*) _Right ? 1 : (false ? 1 : 0)) != 0;
  }

  internal static unsafe nlohmann.vn* CastAcsToVn(std.acs* _Unused) => (nlohmann.vn*) _Unused;

  internal static unsafe std.ads* PassThroughAdsSecond(std.ads* _Val) => _Val;

  internal static unsafe std.ads* OffsetAeeBy16Alt(std.aee* _Val) => (std.ads*) ((long) *(long*) _Val + 16L);

  internal static unsafe std.aee* CopyAeeFromPb(std.pb* _A, std.aee* _Obj)
  {
    *(long*) _Obj = *(long*) _A;
    return _Obj;
  }

  internal static unsafe std.ads* OffsetAegBy16(std.aeg* _Val) => (std.ads*) ((long) *(long*) _Val + 16L);

  internal static unsafe std.ht* CastNmToHtAlt(std.nm* _Val) => (std.ht*) _Val;

  internal static unsafe void CopyWoPointerAlt(std.wo** _Obj, std.wo** _Ptr) => *(long*) _Obj = *(long*) _Ptr;

  internal static unsafe std.acb* PassThroughAcbAlt(std.acb* _Val) => _Val;

  internal static unsafe std.wo** PassThroughWoPtrPtrFourth(std.wo** _Arg) => _Arg;

  /// <summary>
  /// No memory is allocated: _Where is returned as it is, and _Size and _Tag serve only to pick
  /// this overload.
  /// </summary>
  internal static unsafe void* PlacementNew(
    ulong _Size,
    void* _Where,
    af.__clr_placement_new_t _Tag)
  {
    return _Where;
  }

  /// <summary>
  /// The string constructor takes an int length, so a count above int.MaxValue is rejected with an
  /// exception. Otherwise exactly _count chars are copied from _src, embedded nulls included; for
  /// example, 5 copies five chars.
  /// </summary>
  internal static unsafe string CreateStringFromChars(char* _src, ulong _count)
  {
    return _count <= (ulong) int.MaxValue ? new string(_src, 0, (int) _count) : throw new ArgumentOutOfRangeException("Size of string exceeds INT_MAX.");
  }

  /// <summary>
  /// Runs pth, then frees a 32-byte block if bit 0 of __flags is set, and returns _Ptr.
  /// </summary>
  internal static unsafe void* DeleteEncoderCaps(CEncoderCapsCheckNative* _Ptr, uint __flags)
  {
    Module1.pth(_Ptr);
    if (((int) __flags & 1) != 0)
      Module1.delete((void*) _Ptr, 32UL);
    return (void*) _Ptr;
  }

  /// <summary>
  /// Passes the descriptor to mrm, viewed as an ht, and returns the same pointer.
  /// </summary>
  internal static unsafe SC_DXGI_ADAPTER_DESC1* DestroyAdapterDesc(SC_DXGI_ADAPTER_DESC1* _Left)
  {
    Module1.mrm((std.ht*) _Left);
    return _Left;
  }

  internal static unsafe void* PlacementNew(
    ulong _Size,
    void* _Where,
    aa.__clr_placement_new_t _Tag)
  {
    return _Where;
  }

  /// <summary>
  /// This is the matching no-op release for the placement form, since PlacementNew allocated
  /// nothing.
  /// </summary>
  internal static unsafe void delete(void* _Unused, void* _Ptr, aa.__clr_placement_new_t _Tag)
  {
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool GuidEquals(_GUID* guidOne, _GUID* guidOther)
  {
    return (Module1.IsEqualGUID(guidOne, guidOther) != 0 ? 1 : 0) != 0;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool GuidNotEquals(_GUID* guidOne, _GUID* guidOther)
  {
    return (Module1.IsEqualGUID(guidOne, guidOther) != 0 ? 1 : (false ? 1 : 0)) == 0;
  }

  /// <summary>
  /// Passes every argument through to FormatMessageW as it is and returns its result.
  /// </summary>
  internal static unsafe uint FormatMessage(
    uint dwFlags,
    void* lpSource,
    uint dwMessageId,
    uint dwLanguageId,
    char* lpBuffer,
    uint nSize,
    sbyte** Arguments)
  {
    return Module1.FormatMessageW(dwFlags, lpSource, dwMessageId, dwLanguageId, lpBuffer, nSize, Arguments);
  }

  /// <summary>
  /// Widens both factors to 64 bits so the product cannot wrap before it is checked. For example, 3
  /// * 4 stores 12 and returns 0, while 65536 * 65536 = 4294967296 exceeds uint.MaxValue, so a
  /// fixed negative code is returned and *piResult is left untouched.
  /// </summary>
  internal static unsafe int MultiplyUintChecked(uint* piResult, uint iLeft, uint iRight)
  {
    ulong product = (ulong) iLeft * (ulong) iRight;
    int result;
    if (product > (ulong) uint.MaxValue)
    {
      result = -2147024362;
    }
    else
    {
      *piResult = (uint) product;
      result = 0;
    }
    return result;
  }

  /// <summary>
  /// Hands the address of nqd to _atexit_m.
  /// </summary>
  internal static unsafe void RegisterExitHandler() => Module1.@_atexit_m((delegate*<void>) &Module1.nqd);

  internal static unsafe IUnknown* PassThroughUnknown(IUnknown* _Arg) => _Arg;

  internal static unsafe std._Nontrivial_dummy_type* PassThroughDummyType(std._Nontrivial_dummy_type* _Arg) => _Arg;

  /// <summary>
  /// Only an order value of 5 reaches Interlocked.Increment, whose interlocked operation acts as a
  /// full memory barrier; the counter is a throwaway local. Every other value, including 0, returns
  /// with no barrier.
  /// </summary>
  internal static void _Atomic_thread_fence(uint _Order)
  {
    int local = 0;
    if (_Order == 0U || (int) _Order != 5)
      return;
    Interlocked.Increment(ref local);
  }

  /// <summary>
  /// Only memory_order_seq_cst issues the barrier; relaxed, acquire, release and the others return
  /// at once.
  /// </summary>
  internal static void atomic_thread_fence(std.memory_order _Order)
  {
    int local = 0;
    if (_Order == std.memory_order.memory_order_relaxed || _Order != std.memory_order.memory_order_seq_cst)
      return;
    Interlocked.Increment(ref local);
  }

  /// <summary>
  /// Shifts hr by a fixed offset and keeps the result only if it lands in 0..65023; otherwise it
  /// returns 0. For example, hr = -2147220992 + 300 gives 300, while hr = 0 gives 2147220992, which
  /// is out of range, so 0.
  /// </summary>
  internal static ushort HresultToUshort(int hr)
  {
    int offset = hr + 2147220992;
    int code;
    // The unsigned cast folds both bounds into one test, because a negative offset becomes a huge
    // uint and fails the comparison.
    if ((uint) offset <= 65023U)
    {
      code = (int) (ushort) offset;
    }
    else
    {
      code = 0;
    }
    return (ushort) code;
  }

  internal static unsafe void NoOpMeasureExecutionTime(MeasureExecutionTime* _Left)
  {
  }

  /// <summary>
  /// Treats the start of the lock object as the critical section it passes to
  /// DeleteCriticalSection.
  /// </summary>
  internal static unsafe void DeleteCriticalSectionLock(DX11VideoRenderer.CCritSec* _Left) => Module1.DeleteCriticalSection((_RTL_CRITICAL_SECTION*) _Left);

  /// <summary>
  /// Stores p in the first slot so that ReleaseCoTaskMemFreeOnExit can later hand the same value to
  /// CoTaskMemFree.
  /// </summary>
  internal static unsafe CoTaskMemFreeOnExit* InitCoTaskMemFreeOnExit(CoTaskMemFreeOnExit* _Left, void* p)
  {
    *(long*) _Left = (long) p;
    return _Left;
  }

  internal static unsafe void ReleaseCoTaskMemFreeOnExit(CoTaskMemFreeOnExit* _Right)
  {
    Module1.CoTaskMemFree((void*) *(long*) _Right);
  }

  /// <summary>
  /// Only records p, and no reference count is changed here.
  /// </summary>
  internal static unsafe ReleaseOnExit* InitReleaseOnExit(ReleaseOnExit* _Left, IUnknown* p)
  {
    *(long*) _Left = (long) p;
    return _Left;
  }

  /// <summary>
  /// Returns the same fixed negative code without reading any argument; pcbRead and pcbWritten are
  /// not written. The Commit, Revert, Lock, Unlock and Clone stubs below do likewise.
  /// </summary>
  internal static unsafe int StreamCopyNotImplemented(
    CaptureScreenLib.ManagedIStream* _This,
    IStream* pstm,
    _ULARGE_INTEGER cb,
    _ULARGE_INTEGER* pcbRead,
    _ULARGE_INTEGER* pcbWritten)
  {
    return -2147467263;
  }

  internal static unsafe int StreamCommitNotImplemented(CaptureScreenLib.ManagedIStream* _This, uint grfCommitFlags) => -2147467263;

  internal static unsafe int StreamRevertNotImplemented(CaptureScreenLib.ManagedIStream* _This) => -2147467263;

  internal static unsafe int StreamLockNotImplemented(
    CaptureScreenLib.ManagedIStream* _This,
    _ULARGE_INTEGER libOffset,
    _ULARGE_INTEGER cb,
    uint dwLockType)
  {
    return -2147467263;
  }

  internal static unsafe int StreamUnlockNotImplemented(
    CaptureScreenLib.ManagedIStream* _This,
    _ULARGE_INTEGER libOffset,
    _ULARGE_INTEGER cb,
    uint dwLockType)
  {
    return -2147467263;
  }

  internal static unsafe int StreamCloneNotImplemented(CaptureScreenLib.ManagedIStream* _This, IStream** ppstm) => -2147467263;

  internal static unsafe IStream* PassThroughIStream(IStream* _Us) => _Us;

  internal static unsafe ISequentialStream* PassThroughSequentialStream(ISequentialStream* _Us) => _Us;

  /// <summary>
  /// Stores pMgr in the first 8 bytes of the object.
  /// </summary>
  internal static unsafe void InitNilStringData(ATL.CNilStringData* __this, ATL.IAtlStringMgr* pMgr) => *(long*) __this = (long) pMgr;

  internal static unsafe ATL.IAtlStringMgr* CastToAtlStringMgr(ATL.CAtlStringMgr* _This) => (ATL.IAtlStringMgr*) _This;

  internal static unsafe ATL.ATLImplementationDetails.CAtlStringMgrStaticInitializer* InitAtlStringMgrStatics(
    ATL.ATLImplementationDetails.CAtlStringMgrStaticInitializer* _This)
  {
    // Runs nuz and returns _This unchanged; InitAtlStringMgrStaticsDefault makes the same call
    // without an object.
    Module1.nuz();
    return _This;
  }

  internal static unsafe void* CastAtlStaticsToVoidPtr(ATL.ATLImplementationDetails.CAtlStringMgrStaticInitializer* _This)
  {
    return (void*) _This;
  }

  internal static unsafe void InitAtlStringMgrStaticsDefault()
  {
    Module1.nuz();
  }

  internal static unsafe void CloseWinrtHandle(void* value) => Module1.WINRT_IMPL_CloseHandle(value);

  internal static unsafe void* NullVoidPointer() => (void*) null;

  /// <summary>
  /// Increments with relaxed ordering and returns the value from AtomicFetchAdd plus one.
  /// </summary>
  internal static unsafe uint IncrementRefCount(winrt.impl.atomic_ref_count* _Ref_count)
  {
    return (uint) (Module1.AtomicFetchAdd((std.ls*) _Ref_count, 1, std.memory_order.memory_order_relaxed) + 1);
  }

  /// <summary>
  /// Decrements with release ordering and returns the value from AtomicFetchAdd minus one. A
  /// starting count of 1 returns 0, while a starting count of 0 yields -1 and calls abort.
  /// </summary>
  internal static unsafe uint DecrementRefCount(winrt.impl.atomic_ref_count* _Ref_count)
  {
    int count = Module1.AtomicFetchAdd((std.ls*) _Ref_count, -1, std.memory_order.memory_order_release) - 1;
    if (count != 0 && count < 0)
      Module1.abort();
    return (uint) count;
  }

  internal static unsafe winrt.impl.hstring_header* NullHstringHeader() => (winrt.impl.hstring_header*) null;

  /// <summary>
  /// Stores in _A the result of nvz applied to the header pointer held in _Value.
  /// </summary>
  [SpecialName]
  internal static unsafe winrt.hstring* AssignHstring(winrt.hstring* _A, winrt.hstring* _Value)
  {
    *(long*) _A = (long) Module1.nvz((winrt.impl.hstring_header*) *(long*) _Value);
    return _A;
  }

  internal static unsafe void FreeHstring(char* value) => Module1.WINRT_IMPL_SysFreeString(value);

  internal static unsafe char* NullCharPointer() => (char*) null;

  /// <summary>
  /// Zeroes the slot without releasing what it held; ClearAccessToken and ClearAyl do the same.
  /// </summary>
  internal static unsafe winrt.aye* ClearAye(winrt.aye* _A)
  {
    *(long*) _A = 0L;
    return _A;
  }

  [SpecialName]
  internal static unsafe winrt.hresult_access_denied* CopyAccessDeniedError(
    winrt.hresult_access_denied* _A,
    winrt.hresult_access_denied* _Right)
  {
    // Views both objects as hresult_error and leaves the whole copy to nwf; each of the twelve
    // copy methods after this one works the same way.
    Module1.nwf((winrt.hresult_error*) _A, (winrt.hresult_error*) _Right);
    return _A;
  }

  [SpecialName]
  internal static unsafe winrt.hresult_wrong_thread* CopyWrongThreadError(
    winrt.hresult_wrong_thread* _A,
    winrt.hresult_wrong_thread* _Right)
  {
    Module1.nwf((winrt.hresult_error*) _A, (winrt.hresult_error*) _Right);
    return _A;
  }

  [SpecialName]
  internal static unsafe winrt.hresult_not_implemented* CopyNotImplementedError(
    winrt.hresult_not_implemented* _A,
    winrt.hresult_not_implemented* _Right)
  {
    Module1.nwf((winrt.hresult_error*) _A, (winrt.hresult_error*) _Right);
    return _A;
  }

  [SpecialName]
  internal static unsafe winrt.hresult_invalid_argument* CopyInvalidArgumentError(
    winrt.hresult_invalid_argument* _A,
    winrt.hresult_invalid_argument* _Right)
  {
    Module1.nwf((winrt.hresult_error*) _A, (winrt.hresult_error*) _Right);
    return _A;
  }

  [SpecialName]
  internal static unsafe winrt.hresult_out_of_bounds* CopyOutOfBoundsError(
    winrt.hresult_out_of_bounds* _A,
    winrt.hresult_out_of_bounds* _Right)
  {
    Module1.nwf((winrt.hresult_error*) _A, (winrt.hresult_error*) _Right);
    return _A;
  }

  [SpecialName]
  internal static unsafe winrt.hresult_no_interface* CopyNoInterfaceError(
    winrt.hresult_no_interface* _A,
    winrt.hresult_no_interface* _Right)
  {
    Module1.nwf((winrt.hresult_error*) _A, (winrt.hresult_error*) _Right);
    return _A;
  }

  [SpecialName]
  internal static unsafe winrt.hresult_class_not_available* CopyClassNotAvailableError(
    winrt.hresult_class_not_available* _A,
    winrt.hresult_class_not_available* _Right)
  {
    Module1.nwf((winrt.hresult_error*) _A, (winrt.hresult_error*) _Right);
    return _A;
  }

  [SpecialName]
  internal static unsafe winrt.hresult_class_not_registered* CopyClassNotRegisteredError(
    winrt.hresult_class_not_registered* _A,
    winrt.hresult_class_not_registered* _Right)
  {
    Module1.nwf((winrt.hresult_error*) _A, (winrt.hresult_error*) _Right);
    return _A;
  }

  [SpecialName]
  internal static unsafe winrt.hresult_changed_state* CopyChangedStateError(
    winrt.hresult_changed_state* _A,
    winrt.hresult_changed_state* _Right)
  {
    Module1.nwf((winrt.hresult_error*) _A, (winrt.hresult_error*) _Right);
    return _A;
  }

  [SpecialName]
  internal static unsafe winrt.hresult_illegal_method_call* CopyIllegalMethodCallError(
    winrt.hresult_illegal_method_call* _A,
    winrt.hresult_illegal_method_call* _Right)
  {
    Module1.nwf((winrt.hresult_error*) _A, (winrt.hresult_error*) _Right);
    return _A;
  }

  [SpecialName]
  internal static unsafe winrt.hresult_illegal_state_change* CopyIllegalStateChangeError(
    winrt.hresult_illegal_state_change* _A,
    winrt.hresult_illegal_state_change* _Right)
  {
    Module1.nwf((winrt.hresult_error*) _A, (winrt.hresult_error*) _Right);
    return _A;
  }

  [SpecialName]
  internal static unsafe winrt.hresult_illegal_delegate_assignment* CopyIllegalDelegateAssignmentError(
    winrt.hresult_illegal_delegate_assignment* _A,
    winrt.hresult_illegal_delegate_assignment* _Right)
  {
    Module1.nwf((winrt.hresult_error*) _A, (winrt.hresult_error*) _Right);
    return _A;
  }

  [SpecialName]
  internal static unsafe winrt.hresult_canceled* CopyCanceledError(
    winrt.hresult_canceled* _A,
    winrt.hresult_canceled* _Right)
  {
    Module1.nwf((winrt.hresult_error*) _A, (winrt.hresult_error*) _Right);
    return _A;
  }

  /// <summary>
  /// Zeroes _A and ignores _Right.
  /// </summary>
  [SpecialName]
  internal static unsafe winrt.bt.__l2.guard* ClearGuard(winrt.bt.__l2.guard* _A, winrt.bt.__l2.guard* _Right)
  {
    *(long*) _A = 0L;
    return _A;
  }

  internal static unsafe winrt.access_token* ClearAccessToken(winrt.access_token* _A)
  {
    *(long*) _A = 0L;
    return _A;
  }

  internal static unsafe winrt.ayl* ClearAyl(winrt.ayl* _A)
  {
    *(long*) _A = 0L;
    return _A;
  }

  /// <summary>
  /// Closes the stored handle only when it is nonzero, then zeroes the slot, so a second call finds
  /// 0 and closes nothing.
  /// </summary>
  internal static unsafe void ReleaseAccessToken(winrt.access_token* _A)
  {
    ulong handle = (ulong) *(long*) _A;
    if (0UL != handle)
      Module1.WINRT_IMPL_CloseHandle((void*) handle);
    *(long*) _A = 0L;
  }

  /// <summary>
  /// Reads the first 8 bytes of the window object as its HWND.
  /// </summary>
  internal static unsafe HWND__* ReadWindowHandle(CaptureScreenLib.Window* _Next) => *(HWND__**) _Next;
}
