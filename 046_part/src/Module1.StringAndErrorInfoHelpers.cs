internal partial class Module1
{
    /// <summary>
    /// Compares the two ints the pointers address, not the pointer values themselves. The
    /// byte-then-compare step only turns the result into a bool that is marshalled as one unsigned
    /// byte.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool AreIntPointersEqual(int* _Left, int* _Right) {
        return ((byte)((*(_Left) == *(_Right)) ? 1 : 0)) != 0;
    }

    /// <summary>
    /// Reads one signed byte and widens it through byte, so the result is always 0 to 255. A stored
    /// -1 comes back as 255, not -1.
    /// </summary>
    internal static unsafe int ReadByteValue(sbyte* _Ch) {
        return (byte)(*(_Ch));
    }

    /// <summary>
    /// Reads a full int but keeps only its low 8 bits as a signed byte, so 200 becomes -56 and 256
    /// becomes 0.
    /// </summary>
    internal static unsafe sbyte ReadSByteValue(int* _Meta) {
        return (sbyte)(*(_Meta));
    }

    /// <summary>
    /// Does the same value comparison as AreIntPointersEqual, but on one signed byte at each
    /// address.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool AreSBytePointersEqual(sbyte* _Left, sbyte* _Right) {
        return ((byte)((*(_Left) == *(_Right)) ? 1 : 0)) != 0;
    }

    /// <summary>
    /// Ignores the second argument and returns the first pointer unchanged.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.cni* ReturnFirstIterator(std.cni* _Arg1, std.cni* _Arg2) {
        return _Arg1;
    }

    /// <summary>
    /// Treats the first 8 bytes at _OldFoo as an address and returns that address plus 16 bytes, so
    /// a stored 0x1000 yields 0x1010. GetCmcRecordAddress does the same arithmetic on a different
    /// type.
    /// </summary>
    internal static unsafe CaptureScreenLibNative.MouseClickRecordInfo* GetRecordInfoAddress(std.MouseClickCursor* _OldFoo) {
        return (CaptureScreenLibNative.MouseClickRecordInfo*)(*(((long*)_OldFoo)) + 16L);
    }

    /// <summary>
    /// The body is empty, so neither argument is read or changed.
    /// </summary>
    internal static unsafe void NoOpCopyAssign(std.MouseRecordIterator* _Val1, std.MouseRecordIterator* _Val2) {
    }

    /// <summary>
    /// Reinterprets the pointer as another type. The address itself is unchanged.
    /// </summary>
    internal static unsafe std.cni* CastToIterator(std.cnq* _Arg1) {
        return (std.cni*)_Arg1;
    }

    internal static unsafe std.cni* CastDataToIterator(std.cnd* _Arg1) {
        return (std.cni*)_Arg1;
    }

    /// <summary>
    /// Maps flag bits in _Mode to a different set of bits. Bit 1 picks the base (0 when set, 4 when
    /// clear), a clear bit 2 adds 2, bit 8 adds 8 and bit 4 adds 16. Traced: mode 0 gives 4|2 = 6,
    /// mode 1 gives 0|2 = 2, mode 3 gives 0, and mode 12 gives 4|2|8|16 = 30. Bits above 8 are
    /// ignored.
    /// </summary>
    internal static int ComputeOpenMode(int _Mode) {
        int _Result = 0;

        if ((_Mode & 1) != 0)
        {
            _Result = 0;
        }
        else
        {
            _Result = 4;
        }

        // This test is inverted compared with the others: the 2 is added when bit 2 is absent.
        if ((_Mode & 2) == 0)
        {
            _Result = _Result | 2;
        }

        if ((_Mode & 8) != 0)
        {
            _Result = _Result | 8;
        }

        if ((_Mode & 4) != 0)
        {
            _Result = _Result | 16;
        }

        return _Result;
    }

    internal static unsafe std.cni* CastQueueToIterator(std.cnq* _Arg1) {
        return (std.cni*)_Arg1;
    }

    internal static unsafe std.cng* PassThroughCng(std.cng* _Val1) {
        return _Val1;
    }

    internal static unsafe std.cnr* PassThroughCnr(std.cnr* _Val1) {
        return _Val1;
    }

    /// <summary>
    /// Compares the addresses stored in the two slots as unsigned values and returns the slot
    /// holding the larger one, not the stored address. On a tie the left slot wins, because the
    /// test is greater-or-equal.
    /// </summary>
    internal static unsafe sbyte** GetHigherPointerRef(sbyte** _Left, sbyte** _Right) {
        sbyte** _Result = null;

        if ((nuint)(*(((long*)_Left))) >= (nuint)(*(((long*)_Right))))
        {
            _Result = _Left;
        }
        else
        {
            _Result = _Right;
        }

        return _Result;
    }

    internal static unsafe std.qs* PassThroughQs(std.qs* _Val1) {
        return _Val1;
    }

    internal static unsafe sbyte* PassThroughSBytePointer(sbyte* _Val1) {
        return _Val1;
    }

    internal static unsafe CaptureScreenLibNative.MouseClickRecordInfo* PassThroughRecordInfo(CaptureScreenLibNative.MouseClickRecordInfo* _Val1) {
        return _Val1;
    }

    /// <summary>
    /// Frees a fixed 40 bytes, which matches only a block from AllocateBlocks40 made with a count
    /// of 1. The allocator argument is not used.
    /// </summary>
    internal static unsafe void DeallocateBlock40(std.cni* _Al, std.cnf* _Ptr) {
        void* _Arg3 = _Ptr;
        delete(_Arg3, 40ul);
    }

    /// <summary>
    /// Returns the old 8-byte value and stores the new one in its place. The old value is read
    /// before the write, so passing the same pointer twice leaves the value as it was and returns
    /// it.
    /// </summary>
    internal static unsafe ulong ExchangeUlong(ulong* _Val1, ulong* _New_val) {
        long _Result = *(((long*)_Val1));
        *(((long*)_Val1)) = *(((long*)_New_val));
        return (ulong)_Result;
    }

    internal static unsafe std.cni* PassThroughIterator(std.cni* _Arg) {
        return _Arg;
    }

    internal static unsafe std.cmc* PassThroughCmc(std.cmc* _Arg) {
        return _Arg;
    }

    internal static unsafe void NoOpReleasePointer(std.cnf** _Obj) {
    }

    /// <summary>
    /// Copies the 8-byte pointer value from _Val into _Obj. _Val keeps its value, so both slots
    /// hold the same address afterwards.
    /// </summary>
    internal static unsafe void AssignPointerRef(std.cnf** _Obj, std.cnf** _Val) {
        *(((long*)_Obj)) = *(((long*)_Val));
    }

    /// <summary>
    /// Does the same exchange as ExchangeUlong, typed for a pointer slot. The previous pointer is
    /// returned to the caller and is no longer held by _Val.
    /// </summary>
    internal static unsafe std.cnf* ExchangeCnfPointer(std.cnf** _Val, std.cnf** _New_val) {
        long _Result = *(((long*)_Val));
        *(((long*)_Val)) = *(((long*)_New_val));
        return (std.cnf*)_Result;
    }

    /// <summary>
    /// Returns true for any pair, without reading either argument.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool AlwaysEqualWh(std.wh* _Lhs, std.wh* _Rhs) {
        return true;
    }

    /// <summary>
    /// Compares the first 8 bytes at each address and inverts the result, so it returns true when
    /// they differ. IsEqualCmc below is its exact complement.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsNotEqualCmc(std.cmc* _Left, std.cmc* _Right) {
        return ((byte)((((byte)((((byte)((*(((long*)_Left)) == *(((long*)_Right))) ? 1 : 0)) != 0) ? 1 : 0)) == 0) ? 1 : 0)) != 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsEqualCmc(std.cmc* _Left, std.cmc* _Right) {
        return ((byte)((*(((long*)_Left)) == *(((long*)_Right))) ? 1 : 0)) != 0;
    }

    internal static unsafe CaptureScreenLibNative.MouseClickRecordInfo* GetCmcRecordAddress(std.cmc* _OldFoo) {
        return (CaptureScreenLibNative.MouseClickRecordInfo*)(*(((long*)_OldFoo)) + 16L);
    }

    internal static unsafe std.cnf* AllocateBlocks40(std.cni* _Al, ulong _Count) {
        if (_Count > 461168601842738790ul)
        {
            mfg();
        }

        ulong _Block_size = _Count * 40ul;
        void* _Arg1;

        // Example: 100 blocks are 4000 bytes and take the @new branch, while 103 blocks are 4120
        // bytes and take the nfs branch.
        if (_Block_size >= 4096ul)
        {
            _Arg1 = nfs(_Block_size);
        }
        else if (_Block_size != 0ul)
        {
            _Arg1 = @new(_Block_size);
        }
        else
        {
            _Arg1 = null;
        }

        return (std.cnf*)_Arg1;
    }

    internal static unsafe std.cnf* ExchangeCnfPointerValue(std.cnf** _Val, std.cnf** _New_val) {
        long _Result = *(((long*)_Val));
        *(((long*)_Val)) = *(((long*)_New_val));
        return (std.cnf*)_Result;
    }

    internal static unsafe void AssignPointerRefFirst(std.cnf** _Obj, std.cnf** _Val) {
        *(((long*)_Obj)) = *(((long*)_Val));
    }

    internal static unsafe void AssignPointerRefSecond(std.cnf** _Obj, std.cnf** _Val) {
        *(((long*)_Obj)) = *(((long*)_Val));
    }

    /// <summary>
    /// The first argument is unused. Only the record pointer is passed on to puy.
    /// </summary>
    internal static unsafe void ReleaseRecordInfo(std.cni* __unnamed000, CaptureScreenLibNative.MouseClickRecordInfo* _Ptr) {
        puy(_Ptr);
    }

    internal static unsafe std.cnf** PassThroughCnfPointer(std.cnf** _Val) {
        return _Val;
    }

    internal static unsafe std.cnf** PassThroughCnfArg(std.cnf** _Arg) {
        return _Arg;
    }

    internal static unsafe std.wh* PassThroughWh(std.wh* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Works like ExchangeCnfPointer, but the new value comes from an untyped slot.
    /// </summary>
    internal static unsafe std.cnf* ExchangeCnfWithVoid(std.cnf** _Val, void** _New_val) {
        long _Result = *(((long*)_Val));
        *(((long*)_Val)) = (long)(*(((long*)_New_val)));
        return (std.cnf*)_Result;
    }

    /// <summary>
    /// Returns _Count × 40 after the same upper-bound check as AllocateBlocks40, so a count of 3
    /// gives 120.
    /// </summary>
    internal static ulong ComputeByteSize40(ulong _Count) {
        if (_Count > 461168601842738790ul)
        {
            mfg();
        }

        return _Count * 40ul;
    }

    /// <summary>
    /// Calls puy on the record every time, then frees its 24 bytes only when bit 0 of _Flags is
    /// set. The same address is returned either way, so after a call with bit 0 set the caller must
    /// not read through it.
    /// </summary>
    internal static unsafe void* FreeRecordInfo(CaptureScreenLibNative.MouseClickRecordInfo* _Ptr, uint _Flags) {
        puy(_Ptr);
        if ((_Flags & 1u) != 0u)
        {
            void* _Arg2 = _Ptr;
            delete(_Arg2, 24ul);
        }

        return _Ptr;
    }

    internal static unsafe CaptureScreenLibNative.MouseClickRecordInfo* PassThroughRecordInfoArg(CaptureScreenLibNative.MouseClickRecordInfo* _Arg) {
        return _Arg;
    }

    internal static unsafe std.cnf** PassThroughCnfSecond(std.cnf** _Arg) {
        return _Arg;
    }

    internal static unsafe std.cnf** PassThroughCnfThird(std.cnf** _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Returns _Where unchanged. The size and the tag are ignored, so no memory is allocated here.
    /// </summary>
    internal static unsafe void* PlacementNew(ulong __unnamed000, void* _Where, l.__clr_placement_new_t __unnamed002) {
        return _Where;
    }

    /// <summary>
    /// Copies _SourceSize bytes with memmove, so overlapping ranges are allowed. Checks run in a
    /// fixed order: a zero source size returns 0 before any pointer is tested, so null pointers
    /// pass when nothing is copied. Next come a null destination and a null source (each sets errno
    /// to 22 and returns 22), then a destination smaller than the source (errno 34, return 34). All
    /// sizes are in bytes.
    /// </summary>
    internal static unsafe int SafeMemoryCopy(void* _Destination, ulong _DestinationSize, void* _Source, ulong _SourceSize) {
        if (_SourceSize == 0ul)
        {
            return 0;
        }

        if (_Destination == null)
        {
            *_errno() = 22;
            _invalid_parameter_noinfo();
            return 22;
        }

        if (_Source == null)
        {
            *_errno() = 22;
            _invalid_parameter_noinfo();
            return 22;
        }

        // Example: copying 10 bytes into an 8-byte destination fails here with 34 and leaves the
        // destination untouched.
        if (_DestinationSize < _SourceSize)
        {
            *_errno() = 34;
            _invalid_parameter_noinfo();
            return 34;
        }

        memmove(_Destination, _Source, _SourceSize);
        return 0;
    }

    /// <summary>
    /// Forwards to GetClassNameW with the same arguments and returns its result.
    /// </summary>
    internal static unsafe int GetClassName(HWND__* hWnd, char* lpClassName, int nMaxCount) {
        return GetClassNameW(hWnd, lpClassName, nMaxCount);
    }

    /// <summary>
    /// Turns an errno-style code into calls to mgr and returns the code. 0 and 80 return at once
    /// with no call, and 12 makes one mgr call. 22 and 34 leave the switch and make the two
    /// trailing calls. Any other value makes one call in the default branch and then the two
    /// trailing calls, three in total.
    /// </summary>
    internal static int ThrowIfFailedErrno(int nError) {
        switch (nError)
        {
            case 0:
            case 80:
            {
                return nError;
            }

            case 12:
            {
                mgr(-2147024882);
                return nError;
            }

            case 22:
            case 34:
            {
                break;
            }

            default:
            {
                mgr(-2147467259);
                break;
            }
        }

        mgr(-2147024809);
        mgr(-2147024882);
        return nError;
    }

    /// <summary>
    /// Copies wide characters with wmemcpy_s and hands the result to ThrowIfFailedErrno. The code
    /// it returns is then dropped, so any reaction to failure comes only from that method's mgr
    /// calls.
    /// </summary>
    internal static unsafe void SafeWideCopy(char* _S1, ulong _N1, char* _S2, ulong _N) {
        int _Arg1 = wmemcpy_s(_S1, _N1, _S2, _N);
        ThrowIfFailedErrno(_Arg1);
    }

    /// <summary>
    /// Finds the resource block that holds string id. Ids are grouped 16 per block, numbered from
    /// 1, so id 37 gives 37 &gt;&gt; 4 = 2, plus 1 = block 3. When the block is not found it
    /// returns null; otherwise pet is called with the module, the found block and id, and its
    /// result is returned.
    /// </summary>
    internal static unsafe ATL.ATLSTRINGRESOURCEIMAGE* LoadStringResource(HINSTANCE__* hInstance, uint id) {
        ATL.ATLSTRINGRESOURCEIMAGE* _Result = null;

        HRSRC__* hResInfo = FindResourceW(hInstance, (ushort)((id >> 4) + 1u), 6);

        if (hResInfo != null)
        {
            _Result = pet(hInstance, hResInfo, id);
        }

        return _Result;
    }

    internal static unsafe ATL.ATLSTRINGRESOURCEIMAGE* LoadStringResourceWithLanguage(HINSTANCE__* hInstance, uint id, ushort wLanguage) {
        ATL.ATLSTRINGRESOURCEIMAGE* _Result = null;

        // FindResourceExW takes the type before the name, unlike FindResourceW above, which is why
        // the 6 moves to the second position here.
        HRSRC__* hResInfo = FindResourceExW(hInstance, 6, (ushort)((id >> 4) + 1u), wLanguage);

        if (hResInfo != null)
        {
            _Result = pet(hInstance, hResInfo, id);
        }

        return _Result;
    }

    /// <summary>
    /// Registers pgh through _atexit_m, passing its address.
    /// </summary>
    internal static unsafe void RegisterAtExitHandler() {
        _atexit_m(&pgh);
    }

    internal static unsafe int CompareWideStringsIgnoreCase(char* pszA, char* pszB) {
        return _wcsicmp(pszA, pszB);
    }

    /// <summary>
    /// Returns nLength unchanged. pszSrc is not read, so the caller's length is used as given.
    /// </summary>
    internal static unsafe int GetStringLength(char* pszSrc, int nLength) {
        return nLength;
    }

    internal static unsafe void CleanupAtlManager() {
        nuz();
    }

    /// <summary>
    /// Writes the int into the first 4 bytes of the hresult and returns the same object, so calls
    /// can be chained.
    /// </summary>
    internal static unsafe winrt.hresult* SetHresultValue(winrt.hresult* _Left, int _Right) {
        *(((int*)_Left)) = _Right;
        return _Left;
    }

    internal static unsafe int GetHresultValue(winrt.hresult* _Left) {
        return *(((int*)_Left));
    }

    internal static unsafe _GUID* CastToGuidPointer(winrt.guid* guid_ptr) {
        return (_GUID*)guid_ptr;
    }

    /// <summary>
    /// Calls pgy only when the stored interface pointer is non-zero. The slot is not cleared here,
    /// so it still holds the old address afterwards.
    /// </summary>
    internal static unsafe void ReleaseUnknownIfSet(winrt.Windows.Foundation.IUnknown* _Ptr) {
        if ((*(((long*)_Ptr)) != 0L))
        {
            pgy(_Ptr);
        }
    }

    /// <summary>
    /// Makes the same conditional pgy call as ReleaseUnknownIfSet. _Right is ignored and _Left is
    /// returned.
    /// </summary>
    internal static unsafe winrt.Windows.Foundation.IUnknown* ReleaseUnknownAndReturn(winrt.Windows.Foundation.IUnknown* _Left, void* _Right) {
        if ((*(((long*)_Left)) != 0L))
        {
            pgy(_Left);
        }

        return _Left;
    }

    internal static unsafe void ReleaseUnknownIfNotNull(winrt.Windows.Foundation.IUnknown* @object) {
        if ((*(((long*)@object)) != 0L))
        {
            pgy(@object);
        }
    }

    /// <summary>
    /// Calls pgy on a non-zero interface first, then returns the slot's address typed as void** so
    /// it can be passed as an out parameter.
    /// </summary>
    internal static unsafe void** DetachUnknown(winrt.Windows.Foundation.IUnknown* @object) {
        if ((*(((long*)@object)) != 0L))
        {
            pgy(@object);
        }

        return (void**)@object;
    }

    /// <summary>
    /// Stores null in the slot without releasing anything it held. _Right is ignored.
    /// </summary>
    internal static unsafe winrt.Windows.Foundation.IInspectable* ResetInspectable(winrt.Windows.Foundation.IInspectable* _Left, void* _Right) {
        *(((long*)_Left)) = 0;
        return _Left;
    }

    internal static unsafe winrt.Windows.Foundation.IUnknown* ResetUnknown(winrt.Windows.Foundation.IUnknown* ptr) {
        *(((long*)ptr)) = 0;
        return ptr;
    }

    /// <summary>
    /// Stores the result of nvy, called on the characters and size, as the hstring's single pointer
    /// field.
    /// </summary>
    internal static unsafe winrt.hstring* InitHString(winrt.hstring* _Left, char* _Right, uint size) {
        *(((long*)_Left)) = (long)nvy(_Right, size);
        return _Left;
    }

    /// <summary>
    /// Returns true when the stored pointer is zero and false otherwise. The flag is set to 1 for a
    /// non-zero pointer, and the final expression tests that flag for 0.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsHStringNonEmpty(winrt.hstring* @object) {
        long _Arg1 = (*(((long*)@object)));
        int _Stack_14;

        if (_Arg1 != 0)
        {
            _Stack_14 = 1;
        }
        else
        {
            _Stack_14 = 0;
        }

        return ((byte)((((byte)((byte)_Stack_14 == 0 ? 1 : 0)) != 0) ? 1 : 0)) != 0;
    }

    /// <summary>
    /// Passes the hstring to nzp as the axu type. Both types are used here as one pointer field at
    /// the same address.
    /// </summary>
    internal static unsafe void DeleteHString(winrt.hstring* @object) {
        winrt.axu* header_ptr = (winrt.axu*)@object;
        nzp(header_ptr);
    }

    /// <summary>
    /// Guards against self-assignment first; without the check, the right side would be zeroed
    /// before its value landed back in the same slot. The right side's header is taken and zeroed,
    /// nzp is called twice on the left, and then the taken header is stored on the left.
    /// </summary>
    internal static unsafe winrt.hstring* MoveAssignHString(winrt.hstring* _Left, winrt.hstring* _Right) {
        if ((nint)_Left != (nint)_Right)
        {
            winrt.impl.hstring_header* _Arg1 = (winrt.impl.hstring_header*)(*(((long*)_Right)));
            *(((long*)_Right)) = 0;
            winrt.axu* _Arg2 = (winrt.axu*)_Left;
            nzp(_Arg2);
            winrt.axu* _Arg3 = (winrt.axu*)_Left;
            nzp(_Arg3);
            *(((long*)_Left)) = (long)_Arg1;
        }

        return _Left;
    }

    /// <summary>
    /// Returns the stored pointer of the hstring, which is null for an empty one.
    /// </summary>
    internal static unsafe void* GetHStringBuffer(winrt.hstring* hstring) {
        return (void*)(*(((long*)hstring)));
    }

    internal static unsafe char* GetStringBuffer(std.ts* _Val) {
        return (char*)(*(((long*)_Val)));
    }

    internal static unsafe winrt.hstring* CastParamHString(winrt.param.hstring* _Val) {
        return (winrt.hstring*)_Val;
    }

    internal static unsafe winrt.hstring* InitEmptyHString(winrt.hstring* _Left) {
        *(((long*)_Left)) = 0;
        return _Left;
    }

    internal static unsafe winrt.axu* ResetAxu2(winrt.axu* _Left) {
        *(((long*)_Left)) = 0;
        return _Left;
    }

    /// <summary>
    /// Atomically adds 1, with relaxed ordering, to the counter returned by puz. The argument is
    /// returned unchanged and is not itself touched. ReleaseAxx passes the same counter to nvv.
    /// </summary>
    internal static unsafe winrt.impl.axx* AddRefAxx(winrt.impl.axx* __unnamed000) {
        std.ls* _Arg1 = (std.ls*)puz();
        AtomicFetchAdd(_Arg1, 1, std.memory_order.memory_order_relaxed);
        return __unnamed000;
    }

    internal static unsafe void ReleaseAxx(winrt.impl.axx* __unnamed000) {
        std.ls* _Arg1 = (std.ls*)puz();
        nvv(_Arg1);
    }

    internal static unsafe winrt.impl.axz.type* PassThroughAxzType(winrt.impl.axz.type* _Left) {
        return _Left;
    }

    /// <summary>
    /// Frees the characters on the process heap with flags 0, so the buffer must come from that
    /// heap.
    /// </summary>
    internal static unsafe void FreeHeapBuffer(char* value) {
        void* _Arg = (void*)value;
        WINRT_IMPL_HeapFree(WINRT_IMPL_GetProcessHeap(), 0u, _Arg);
    }

    internal static unsafe char* ReturnNullChar() {
        return null;
    }

    internal static unsafe winrt.aya* ResetAya(winrt.aya* _Left) {
        *(((long*)_Left)) = 0;
        return _Left;
    }

    /// <summary>
    /// Each of these four fallback getters writes a null or zero result to its out parameter and
    /// returns 0.
    /// </summary>
    internal static unsafe int GetFallbackDescription(winrt.impl.error_info_fallback* __unnamed000, char** value) {
        *(((long*)value)) = 0;
        return 0;
    }

    internal static unsafe int GetFallbackSource(winrt.impl.error_info_fallback* __unnamed000, char** value) {
        *(((long*)value)) = 0;
        return 0;
    }

    internal static unsafe int GetFallbackCapabilities(winrt.impl.error_info_fallback* __unnamed000, uint* value) {
        *(((int*)value)) = 0;
        return 0;
    }

    internal static unsafe int GetFallbackRestrictedDescription(winrt.impl.error_info_fallback* __unnamed000, char** value) {
        *(((long*)value)) = 0;
        return 0;
    }

    internal static unsafe winrt.impl.IErrorInfo* PassThroughErrorInfo(winrt.impl.IErrorInfo* ptr) {
        return ptr;
    }

    internal static unsafe winrt.impl.IRestrictedErrorInfo* PassThroughRestrictedErrorInfo(winrt.impl.IRestrictedErrorInfo* ptr) {
        return ptr;
    }

    /// <summary>
    /// Unlike MoveAssignHString, this neither checks for self-move nor calls nzp on the left, so
    /// whatever the left held is overwritten. Calling it with the same object on both sides leaves
    /// that object empty.
    /// </summary>
    internal static unsafe winrt.hstring* MoveHStringFrom(winrt.hstring* _Left, winrt.hstring* _Right) {
        winrt.impl.hstring_header* _Arg1 = (winrt.impl.hstring_header*)(*(((long*)_Right)));
        *(((long*)_Right)) = 0;
        *(((long*)_Left)) = (long)_Arg1;
        return _Left;
    }

    /// <summary>
    /// Returns the interface pointer stored as the first field, without changing the object that
    /// holds it.
    /// </summary>
    internal static unsafe winrt.impl.IRestrictedErrorInfo* GetRestrictedErrorInfo(winrt.ayc* ptr) {
        return (winrt.impl.IRestrictedErrorInfo*)(*(((long*)ptr)));
    }

    internal static unsafe winrt.impl.ILanguageExceptionErrorInfo2* GetLanguageErrorInfo2(winrt.ayd* ptr) {
        return (winrt.impl.ILanguageExceptionErrorInfo2*)(*(((long*)ptr)));
    }

    internal static unsafe winrt.impl.IErrorInfo* GetErrorInfoFromAyb(winrt.ayb* ptr) {
        return (winrt.impl.IErrorInfo*)(*(((long*)ptr)));
    }

    /// <summary>
    /// Each Init method treats the specific error object as its hresult_error base and calls nwf
    /// with a value that differs per error kind, plus the shared lmq. The ownership tag is not
    /// read, and the same object is returned.
    /// </summary>
    internal static unsafe winrt.hresult_access_denied* InitAccessDeniedError(winrt.hresult_access_denied* __unnamed000, winrt.take_ownership_from_abi_t __unnamed001) {
        winrt.hresult_error* _Arg1 = (winrt.hresult_error*)__unnamed000;

        nwf(_Arg1, lnb, lmq);
        return __unnamed000;
    }

    internal static unsafe winrt.hresult_wrong_thread* InitWrongThreadError(winrt.hresult_wrong_thread* __unnamed000, winrt.take_ownership_from_abi_t __unnamed001) {
        winrt.hresult_error* _Arg1 = (winrt.hresult_error*)__unnamed000;

        nwf(_Arg1, lnj, lmq);
        return __unnamed000;
    }

    internal static unsafe winrt.hresult_not_implemented* InitNotImplementedError(winrt.hresult_not_implemented* __unnamed000, winrt.take_ownership_from_abi_t __unnamed001) {
        winrt.hresult_error* _Arg1 = (winrt.hresult_error*)__unnamed000;

        nwf(_Arg1, lmr, lmq);
        return __unnamed000;
    }

    internal static unsafe winrt.hresult_invalid_argument* InitInvalidArgumentError(winrt.hresult_invalid_argument* __unnamed000, winrt.take_ownership_from_abi_t __unnamed001) {
        winrt.hresult_error* _Arg1 = (winrt.hresult_error*)__unnamed000;

        nwf(_Arg1, lmv, lmq);
        return __unnamed000;
    }

    internal static unsafe winrt.hresult_out_of_bounds* InitOutOfBoundsError(winrt.hresult_out_of_bounds* __unnamed000, winrt.take_ownership_from_abi_t __unnamed001) {
        winrt.hresult_error* _Arg1 = (winrt.hresult_error*)__unnamed000;

        nwf(_Arg1, lnn, lmq);
        return __unnamed000;
    }

    internal static unsafe winrt.hresult_no_interface* InitNoInterfaceError(winrt.hresult_no_interface* __unnamed000, winrt.take_ownership_from_abi_t __unnamed001) {
        winrt.hresult_error* _Arg1 = (winrt.hresult_error*)__unnamed000;

        nwf(_Arg1, lnl, lmq);
        return __unnamed000;
    }

    internal static unsafe winrt.hresult_class_not_available* InitClassNotAvailableError(winrt.hresult_class_not_available* __unnamed000, winrt.take_ownership_from_abi_t __unnamed001) {
        winrt.hresult_error* _Arg1 = (winrt.hresult_error*)__unnamed000;

        nwf(_Arg1, lmu, lmq);
        return __unnamed000;
    }

    internal static unsafe winrt.hresult_class_not_registered* InitClassNotRegisteredError(winrt.hresult_class_not_registered* __unnamed000, winrt.take_ownership_from_abi_t __unnamed001) {
        winrt.hresult_error* _Arg1 = (winrt.hresult_error*)__unnamed000;

        nwf(_Arg1, lna, lmq);
        return __unnamed000;
    }

    internal static unsafe winrt.hresult_changed_state* InitChangedStateError(winrt.hresult_changed_state* __unnamed000, winrt.take_ownership_from_abi_t __unnamed001) {
        winrt.hresult_error* _Arg1 = (winrt.hresult_error*)__unnamed000;

        nwf(_Arg1, lnk, lmq);
        return __unnamed000;
    }

    internal static unsafe winrt.hresult_illegal_method_call* InitIllegalMethodCallError(winrt.hresult_illegal_method_call* __unnamed000, winrt.take_ownership_from_abi_t __unnamed001) {
        winrt.hresult_error* _Arg1 = (winrt.hresult_error*)__unnamed000;

        nwf(_Arg1, lmy, lmq);
        return __unnamed000;
    }

    internal static unsafe winrt.hresult_illegal_state_change* InitIllegalStateChangeError(winrt.hresult_illegal_state_change* __unnamed000, winrt.take_ownership_from_abi_t __unnamed001) {
        winrt.hresult_error* _Arg1 = (winrt.hresult_error*)__unnamed000;

        nwf(_Arg1, lmt, lmq);
        return __unnamed000;
    }

    internal static unsafe winrt.hresult_illegal_delegate_assignment* InitIllegalDelegateAssignmentError(winrt.hresult_illegal_delegate_assignment* __unnamed000, winrt.take_ownership_from_abi_t __unnamed001) {
        winrt.hresult_error* _Arg1 = (winrt.hresult_error*)__unnamed000;

        nwf(_Arg1, lmx, lmq);
        return __unnamed000;
    }

    internal static unsafe winrt.hresult_canceled* InitCanceledError(winrt.hresult_canceled* __unnamed000, winrt.take_ownership_from_abi_t __unnamed001) {
        winrt.hresult_error* _Arg1 = (winrt.hresult_error*)__unnamed000;

        nwf(_Arg1, lnm, lmq);
        return __unnamed000;
    }

    /// <summary>
    /// Each Dispose method casts the specific error to its hresult_error base and calls nwh on it.
    /// </summary>
    internal static unsafe void DisposeAccessDeniedError(winrt.hresult_access_denied* __unnamed000) {
        winrt.hresult_error* _Arg1 = (winrt.hresult_error*)__unnamed000;
        nwh(_Arg1);
    }

    internal static unsafe void DisposeWrongThreadError(winrt.hresult_wrong_thread* __unnamed000) {
        winrt.hresult_error* _Arg1 = (winrt.hresult_error*)__unnamed000;
        nwh(_Arg1);
    }

    internal static unsafe void DisposeNotImplementedError(winrt.hresult_not_implemented* __unnamed000) {
        winrt.hresult_error* _Arg1 = (winrt.hresult_error*)__unnamed000;
        nwh(_Arg1);
    }

    internal static unsafe void DisposeInvalidArgumentError(winrt.hresult_invalid_argument* __unnamed000) {
        winrt.hresult_error* _Arg1 = (winrt.hresult_error*)__unnamed000;
        nwh(_Arg1);
    }

    internal static unsafe void DisposeOutOfBoundsError(winrt.hresult_out_of_bounds* __unnamed000) {
        winrt.hresult_error* _Arg1 = (winrt.hresult_error*)__unnamed000;
        nwh(_Arg1);
    }

    internal static unsafe void DisposeNoInterfaceError(winrt.hresult_no_interface* __unnamed000) {
        winrt.hresult_error* _Arg1 = (winrt.hresult_error*)__unnamed000;
        nwh(_Arg1);
    }

    internal static unsafe void DisposeClassNotAvailableError(winrt.hresult_class_not_available* __unnamed000) {
        winrt.hresult_error* _Arg1 = (winrt.hresult_error*)__unnamed000;
        nwh(_Arg1);
    }

    internal static unsafe void DisposeClassNotRegisteredError(winrt.hresult_class_not_registered* __unnamed000) {
        winrt.hresult_error* _Arg1 = (winrt.hresult_error*)__unnamed000;
        nwh(_Arg1);
    }

    internal static unsafe void DisposeChangedStateError(winrt.hresult_changed_state* __unnamed000) {
        winrt.hresult_error* _Arg1 = (winrt.hresult_error*)__unnamed000;
        nwh(_Arg1);
    }

    internal static unsafe void DisposeIllegalMethodCallError(winrt.hresult_illegal_method_call* __unnamed000) {
        winrt.hresult_error* _Arg1 = (winrt.hresult_error*)__unnamed000;
        nwh(_Arg1);
    }

    internal static unsafe void DisposeIllegalStateChangeError(winrt.hresult_illegal_state_change* __unnamed000) {
        winrt.hresult_error* _Arg1 = (winrt.hresult_error*)__unnamed000;
        nwh(_Arg1);
    }

    internal static unsafe void DisposeIllegalDelegateAssignmentError(winrt.hresult_illegal_delegate_assignment* __unnamed000) {
        winrt.hresult_error* _Arg1 = (winrt.hresult_error*)__unnamed000;
        nwh(_Arg1);
    }

    internal static unsafe void DisposeCanceledError(winrt.hresult_canceled* __unnamed000) {
        winrt.hresult_error* _Arg1 = (winrt.hresult_error*)__unnamed000;
        nwh(_Arg1);
    }

    internal static unsafe void FreeLibraryHandle(void* handle) {
        WINRT_IMPL_FreeLibrary(handle);
    }

    internal static unsafe void* GetNullHandle() {
        return null;
    }

    /// <summary>
    /// Writes null to the factory out parameter and returns a fixed negative code. The other
    /// arguments are ignored.
    /// </summary>
    internal static unsafe int GetActivationFactoryFailure(void* __unnamed000, winrt.guid* __unnamed001, void** factory) {
        *(((long*)factory)) = 0;
        return -2147221231;
    }

    /// <summary>
    /// Calls pgy through the IUnknown view only when the stored pointer is non-zero. The slot is
    /// not cleared.
    /// </summary>
    internal static unsafe void ReleaseInspectable(winrt.Windows.Foundation.IInspectable* _Ptr) {
        if ((*(((long*)_Ptr)) != 0L))
        {
            pgy((winrt.Windows.Foundation.IUnknown*)_Ptr);
        }
    }

    /// <summary>
    /// Clears the slot to null without releasing what it held. pp is ignored.
    /// </summary>
    internal static unsafe winrt.Windows.Graphics.Capture.IGraphicsCaptureItem* ResetCaptureItem(winrt.Windows.Graphics.Capture.IGraphicsCaptureItem* ptr,
    void* pp) {
        *(((long*)ptr)) = 0;
        return ptr;
    }

    internal static unsafe winrt.Windows.Graphics.Capture.GraphicsCaptureItem* ResetGraphicsCaptureItem(winrt.Windows.Graphics.Capture.GraphicsCaptureItem* ptr,
    void* pp) {
        *(((long*)ptr)) = 0;
        return ptr;
    }

    internal static unsafe void ReleaseCaptureItem(winrt.Windows.Graphics.Capture.IGraphicsCaptureItem* _Ptr) {
        if ((*(((long*)_Ptr)) != 0L))
        {
            pgy((winrt.Windows.Foundation.IUnknown*)_Ptr);
        }
    }

    internal static unsafe void ReleaseGraphicsCaptureItem(winrt.Windows.Graphics.Capture.GraphicsCaptureItem* _Ptr) {
        if ((*(((long*)_Ptr)) != 0L))
        {
            pgy((winrt.Windows.Foundation.IUnknown*)_Ptr);
        }
    }

    /// <summary>
    /// Returns the interop interface pointer held in the first field.
    /// </summary>
    internal static unsafe IGraphicsCaptureItemInterop* GetCaptureItemInterop(winrt.cpi* ptr) {
        return (IGraphicsCaptureItemInterop*)(*(((long*)ptr)));
    }

    /// <summary>
    /// Forwards both pointers to pnf.
    /// </summary>
    internal static unsafe void SetWindowValue(std.bdk* _Val, CaptureScreenLib.Window* _Val1) {
        pnf(_Val, _Val1);
    }

    internal static unsafe void ReleaseCpi(winrt.cpi* ptr) {
        if ((*(((long*)ptr)) != 0L))
        {
            plt(ptr);
        }
    }

    /// <summary>
    /// Returns the object's own address as the character buffer, so the characters sit inline in
    /// the object. GetBufferCapacity reports 1024 for any such object.
    /// </summary>
    internal static unsafe char* GetCharPointer(std.cpl* _Val) {
        return (char*)_Val;
    }

    internal static unsafe ulong GetBufferCapacity(std.cpl* __unnamed000) {
        return 1024ul;
    }

    /// <summary>
    /// Returns true when the stored pointer is non-zero. HasAydValue, HasAybValue, HasAycValue and
    /// HasAyaValue use the same test.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HasAziValue(winrt.azi* ptr) {
        int _Stack_10;
        long _Arg1 = (*(((long*)ptr)));

        if (_Arg1 != 0)
        {
            _Stack_10 = 1;
        }
        else
        {
            _Stack_10 = 0;
        }

        return ((byte)_Stack_10) != 0;
    }

    internal static unsafe void ReleaseAzi(winrt.azi* ptr) {
        if ((*(((long*)ptr)) != 0L))
        {
            plu(ptr);
        }
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HasAydValue(winrt.ayd* ptr) {
        int _Stack_10;
        long _Arg1 = (*(((long*)ptr)));

        if (_Arg1 != 0)
        {
            _Stack_10 = 1;
        }
        else
        {
            _Stack_10 = 0;
        }

        return ((byte)_Stack_10) != 0;
    }

    internal static unsafe void ReleaseAyd(winrt.ayd* ptr) {
        if ((*(((long*)ptr)) != 0L))
        {
            plv(ptr);
        }
    }

    /// <summary>
    /// Calls plw on a non-zero pointer, then returns the slot's address as void**. GetAybInterfaces
    /// does the same with a typed result.
    /// </summary>
    internal static unsafe void** GetAybPointer(winrt.ayb* ptr) {
        if ((*(((long*)ptr)) != 0L))
        {
            plw(ptr);
        }

        return (void**)ptr;
    }

    internal static unsafe winrt.impl.IErrorInfo* GetAybErrorInfo(winrt.ayb* ptr) {
        return (winrt.impl.IErrorInfo*)(*(((long*)ptr)));
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HasAybValue(winrt.ayb* ptr) {
        int _Stack_10;
        long _Arg1 = (*(((long*)ptr)));

        if (_Arg1 != 0)
        {
            _Stack_10 = 1;
        }
        else
        {
            _Stack_10 = 0;
        }

        return ((byte)_Stack_10) != 0;
    }

    internal static unsafe void ReleaseAyb(winrt.ayb* ptr) {
        if ((*(((long*)ptr)) != 0L))
        {
            plw(ptr);
        }
    }

    /// <summary>
    /// Stores the raw value as it is and calls nothing, so the object takes over whatever reference
    /// the caller held.
    /// </summary>
    internal static unsafe winrt.ayb* MoveAybFromPointer(winrt.ayb* ptr, void* value, winrt.take_ownership_from_abi_t __unnamed001) {
        *(((long*)ptr)) = (long)value;
        return ptr;
    }

    internal static unsafe winrt.ayb* ResetAybValue(winrt.ayb* ptr, void* pp) {
        *(((long*)ptr)) = 0;
        return ptr;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HasAycValue(winrt.ayc* ptr) {
        int _Stack_10;
        long _Arg1 = (*(((long*)ptr)));

        if (_Arg1 != 0)
        {
            _Stack_10 = 1;
        }
        else
        {
            _Stack_10 = 0;
        }

        return (byte)_Stack_10 != 0;
    }

    /// <summary>
    /// Self-assignment is skipped. Otherwise ogd is called on the current non-zero pointer, then
    /// other's pointer is moved over and other is zeroed, which leaves exactly one holder.
    /// </summary>
    internal static unsafe winrt.ayc* MoveAssignAyc(winrt.ayc* ptr, winrt.ayc* other) {
        if ((nint)ptr != (nint)other)
        {
            if ((*(((long*)ptr)) != 0L))
            {
                ogd(ptr);
            }

            winrt.impl.IRestrictedErrorInfo* _Arg1 = (winrt.impl.IRestrictedErrorInfo*)(*(((long*)other)));
            *(((long*)other)) = 0;
            *(((long*)ptr)) = (long)_Arg1;
        }

        return ptr;
    }

    internal static unsafe winrt.ayc* ResetAyc(winrt.ayc* ptr, void* pp) {
        *(((long*)ptr)) = 0;
        return ptr;
    }

    /// <summary>
    /// Frees a non-zero string with WINRT_IMPL_SysFreeString, zeroes the slot and returns the
    /// slot's address. A zero slot is left as it is, so a second call does nothing.
    /// </summary>
    internal static unsafe char** ClearBstr(winrt.aye* _Val) {
        ulong _Stack_16 = (ulong)(*(((long*)_Val)));
        int _Stack_24;

        if (0ul != _Stack_16)
        {
            _Stack_24 = 1;
        }
        else
        {
            _Stack_24 = 0;
        }

        if ((byte)_Stack_24 != 0)
        {
            WINRT_IMPL_SysFreeString(_Stack_16);
            *(((long*)_Val)) = 0;
        }

        return (char**)_Val;
    }

    internal static unsafe char* GetAyeString(winrt.aye* ptr) {
        return (char*)(*(((long*)ptr)));
    }

    /// <summary>
    /// Frees any current buffer through FreeAyaBuffer before returning the slot's address, so a
    /// value written through it does not overwrite a buffer that is still held.
    /// </summary>
    internal static unsafe char** GetAyaBuffer(winrt.aya* _Val) {
        FreeAyaBuffer(_Val);
        return (char**)_Val;
    }

    internal static unsafe char* GetAyaString(winrt.aya* ptr) {
        return (char*)(*(((long*)ptr)));
    }

    internal static unsafe void ReleaseAya(winrt.aya* ptr) {
        FreeAyaBuffer(ptr);
    }

    /// <summary>
    /// Takes the header out and leaves null behind, so the caller now holds the only copy of the
    /// header pointer.
    /// </summary>
    internal static unsafe winrt.impl.hstring_header* DetachHStringHeader(winrt.axu* ptr) {
        long _Stack_10 = (*(((long*)ptr)));
        *(((long*)ptr)) = 0;
        return (winrt.impl.hstring_header*)_Stack_10;
    }

    /// <summary>
    /// nzp is called twice on ptr before the new header is stored. The previous header is not kept.
    /// </summary>
    internal static unsafe void AssignHStringHeader(winrt.axu* ptr, winrt.impl.hstring_header* value) {
        nzp(ptr);
        nzp(ptr);
        *(((long*)ptr)) = (long)value;
    }

    internal static unsafe winrt.axu* MoveAssignAxu(winrt.axu* ptr, winrt.axu* other) {
        if ((nint)ptr != (nint)other)
        {
            winrt.impl.hstring_header* _Arg1 = (winrt.impl.hstring_header*)(*(((long*)other)));
            *(((long*)other)) = 0;
            nzp(ptr);
            nzp(ptr);
            *(((long*)ptr)) = (long)_Arg1;
        }

        return ptr;
    }

    /// <summary>
    /// This is a plain move with no self check and no nzp call, so the same object on both sides
    /// ends up null.
    /// </summary>
    internal static unsafe winrt.axu* MoveResetAxuFrom(winrt.axu* ptr, winrt.axu* other) {
        winrt.impl.hstring_header* _Arg1 = (winrt.impl.hstring_header*)(*(((long*)other)));
        *(((long*)other)) = 0;
        *(((long*)ptr)) = (long)_Arg1;
        return ptr;
    }

    /// <summary>
    /// Calls mgr when psz is null, then compares case-insensitively against the character pointer
    /// stored in the first field.
    /// </summary>
    internal static unsafe int CompareAtlStringW(ATL.cpm* _Left, char* psz) {
        if (psz == null)
        {
            mgr(-2147467259);
        }

        return _wcsicmp((char*)(*(((long*)_Left))), psz);
    }

    /// <summary>
    /// The stored pointer addresses the characters, and the data block starts 24 bytes earlier;
    /// that earlier address is what pgl receives. GetAtlStringData uses the same 24-byte step.
    /// </summary>
    internal static unsafe void ReleaseAtlString(ATL.cpm* _Left) {
        pgl((*(((long*)_Left)) - 24L));
    }

    internal static unsafe ATL.IAtlStringMgr* GetAtlStringMgr() {
        return nuz();
    }

    /// <summary>
    /// Makes the same conditional plt call as ReleaseCpi. The slot keeps its old value.
    /// </summary>
    internal static unsafe void ReleaseCpiValue(winrt.cpi* ptr) {
        if ((*(((long*)ptr)) != 0L))
        {
            plt(ptr);
        }
    }

    internal static unsafe void ReleaseAziValue(winrt.azi* ptr) {
        if ((*(((long*)ptr)) != 0L))
        {
            plu(ptr);
        }
    }

    internal static unsafe void ReleaseAydValue(winrt.ayd* ptr) {
        if ((*(((long*)ptr)) != 0L))
        {
            plv(ptr);
        }
    }

    internal static unsafe void ReleaseAybValue(winrt.ayb* ptr) {
        if ((*(((long*)ptr)) != 0L))
        {
            plw(ptr);
        }
    }

    internal static unsafe winrt.impl.IErrorInfo** GetAybInterfaces(winrt.ayb* ptr) {
        if ((*(((long*)ptr)) != 0L))
        {
            plw(ptr);
        }

        return (winrt.impl.IErrorInfo**)ptr;
    }

    /// <summary>
    /// Frees a non-zero buffer on the process heap and zeroes the slot, so a second call finds zero
    /// and does nothing.
    /// </summary>
    internal static unsafe void FreeAyaBuffer(winrt.aya* _Val) {
        ulong _Stack_16 = (ulong)(*(((long*)_Val)));
        int _Stack_24;

        if (0ul != _Stack_16)
        {
            _Stack_24 = 1;
        }
        else
        {
            _Stack_24 = 0;
        }

        if ((byte)_Stack_24 != 0)
        {
            char* _Arg = (char*)_Stack_16;
            void* _Arg1 = _Arg;
            WINRT_IMPL_HeapFree(WINRT_IMPL_GetProcessHeap(), 0u, _Arg1);
            *(((long*)_Val)) = 0;
        }
    }

    /// <summary>
    /// Calls nzp on the slot, then returns its address as a header double pointer for writing.
    /// </summary>
    internal static unsafe winrt.impl.hstring_header** GetHStringHeaders(winrt.axu* __unnamed000) {
        winrt.axu* _Arg1 = (winrt.axu*)__unnamed000;
        nzp(_Arg1);
        return (winrt.impl.hstring_header**)__unnamed000;
    }

    /// <summary>
    /// Returns the stored character pointer, which is 24 bytes past the block that ReleaseAtlCpo
    /// hands to pgl.
    /// </summary>
    internal static unsafe char* GetAtlCpoBuffer(ATL.cpo* _Left) {
        return (char*)(*(((long*)_Left)));
    }

    internal static unsafe void ReleaseAtlCpo(ATL.cpo* _Left) {
        pgl((*(((long*)_Left)) - 24L));
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HasAyaValue(winrt.aya* @object) {
        long _Arg1 = (*(((long*)@object)));
        int _Stack_14;

        if (_Arg1 != 0L)
        {
            _Stack_14 = 1;
        }
        else
        {
            _Stack_14 = 0;
        }

        return ((byte)_Stack_14) != 0;
    }

    /// <summary>
    /// Gets a module handle from pev(nID, 0). When that is null it returns 0 without touching _Val;
    /// otherwise ply receives _Val, the handle and nID, and its result is returned.
    /// </summary>
    internal static unsafe int LoadStringFromModule(ATL.cpm* _Val, uint nID) {
        HINSTANCE__* hInstance = pev(nID, 0);

        if (hInstance == null)
        {
            return 0;
        }

        return ply(_Val, hInstance, nID);
    }

    internal static unsafe ATL.CStringData* GetAtlStringData(ATL.cpo* _Left) {
        return (ATL.CStringData*)((*(((long*)_Left)) - 24L));
    }

    internal static unsafe HINSTANCE__* GetModuleHandleForId(uint nID) {
        return pev(nID, 0);
    }

    internal static unsafe char* GetBufferAtLeast(ATL.cpo* _Left, int nMinBufferLength) {
        return pmi(_Left, nMinBufferLength);
    }

    /// <summary>
    /// Converts both character counts to bytes before calling SafeMemoryCopy. For example, 5
    /// characters into a 4-character destination becomes 10 bytes into 8 and fails the size check.
    /// The result code is discarded.
    /// </summary>
    internal static unsafe void CopyWideChars(char* pchDest, ulong nDestLen, char* pchSrc, int nChars) {
        SafeMemoryCopy(pchDest, nDestLen * 2ul, pchSrc, ((ulong)nChars) * 2ul);
    }

    /// <summary>
    /// Calls mgr with a fixed code and returns nothing.
    /// </summary>
    internal static void ThrowNotImplemented() {
        mgr(-2147024882);
    }

    /// <summary>
    /// Returns the old pointer held in _Val and stores _New_val's pointer there. _New_val itself is
    /// unchanged.
    /// </summary>
    internal static unsafe winrt.impl.axz.type* ExchangeAxzType(winrt.impl.axz.type** _Val, winrt.impl.axz.type** _New_val) {
        long _Result = *(((long*)_Val));
        *(((long*)_Val)) = *(((long*)_New_val));
        return (winrt.impl.axz.type*)_Result;
    }

    internal static unsafe std.bfn* PassThroughBfn(std.bfn* _Val) {
        return _Val;
    }

    /// <summary>
    /// Does an exchange where the new value comes from an untyped slot, and returns the old window
    /// pointer.
    /// </summary>
    internal static unsafe CaptureScreenLib.Window* ExchangeWindowPointer(CaptureScreenLib.Window** _Val, void** _New_val) {
        long _Result = *(((long*)_Val));
        *(((long*)_Val)) = (long)(*(((long*)_New_val)));
        return (CaptureScreenLib.Window*)_Result;
    }

    internal static unsafe IGraphicsCaptureItemInterop* ExchangeCaptureInteropPointer(IGraphicsCaptureItemInterop** _Val, IGraphicsCaptureItemInterop** _New_val) {
        long _Result = *(((long*)_Val));
        *(((long*)_Val)) = *(((long*)_New_val));
        return (IGraphicsCaptureItemInterop*)_Result;
    }

    internal static unsafe winrt.impl.IAgileObject* ExchangeAgileObject(winrt.impl.IAgileObject** _Val, winrt.impl.IAgileObject** _New_val) {
        long _Result = *(((long*)_Val));
        *(((long*)_Val)) = *(((long*)_New_val));
        return (winrt.impl.IAgileObject*)_Result;
    }

    internal static unsafe winrt.impl.ILanguageExceptionErrorInfo2* ExchangeLanguageErrorInfo2(winrt.impl.ILanguageExceptionErrorInfo2** _Val, winrt.impl.ILanguageExceptionErrorInfo2** _New_val) {
        long _Result = *(((long*)_Val));
        *(((long*)_Val)) = *(((long*)_New_val));
        return (winrt.impl.ILanguageExceptionErrorInfo2*)_Result;
    }

    internal static unsafe winrt.impl.IErrorInfo* ExchangeErrorInfo(winrt.impl.IErrorInfo** _Val, winrt.impl.IErrorInfo** _New_val) {
        long _Result = *(((long*)_Val));
        *(((long*)_Val)) = *(((long*)_New_val));
        return (winrt.impl.IErrorInfo*)_Result;
    }

    /// <summary>
    /// Returns the first argument and ignores the second.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.bfn* GetBfnIdentityPair(std.bfn* _Arg1, std.bfn* _Arg2) {
        return _Arg1;
    }

    internal static unsafe std.bfn* GetBfnIdentity(std.bfn* _Val) {
        return _Val;
    }

    /// <summary>
    /// Stores the raw pointer without calling anything, taking over the caller's reference.
    /// </summary>
    internal static unsafe winrt.cpi* AttachCpi(winrt.cpi* ptr, void* value, winrt.take_ownership_from_abi_t __unnamed001) {
        *(((long*)ptr)) = (long)value;
        return ptr;
    }

    internal static unsafe winrt.azi* ResetAzi(winrt.azi* ptr, void* pp) {
        *(((long*)ptr)) = 0;
        return ptr;
    }

    internal static unsafe winrt.ayd* ResetAyd(winrt.ayd* ptr, void* pp) {
        *(((long*)ptr)) = 0;
        return ptr;
    }

    internal static unsafe CaptureScreenLib.Window* PassThroughWindow(CaptureScreenLib.Window* _Val) {
        return _Val;
    }
}
