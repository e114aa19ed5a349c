internal partial class Module1 {
    /// <summary>
    /// Compares the two iterators by the 8-byte address each one stores. It returns true only when
    /// the addresses differ. The inner conditional yields 1 for equal addresses and the outer one
    /// flips it, so equal addresses give false. The result is marshalled as a one-byte bool for
    /// native callers.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsSameIteratorBcz(std.bcz* iterator, std.bcz* _Right) {
        return (byte)((byte)(*(long*)iterator == *(long*)_Right ? 1 : 0) == 0 ? 1 : 0) != 0;
    }

    /// <summary>
    /// Moves the stored address forward in place by 8 bytes, one IMFMediaType* slot, and returns
    /// the same iterator so calls can be chained. For example, an address of 4096 becomes 4104. No
    /// bounds check is made, so the caller must stop at the end address.
    /// </summary>
    internal static unsafe std.bcz* AdvanceIteratorBcz(std.bcz* iterator) {
        *(long*)iterator = *(long*)iterator + 8L;
        return iterator;
    }

    /// <summary>
    /// Returns the stored address itself as an IMFMediaType**, which is the slot holding the
    /// element rather than the pointer inside it. A write through the result therefore changes the
    /// element in place.
    /// </summary>
    internal static unsafe IMFMediaType** GetNodeBcz(std.bcz* iterator) {
        return (IMFMediaType**)*(long*)iterator;
    }

    /// <summary>
    /// Zeroes the stored pointer without releasing or closing what it pointed to, so the earlier
    /// value is simply dropped.
    /// </summary>
    internal static unsafe ATL.bcy* ResetHandleBcy(ATL.bcy* pointer) {
        *(long*)pointer = 0L;
        return pointer;
    }

    /// <summary>
    /// Reads the wrapper's first 8-byte field and reinterprets it as a bdb pointer. A zeroed
    /// wrapper yields null.
    /// </summary>
    internal static unsafe ATL.bdb* GetHeaderBda(ATL.bda* pointer) {
        return (ATL.bdb*)*(long*)pointer;
    }

    /// <summary>
    /// Returns the wrapper's own address, which is the same first field that GetHeaderBda reads. A
    /// value written through the result is what later reads see, and nothing is released when it is
    /// overwritten.
    /// </summary>
    internal static unsafe IDXGIOutput** AsOutputPointerBda(ATL.bda* pointer) {
        return (IDXGIOutput**)pointer;
    }

    /// <summary>
    /// Copies the vector's first 8-byte field into result, so the new iterator holds that address.
    /// The vector itself is left unchanged.
    /// </summary>
    internal static unsafe std.bdc* CopyIteratorAvf(std.avf* vector, std.bdc* result) {
        *(long*)result = *(long*)vector;
        return result;
    }

    /// <summary>
    /// Passes the vector to ocu and does nothing else.
    /// </summary>
    internal static unsafe void DestroyAvf(std.avf* vector) {
        ocu(vector);
    }

    /// <summary>
    /// Reinterprets the wrapper's address the same way AsOutputPointerBda does. The result points
    /// at the first field, which GetSourceBdd reads.
    /// </summary>
    internal static unsafe IMFMediaSource** AsSourcePointerBdd(ATL.bdd* pointer) {
        return (IMFMediaSource**)pointer;
    }

    /// <summary>
    /// Reads the first field as an IMFMediaSource* and changes no reference count.
    /// </summary>
    internal static unsafe IMFMediaSource* GetSourceBdd(ATL.bdd* pointer) {
        return (IMFMediaSource*)*(long*)pointer;
    }

    /// <summary>
    /// Performs the same inequality test as IsSameIteratorBcz: true when the stored addresses
    /// differ, false when they are equal.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsSameIteratorBdf(std.bdf* iterator, std.bdf* _Right) {
        return (byte)((byte)(*(long*)iterator == *(long*)_Right ? 1 : 0) == 0 ? 1 : 0) != 0;
    }

    /// <summary>
    /// Advances by 24 bytes, the stride between the bdg elements that GetNodeBdf returns. For
    /// example, 4096 becomes 4120.
    /// </summary>
    internal static unsafe std.bdf* AdvanceIteratorBdf(std.bdf* iterator) {
        *(long*)iterator = *(long*)iterator + 24L;
        return iterator;
    }

    /// <summary>
    /// Returns the stored address as a bdg pointer without reading through it.
    /// </summary>
    internal static unsafe std.bdg* GetNodeBdf(std.bdf* iterator) {
        return (std.bdg*)*(long*)iterator;
    }

    /// <summary>
    /// Copies the vector's first field into result, giving a bdi iterator at that address.
    /// </summary>
    internal static unsafe std.bdi* CopyIteratorBdh(std.bdh* vector, std.bdi* result) {
        *(long*)result = *(long*)vector;
        return result;
    }

    /// <summary>
    /// Passes the vector to ocz, and no other work happens here.
    /// </summary>
    internal static unsafe void DestroyBdh(std.bdh* vector) {
        ocz(vector);
    }

    /// <summary>
    /// Forwards the rectangle pointer to oin and copies nothing itself.
    /// </summary>
    internal static unsafe void InsertRectBcv(std.bcv* vector, tagRECT* _Val) {
        oin(vector, _Val);
    }

    internal static unsafe void ClearBcv(std.bcv* vector) {
        odb(vector);
    }

    /// <summary>
    /// Returns true when the two stored addresses differ and false when they are equal.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsSameIteratorBdj(std.bdj* iterator, std.bdj* _Right) {
        return (byte)((byte)(*(long*)iterator == *(long*)_Right ? 1 : 0) == 0 ? 1 : 0) != 0;
    }

    /// <summary>
    /// Advances by 72 bytes per Window element. For example, 4096 becomes 4168.
    /// </summary>
    internal static unsafe std.bdj* AdvanceIteratorBdj(std.bdj* iterator) {
        *(long*)iterator = *(long*)iterator + 72L;
        return iterator;
    }

    /// <summary>
    /// Returns the stored address as a Window pointer. It is meaningful only while the iterator has
    /// not reached the end address.
    /// </summary>
    internal static unsafe CaptureScreenLib.Window* GetWindowBdj(std.bdj* iterator) {
        return (CaptureScreenLib.Window*)*(long*)iterator;
    }

    /// <summary>
    /// Yields a bdj iterator, the same type that IsSameIteratorBdj and AdvanceIteratorBdj take. The
    /// result can therefore drive a loop directly.
    /// </summary>
    internal static unsafe std.bdj* CopyIteratorBdk(std.bdk* vector, std.bdj* result) {
        *(long*)result = *(long*)vector;
        return result;
    }

    internal static unsafe void DestroyBdk(std.bdk* vector) {
        odf(vector);
    }

    /// <summary>
    /// Returns true when the stored addresses differ.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsSameIteratorBdl(std.bdl* iterator, std.bdl* _Right) {
        return (byte)((byte)(*(long*)iterator == *(long*)_Right ? 1 : 0) == 0 ? 1 : 0) != 0;
    }

    /// <summary>
    /// Advances by 8 bytes, one IDXGIOutput* slot.
    /// </summary>
    internal static unsafe std.bdl* AdvanceIteratorBdl(std.bdl* iterator) {
        *(long*)iterator = *(long*)iterator + 8L;
        return iterator;
    }

    /// <summary>
    /// Returns the slot address, not the interface pointer stored in it.
    /// </summary>
    internal static unsafe IDXGIOutput** GetOutputBdl(std.bdl* iterator) {
        return (IDXGIOutput**)*(long*)iterator;
    }

    /// <summary>
    /// Copies the vector's first field into a bdn iterator.
    /// </summary>
    internal static unsafe std.bdn* CopyIteratorBdm(std.bdm* vector, std.bdn* result) {
        *(long*)result = *(long*)vector;
        return result;
    }

    internal static unsafe void DestroyBdm(std.bdm* vector) {
        odi(vector);
    }

    /// <summary>
    /// Reads the vector's first field as the address of the first IMFActivate* slot. It is null
    /// when that field is zero.
    /// </summary>
    internal static unsafe IMFActivate** GetActivateBcw(std.bcw* vector) {
        return (IMFActivate**)*(long*)vector;
    }

    internal static unsafe void DestroyBcw(std.bcw* vector) {
        odk(vector);
    }

    /// <summary>
    /// Returns true when the stored addresses differ.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsSameIteratorBdo(std.bdo* iterator, std.bdo* _Right) {
        return (byte)((byte)(*(long*)iterator == *(long*)_Right ? 1 : 0) == 0 ? 1 : 0) != 0;
    }

    /// <summary>
    /// Advances by 8 bytes, one RECORDING_OVERLAY* slot.
    /// </summary>
    internal static unsafe std.bdo* AdvanceIteratorBdo(std.bdo* iterator) {
        *(long*)iterator = *(long*)iterator + 8L;
        return iterator;
    }

    /// <summary>
    /// Returns the slot address, so a write through it replaces the stored overlay pointer.
    /// </summary>
    internal static unsafe RECORDING_OVERLAY** GetOverlayBdo(std.bdo* iterator) {
        return (RECORDING_OVERLAY**)*(long*)iterator;
    }

    /// <summary>
    /// Closes the stored handle only when it is nonzero, then zeroes the field. A second call
    /// therefore sees zero and does nothing.
    /// </summary>
    internal static unsafe void CloseHandleAyl(winrt.ayl* handle) {
        void* value = (void*)*(long*)handle;
        if (value != null) {
            WINRT_IMPL_CloseHandle(value);
            *(long*)handle = 0L;
        }
    }

    /// <summary>
    /// Calls ogd only when the stored pointer is nonzero. This method does not zero the field
    /// itself.
    /// </summary>
    internal static unsafe void ReleaseComAyc(winrt.ayc* pointer) {
        if (*(long*)pointer != 0L) {
            ogd(pointer);
        }
    }

    /// <summary>
    /// Returns true when the stored pointer is nonzero, the same test FreeStringAye applies before
    /// freeing.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HasValueAye(winrt.aye* value) {
        return *(long*)value != 0L;
    }

    /// <summary>
    /// Frees the stored string through WINRT_IMPL_SysFreeString only when it is non-null, then
    /// zeroes the field. A repeated call therefore frees nothing twice.
    /// </summary>
    internal static unsafe void FreeStringAye(winrt.aye* value) {
        char* text = (char*)*(long*)value;
        if (text != null) {
            WINRT_IMPL_SysFreeString(text);
            *(long*)value = 0L;
        }
    }

    /// <summary>
    /// Reads the stored header pointer, which is null exactly when HasValueAxu returns false.
    /// </summary>
    internal static unsafe winrt.impl.hstring_header* GetHStringHeaderAxu(winrt.axu* value) {
        return (winrt.impl.hstring_header*)*(long*)value;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HasValueAxu(winrt.axu* value) {
        return *(long*)value != 0L;
    }

    internal static unsafe void ResetAxu(winrt.axu* value) {
        nzp(value);
    }

    /// <summary>
    /// Overwrites the stored header pointer and returns target. The previous pointer is neither
    /// released nor reset here, so whatever was stored is dropped unless ResetAxu ran first.
    /// </summary>
    internal static unsafe winrt.axu* SetHStringHeaderAxu(winrt.axu* target, winrt.impl.hstring_header* value) {
        *(long*)target = (long)value;
        return target;
    }

    /// <summary>
    /// Turns the integer stored in root back into a GCHandle and casts its Target. A handle still
    /// holding null, as AllocGcHandle leaves it, returns null. A target of another type makes the
    /// cast throw InvalidCastException. This works only between AllocGcHandle and FreeGcHandle.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe CaptureScreenLib.ManagedStreamWrapper GetManagedStreamWrapper(bek* root) {
        System.IntPtr pointer = new System.IntPtr(*(long*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)pointer;
        return (CaptureScreenLib.ManagedStreamWrapper)handle.Target;
    }

    /// <summary>
    /// Replaces only the object the existing handle refers to. The handle value in root stays the
    /// same, so one allocation can carry successive wrappers.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe bek* SetManagedStreamWrapper(bek* root, CaptureScreenLib.ManagedStreamWrapper t) {
        System.IntPtr pointer = new System.IntPtr(*(long*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)pointer;
        handle.Target = (object)t;
        return root;
    }

    /// <summary>
    /// Frees the handle so its target is no longer kept reachable by it, then zeroes root. A second
    /// call would convert zero, which GCHandle rejects with InvalidOperationException.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void FreeGcHandle(bek* root) {
        System.IntPtr pointer = new System.IntPtr(*(long*)root);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)pointer;
        handle.Free();
        *(long*)root = 0L;
    }

    /// <summary>
    /// Allocates a normal GCHandle with a null target and stores its integer value in root. The
    /// required order is AllocGcHandle once, then SetManagedStreamWrapper and
    /// GetManagedStreamWrapper any number of times, then FreeGcHandle once. The handle keeps its
    /// target reachable until it is freed.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe bek* AllocGcHandle(bek* root) {
        System.IntPtr pointer = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc((object)null);
        *(long*)root = (long)pointer.ToPointer();
        return root;
    }

    /// <summary>
    /// Returns true when the two stored addresses differ.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsSameIteratorNw(std.nw* iterator, std.nw* _Right) {
        return (byte)((byte)(*(long*)iterator == *(long*)_Right ? 1 : 0) == 0 ? 1 : 0) != 0;
    }

    /// <summary>
    /// Returns true only when both stored addresses are equal. This is the exact opposite of
    /// IsSameIteratorNw for the same pair.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsLessIteratorNw(std.nw* iterator, std.nw* _Right) {
        return (byte)(*(long*)iterator == *(long*)_Right ? 1 : 0) != 0;
    }

    /// <summary>
    /// Advances by 232 bytes per RECORDING_OVERLAY element. For example, 4096 becomes 4328.
    /// </summary>
    internal static unsafe std.nw* AdvanceIteratorNw(std.nw* iterator) {
        *(long*)iterator = *(long*)iterator + 232L;
        return iterator;
    }

    /// <summary>
    /// Returns the stored address as the current overlay element.
    /// </summary>
    internal static unsafe RECORDING_OVERLAY* GetOverlayNw(std.nw* iterator) {
        return (RECORDING_OVERLAY*)*(long*)iterator;
    }

    /// <summary>
    /// Copies the vector's first field into an ny iterator.
    /// </summary>
    internal static unsafe std.ny* CopyIteratorNx(std.nx* vector, std.ny* result) {
        *(long*)result = *(long*)vector;
        return result;
    }

    /// <summary>
    /// Passes the vector, the result slot, the position and the value to ojf, which fills result.
    /// Result is returned so the caller can use the new iterator at once. _Where is taken by value,
    /// so the caller's iterator is untouched.
    /// </summary>
    internal static unsafe std.ny* InsertOverlayNx(std.nx* vector, std.ny* result, std.nw _Where, RECORDING_OVERLAY* _Val) {
        ojf(vector, result, _Where, _Val);
        return result;
    }

    /// <summary>
    /// Passes the vector to odz.
    /// </summary>
    internal static unsafe void DestroyNx(std.nx* vector) {
        odz(vector);
    }

    /// <summary>
    /// Returns true when the two stored addresses differ.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsSameIteratorNz(std.nz* iterator, std.nz* _Right) {
        return (byte)((byte)(*(long*)iterator == *(long*)_Right ? 1 : 0) == 0 ? 1 : 0) != 0;
    }

    /// <summary>
    /// Returns true only when the addresses are equal, the opposite of IsSameIteratorNz.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsLessIteratorNz(std.nz* iterator, std.nz* _Right) {
        return (byte)(*(long*)iterator == *(long*)_Right ? 1 : 0) != 0;
    }

    /// <summary>
    /// Advances by 168 bytes per RECORDING_SOURCE element. For example, 4096 becomes 4264.
    /// </summary>
    internal static unsafe std.nz* AdvanceIteratorNz(std.nz* iterator) {
        *(long*)iterator = *(long*)iterator + 168L;
        return iterator;
    }

    internal static unsafe RECORDING_SOURCE* GetSourceNz(std.nz* iterator) {
        return (RECORDING_SOURCE*)*(long*)iterator;
    }

    /// <summary>
    /// Copies the vector's first field into an ob iterator.
    /// </summary>
    internal static unsafe std.ob* CopyIteratorOa(std.oa* vector, std.ob* result) {
        *(long*)result = *(long*)vector;
        return result;
    }

    /// <summary>
    /// Delegates to ojl with the result slot and returns result, following the same pattern as
    /// InsertOverlayNx.
    /// </summary>
    internal static unsafe std.ob* InsertSourceOa(std.oa* vector, std.ob* result, std.nz _Where, RECORDING_SOURCE* _Val) {
        ojl(vector, result, _Where, _Val);
        return result;
    }

    internal static unsafe void DestroyOa(std.oa* vector) {
        oed(vector);
    }

    /// <summary>
    /// Returns true when the two stored addresses differ.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsSameIteratorOc(std.oc* iterator, std.oc* _Right) {
        return (byte)((byte)(*(long*)iterator == *(long*)_Right ? 1 : 0) == 0 ? 1 : 0) != 0;
    }

    /// <summary>
    /// Advances by 8 bytes, one RECORDING_SOURCE* slot.
    /// </summary>
    internal static unsafe std.oc* AdvanceIteratorOc(std.oc* iterator) {
        *(long*)iterator = *(long*)iterator + 8L;
        return iterator;
    }

    /// <summary>
    /// Returns the slot address rather than the source pointer held in it.
    /// </summary>
    internal static unsafe RECORDING_SOURCE** GetSourcePointerOc(std.oc* iterator) {
        return (RECORDING_SOURCE**)*(long*)iterator;
    }

    /// <summary>
    /// Copies the vector's first field into a bel iterator.
    /// </summary>
    internal static unsafe std.bel* CopyIteratorOd(std.od* vector, std.bel* result) {
        *(long*)result = *(long*)vector;
        return result;
    }

    /// <summary>
    /// Forwards the overlay slot pointer to ojs.
    /// </summary>
    internal static unsafe void SetOverlayOd(std.od* vector, RECORDING_OVERLAY** _Val) {
        ojs(vector, _Val);
    }

    internal static unsafe void ClearOd(std.od* vector) {
        mst(vector);
    }

    /// <summary>
    /// Copies the vector's first field into an of iterator.
    /// </summary>
    internal static unsafe std.of* CopyIteratorOe(std.oe* vector, std.of* result) {
        *(long*)result = *(long*)vector;
        return result;
    }

    /// <summary>
    /// Forwards the source slot pointer to ojv.
    /// </summary>
    internal static unsafe void SetSourceOe(std.oe* vector, RECORDING_SOURCE** _Val) {
        ojv(vector, _Val);
    }

    internal static unsafe void ClearOe(std.oe* vector) {
        msw(vector);
    }

    /// <summary>
    /// Subtracts by adding the negated operand, so an _Operand of 3 passes -3. In an unchecked
    /// context, negating int.MinValue gives int.MinValue. Adding that produces the same bits as
    /// subtracting it, so the wrapped result still matches subtraction.
    /// </summary>
    internal static unsafe int AtomicFetchSubtract(std.lr* atomic, int _Operand, std.memory_order _Order) {
        return AtomicFetchAdd((std.ls*)atomic, -_Operand, _Order);
    }

    /// <summary>
    /// Reads the first field as a Recording_Effect pointer without changing ownership.
    /// </summary>
    internal static unsafe Recording_Effect* GetEffectPz(std.pz* pointer) {
        return (Recording_Effect*)*(long*)pointer;
    }

    /// <summary>
    /// Zeroes the field without releasing the earlier value.
    /// </summary>
    internal static unsafe ATL.ll* ResetLl(ATL.ll* pointer) {
        *(long*)pointer = 0L;
        return pointer;
    }

    /// <summary>
    /// Zeroes the field without releasing the earlier value.
    /// </summary>
    internal static unsafe ATL.li* ResetLi(ATL.li* pointer) {
        *(long*)pointer = 0L;
        return pointer;
    }

    /// <summary>
    /// Returns at once when both pointers name the same object, so mum never runs on the object muq
    /// is about to read. Otherwise mum runs on target first, then muq copies from _Right, and
    /// target is returned for chaining.
    /// </summary>
    internal static unsafe std.ht* AssignHt(std.ht* target, std.ht* _Right) {
        if (target == _Right) {
            return target;
        }
        mum(target);
        muq(target, _Right);
        return target;
    }

    /// <summary>
    /// Uses the same self-assignment guard and order as AssignHt, with muv run before mux.
    /// </summary>
    internal static unsafe std.ju* AssignJu(std.ju* target, std.ju* _Right) {
        if (target == _Right) {
            return target;
        }
        muv(target);
        mux(target, _Right);
        return target;
    }

    /// <summary>
    /// Returns its argument unchanged.
    /// </summary>
    internal static unsafe std.tp* GetTp(std.tp* value) {
        return value;
    }

    /// <summary>
    /// Stores only the node address and ignores the container argument. No link to the owning
    /// container is recorded.
    /// </summary>
    internal static unsafe std.bdc* ConstructIteratorBdc(std.bdc* iterator, IMFMediaType** node, std._Container_base0* container) {
        *(long*)iterator = (long)node;
        return iterator;
    }

    /// <summary>
    /// Stores only the node address, ignoring the container.
    /// </summary>
    internal static unsafe std.bdi* ConstructIteratorBdi(std.bdi* iterator, std.bdg* node, std._Container_base0* container) {
        *(long*)iterator = (long)node;
        return iterator;
    }

    /// <summary>
    /// Stores only the node address, ignoring the container.
    /// </summary>
    internal static unsafe std.bdn* ConstructIteratorBdn(std.bdn* iterator, IDXGIOutput** node, std._Container_base0* container) {
        *(long*)iterator = (long)node;
        return iterator;
    }

    /// <summary>
    /// Stores the element address, ignoring the container.
    /// </summary>
    internal static unsafe std.ny* ConstructIteratorNy(std.ny* iterator, RECORDING_OVERLAY* node, std._Container_base0* container) {
        *(long*)iterator = (long)node;
        return iterator;
    }

    /// <summary>
    /// Stores the element address, ignoring the container.
    /// </summary>
    internal static unsafe std.ob* ConstructIteratorOb(std.ob* iterator, RECORDING_SOURCE* node, std._Container_base0* container) {
        *(long*)iterator = (long)node;
        return iterator;
    }

    /// <summary>
    /// Stores the slot address, ignoring the container.
    /// </summary>
    internal static unsafe std.bel* ConstructIteratorBel(std.bel* iterator, RECORDING_OVERLAY** node, std._Container_base0* container) {
        *(long*)iterator = (long)node;
        return iterator;
    }

    /// <summary>
    /// Stores the slot address, ignoring the container.
    /// </summary>
    internal static unsafe std.of* ConstructIteratorOf(std.of* iterator, RECORDING_SOURCE** node, std._Container_base0* container) {
        *(long*)iterator = (long)node;
        return iterator;
    }

    /// <summary>
    /// Returns true when the two stored addresses differ.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsSameIteratorBes(std.bes* iterator, std.bes* _Right) {
        return (byte)((byte)(*(long*)iterator == *(long*)_Right ? 1 : 0) == 0 ? 1 : 0) != 0;
    }

    /// <summary>
    /// Advances by 8 bytes, one IMFActivate* slot.
    /// </summary>
    internal static unsafe std.bes* AdvanceIteratorBes(std.bes* iterator) {
        *(long*)iterator = *(long*)iterator + 8L;
        return iterator;
    }

    /// <summary>
    /// Returns the slot address, not the activation object pointer stored in it.
    /// </summary>
    internal static unsafe IMFActivate** GetActivatePointerBes(std.bes* iterator) {
        return (IMFActivate**)*(long*)iterator;
    }

    /// <summary>
    /// Returns true only when the two stored addresses are equal, the opposite of
    /// IsSameIteratorBcz.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsDifferentIteratorBcz(std.bcz* iterator, std.bcz* _Right) {
        return (byte)(*(long*)iterator == *(long*)_Right ? 1 : 0) != 0;
    }

    /// <summary>
    /// Behaves like ConstructIteratorBdc: it stores _Parg and ignores _Pvector.
    /// </summary>
    internal static unsafe std.bcz* ConstructIteratorBczFromNode(std.bcz* iterator, IMFMediaType** _Parg, std._Container_base0* _Pvector) {
        *(long*)iterator = (long)_Parg;
        return iterator;
    }

    /// <summary>
    /// Zeroes the field without releasing the earlier value.
    /// </summary>
    internal static unsafe ATL.bda* ResetBda(ATL.bda* pointer) {
        *(long*)pointer = 0L;
        return pointer;
    }

    /// <summary>
    /// Reinterprets the vector address as bet without reading or copying data. CastAvfToBetAlt
    /// returns the identical pointer.
    /// </summary>
    internal static unsafe std.bet* CastAvfToBet(std.avf* vector) {
        return (std.bet*)vector;
    }

    internal static unsafe std.bet* CastAvfToBetAlt(std.avf* vector) {
        return (std.bet*)vector;
    }

    /// <summary>
    /// Returns the first argument and ignores _Al.
    /// </summary>
    internal static unsafe std.bet* SelectAllocatorBet(std.bet* allocator, std.bet* _Al) {
        return allocator;
    }

    /// <summary>
    /// Returns true only when the stored addresses are equal.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsDifferentIteratorBdf(std.bdf* iterator, std.bdf* _Right) {
        return (byte)(*(long*)iterator == *(long*)_Right ? 1 : 0) != 0;
    }

    /// <summary>
    /// Stores _Parg and ignores _Pvector.
    /// </summary>
    internal static unsafe std.bdf* ConstructIteratorBdfFromNode(std.bdf* iterator, std.bdg* _Parg, std._Container_base0* _Pvector) {
        *(long*)iterator = (long)_Parg;
        return iterator;
    }

    /// <summary>
    /// Reinterprets the address only. The Alt variant returns the same pointer.
    /// </summary>
    internal static unsafe std.bev* CastBcvToBev(std.bcv* vector) {
        return (std.bev*)vector;
    }

    internal static unsafe std.bev* CastBcvToBevAlt(std.bcv* vector) {
        return (std.bev*)vector;
    }

    /// <summary>
    /// Returns the first argument and ignores _Al.
    /// </summary>
    internal static unsafe std.bev* SelectAllocatorBev(std.bev* allocator, std.bev* _Al) {
        return allocator;
    }

    /// <summary>
    /// Returns true only when the stored addresses are equal.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsDifferentIteratorBdj(std.bdj* iterator, std.bdj* _Right) {
        return (byte)(*(long*)iterator == *(long*)_Right ? 1 : 0) != 0;
    }

    /// <summary>
    /// Stores the Window address and ignores _Pvector.
    /// </summary>
    internal static unsafe std.bdj* ConstructIteratorBdjFromWindow(std.bdj* iterator, CaptureScreenLib.Window* _Parg, std._Container_base0* _Pvector) {
        *(long*)iterator = (long)_Parg;
        return iterator;
    }

    /// <summary>
    /// Returns true only when the stored addresses are equal.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsDifferentIteratorBdl(std.bdl* iterator, std.bdl* _Right) {
        return (byte)(*(long*)iterator == *(long*)_Right ? 1 : 0) != 0;
    }

    /// <summary>
    /// Stores the slot address and ignores _Pvector.
    /// </summary>
    internal static unsafe std.bdl* ConstructIteratorBdlFromOutput(std.bdl* iterator, IDXGIOutput** _Parg, std._Container_base0* _Pvector) {
        *(long*)iterator = (long)_Parg;
        return iterator;
    }

    /// <summary>
    /// Reinterprets the vector address as an ActivateBuffer without copying data.
    /// </summary>
    internal static unsafe std.ActivateBuffer* CastBcwToBex(std.bcw* vector) {
        return (std.ActivateBuffer*)vector;
    }

    internal static unsafe std.ActivateBuffer* CastBcwToBexAlt(std.bcw* vector) {
        return (std.ActivateBuffer*)vector;
    }

    /// <summary>
    /// Copies the vector's first field into a bey iterator.
    /// </summary>
    internal static unsafe std.bey* CopyIteratorBcw(std.bcw* vector, std.bey* result) {
        *(long*)result = *(long*)vector;
        return result;
    }

    /// <summary>
    /// Returns the first argument and ignores _Al.
    /// </summary>
    internal static unsafe std.ActivateBuffer* SelectAllocatorBex(std.ActivateBuffer* allocator, std.ActivateBuffer* _Al) {
        return allocator;
    }

    /// <summary>
    /// Returns true only when the stored addresses are equal.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsDifferentIteratorBdo(std.bdo* iterator, std.bdo* _Right) {
        return (byte)(*(long*)iterator == *(long*)_Right ? 1 : 0) != 0;
    }

    /// <summary>
    /// Stores the slot address and ignores _Pvector.
    /// </summary>
    internal static unsafe std.bdo* ConstructIteratorBdoFromOverlay(std.bdo* iterator, RECORDING_OVERLAY** _Parg, std._Container_base0* _Pvector) {
        *(long*)iterator = (long)_Parg;
        return iterator;
    }

    /// <summary>
    /// Has the same body as CloseHandleAyl: it closes the handle only if nonzero, then zeroes it.
    /// </summary>
    internal static unsafe void CloseHandleAylAlt(winrt.ayl* handle) {
        void* value = (void*)*(long*)handle;
        if (value != null) {
            WINRT_IMPL_CloseHandle(value);
            *(long*)handle = 0L;
        }
    }

    /// <summary>
    /// Has the same body as ReleaseComAyc: it calls ogd only for a nonzero pointer.
    /// </summary>
    internal static unsafe void ReleaseComAycAlt(winrt.ayc* pointer) {
        if (*(long*)pointer != 0L) {
            ogd(pointer);
        }
    }

    /// <summary>
    /// Has the same body as FreeStringAye: it frees the string only if non-null, then zeroes the
    /// field.
    /// </summary>
    internal static unsafe void FreeStringAyeAlt(winrt.aye* value) {
        char* text = (char*)*(long*)value;
        if (text != null) {
            WINRT_IMPL_SysFreeString(text);
            *(long*)value = 0L;
        }
    }

    /// <summary>
    /// The body is empty, so neither iterator is checked or changed.
    /// </summary>
    internal static unsafe void ValidateIteratorNw(std.nw* iterator, std.nw* _Right) {
    }

    /// <summary>
    /// Stores the overlay element address and ignores _Pvector.
    /// </summary>
    internal static unsafe std.nw* ConstructIteratorNwFromOverlay(std.nw* iterator, RECORDING_OVERLAY* _Parg, std._Container_base0* _Pvector) {
        *(long*)iterator = (long)_Parg;
        return iterator;
    }

    /// <summary>
    /// Reinterprets the vector address as an OverlayIterator without reading it.
    /// </summary>
    internal static unsafe std.OverlayIterator* CastNxToWt(std.nx* vector) {
        return (std.OverlayIterator*)vector;
    }

    /// <summary>
    /// The body is empty, so neither iterator is checked or changed.
    /// </summary>
    internal static unsafe void ValidateIteratorNz(std.nz* iterator, std.nz* _Right) {
    }

    /// <summary>
    /// Stores the source element address and ignores _Pvector.
    /// </summary>
    internal static unsafe std.nz* ConstructIteratorNzFromSource(std.nz* iterator, RECORDING_SOURCE* _Parg, std._Container_base0* _Pvector) {
        *(long*)iterator = (long)_Parg;
        return iterator;
    }

    /// <summary>
    /// Reinterprets the vector address as a SourceIterator without reading it.
    /// </summary>
    internal static unsafe std.SourceIterator* CastOaToWu(std.oa* vector) {
        return (std.SourceIterator*)vector;
    }

    /// <summary>
    /// Returns true only when the stored addresses are equal.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsDifferentIteratorOc(std.oc* iterator, std.oc* _Right) {
        return (byte)(*(long*)iterator == *(long*)_Right ? 1 : 0) != 0;
    }

    /// <summary>
    /// Stores the slot address and ignores _Pvector.
    /// </summary>
    internal static unsafe std.oc* ConstructIteratorOcFromSource(std.oc* iterator, RECORDING_SOURCE** _Parg, std._Container_base0* _Pvector) {
        *(long*)iterator = (long)_Parg;
        return iterator;
    }

    /// <summary>
    /// Returns -_Value. In an unchecked context, int.MinValue comes back as int.MinValue.
    /// </summary>
    internal static int NegateInt(int _Value) {
        return -_Value;
    }

    /// <summary>
    /// Reads the stored display control pointer without changing its reference count.
    /// </summary>
    internal static unsafe IMFVideoDisplayControl* GetDisplayControlQa(ATL.qa* pointer) {
        return (IMFVideoDisplayControl*)*(long*)pointer;
    }

    /// <summary>
    /// Exchanges the two stored pointers through a temporary. No reference counting is done, so
    /// each reference simply moves to the other wrapper. Swapping a wrapper with itself leaves it
    /// unchanged.
    /// </summary>
    internal static unsafe void SwapQa(ATL.qa* pointer, ATL.qa* other) {
        IMFVideoDisplayControl* previous = (IMFVideoDisplayControl*)*(long*)pointer;
        *(long*)pointer = *(long*)other;
        *(long*)other = (long)previous;
    }

    /// <summary>
    /// Zeroes the field without releasing the earlier value.
    /// </summary>
    internal static unsafe ATL.qa* ResetQa(ATL.qa* pointer) {
        *(long*)pointer = 0L;
        return pointer;
    }

    /// <summary>
    /// Reads the stored attributes pointer without changing its reference count.
    /// </summary>
    internal static unsafe IMFAttributes* GetAttributesQf(ATL.qf* pointer) {
        return (IMFAttributes*)*(long*)pointer;
    }

    /// <summary>
    /// Performs the same three-step exchange as SwapQa, with no reference counting.
    /// </summary>
    internal static unsafe void SwapQf(ATL.qf* pointer, ATL.qf* other) {
        IMFAttributes* previous = (IMFAttributes*)*(long*)pointer;
        *(long*)pointer = *(long*)other;
        *(long*)other = (long)previous;
    }

    /// <summary>
    /// Zeroes the field without releasing the earlier value.
    /// </summary>
    internal static unsafe ATL.qf* ResetQf(ATL.qf* pointer) {
        *(long*)pointer = 0L;
        return pointer;
    }

    /// <summary>
    /// Returns target as it is. Nothing is read from source, so this assignment transfers no state.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.bet* AssignBet(std.bet* target, std.bet* source) {
        return target;
    }

    /// <summary>
    /// Returns target as it is, reading nothing from source.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.bev* AssignBev(std.bev* target, std.bev* source) {
        return target;
    }

    /// <summary>
    /// Stores the slot address and ignores the container.
    /// </summary>
    internal static unsafe std.bey* ConstructIteratorBey(std.bey* iterator, IMFActivate** node, std._Container_base0* container) {
        *(long*)iterator = (long)node;
        return iterator;
    }

    /// <summary>
    /// Returns target as it is, reading nothing from source.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.ActivateBuffer* AssignBex(std.ActivateBuffer* target, std.ActivateBuffer* source) {
        return target;
    }

    /// <summary>
    /// Returns true only when the stored addresses are equal.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsDifferentIteratorBes(std.bes* iterator, std.bes* _Right) {
        return (byte)(*(long*)iterator == *(long*)_Right ? 1 : 0) != 0;
    }

    /// <summary>
    /// Stores the slot address and ignores _Pvector.
    /// </summary>
    internal static unsafe std.bes* ConstructIteratorBesFromActivate(std.bes* iterator, IMFActivate** _Parg, std._Container_base0* _Pvector) {
        *(long*)iterator = (long)_Parg;
        return iterator;
    }

    internal static unsafe void ValidateIteratorBcz(std.bcz* iterator, std.bcz* _Right) {
    }

    /// <summary>
    /// Reinterprets the address only. The Alt variant below returns the same pointer.
    /// </summary>
    internal static unsafe std.bet* CastBfkToBet(std.bfk* value) {
        return (std.bet*)value;
    }

    internal static unsafe std.bet* CastBfkToBetAlt(std.bfk* value) {
        return (std.bet*)value;
    }

    internal static unsafe void ValidateIteratorBdf(std.bdf* iterator, std.bdf* _Right) {
    }

    internal static unsafe std.bfl* CastBdhToBfl(std.bdh* vector) {
        return (std.bfl*)vector;
    }

    internal static unsafe std.bev* CastBfmToBev(std.bfm* value) {
        return (std.bev*)value;
    }

    internal static unsafe std.bev* CastBfmToBevAlt(std.bfm* value) {
        return (std.bev*)value;
    }

    internal static unsafe void ValidateIteratorBdj(std.bdj* iterator, std.bdj* _Right) {
    }

    internal static unsafe std.bfn* CastBdkToBfn(std.bdk* vector) {
        return (std.bfn*)vector;
    }

    internal static unsafe void ValidateIteratorBdl(std.bdl* iterator, std.bdl* _Right) {
    }

    internal static unsafe std.bfo* CastBdmToBfo(std.bdm* vector) {
        return (std.bfo*)vector;
    }

    internal static unsafe std.ActivateBuffer* CastBfpToBex(std.bfp* value) {
        return (std.ActivateBuffer*)value;
    }

    internal static unsafe std.ActivateBuffer* CastBfpToBexAlt(std.bfp* value) {
        return (std.ActivateBuffer*)value;
    }

    internal static unsafe void ValidateIteratorBdo(std.bdo* iterator, std.bdo* _Right) {
    }

    /// <summary>
    /// Returns true when the stored handle is nonzero, the same test CloseHandleAyl applies.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HasHandleAyl(winrt.ayl* handle) {
        return *(long*)handle != 0L;
    }

    internal static unsafe std.OverlayIterator* CastXrToWt(std.xr* value) {
        return (std.OverlayIterator*)value;
    }

    internal static unsafe std.SourceIterator* CastXsToWu(std.xs* value) {
        return (std.SourceIterator*)value;
    }

    internal static unsafe void ValidateIteratorOc(std.oc* iterator, std.oc* _Right) {
    }

    /// <summary>
    /// Copies _Count bytes from _First2 to _First1 with memmove, which also handles overlapping
    /// ranges. It returns the destination, and a count of zero copies nothing.
    /// </summary>
    internal static unsafe sbyte* CopyMemory(sbyte* _First1, sbyte* _First2, ulong _Count) {
        memmove((void*)_First1, (void*)_First2, _Count);
        return _First1;
    }

    internal static unsafe void ValidateIteratorBes(std.bes* iterator, std.bes* _Right) {
    }

    internal static unsafe std.bfl* CastBfqToBfl(std.bfq* value) {
        return (std.bfl*)value;
    }

    internal static unsafe std.bfn* CastBfrToBfn(std.bfr* value) {
        return (std.bfn*)value;
    }

    internal static unsafe std.bfo* CastBfsToBfo(std.bfs* value) {
        return (std.bfo*)value;
    }

    /// <summary>
    /// Checks for overflow before adding. If the room above tLeft, which is ulong.MaxValue - tLeft,
    /// is smaller than tRight, it returns -2147024362 and leaves *ptResult untouched. For example,
    /// with tLeft = MaxValue - 5, a tRight of 6 fails, while 5 stores MaxValue and returns 0. The
    /// long cast keeps the same 64 bits.
    /// </summary>
    internal static unsafe int TryAddUInt64(ulong* ptResult, ulong tLeft, ulong tRight) {
        if (ulong.MaxValue - tLeft < tRight) {
            return -2147024362;
        }
        *(long*)ptResult = (long)(tLeft + tRight);
        return 0;
    }

    /// <summary>
    /// Sign-extends the int into the 64-bit count, so -5 stays -5.
    /// </summary>
    internal static unsafe std.chrono.aaa* AssignDurationFromInt(std.chrono.aaa* duration, int* _Val) {
        *(long*)duration = *_Val;
        return duration;
    }

    /// <summary>
    /// Reads the 32 bits as an int, converts them to uint, and then zero-extends them. A stored
    /// 0xFFFFFFFF therefore becomes 4294967295 and never turns negative.
    /// </summary>
    internal static unsafe std.chrono.aaa* AssignDurationFromUInt(std.chrono.aaa* duration, uint* _Val) {
        *(ulong*)duration = (uint)(*(int*)_Val);
        return duration;
    }

    /// <summary>
    /// Handles a zero tLeft first, which gives 0 and keeps the later division from dividing by
    /// zero. Otherwise the product fits only when tRight is at most MaxValue / tLeft, using integer
    /// division. For example, with tLeft = 2^32 the limit is 2^32 - 1: that tRight stores 2^64 -
    /// 2^32, while 2^32 returns -2147024362 and writes nothing.
    /// </summary>
    internal static unsafe int TryMultiplyUInt64(ulong* ptResult, ulong tLeft, ulong tRight) {
        if (tLeft == 0ul) {
            *ptResult = 0ul;
            return 0;
        }
        if (ulong.MaxValue / tLeft < tRight) {
            return -2147024362;
        }
        *ptResult = tLeft * tRight;
        return 0;
    }

    /// <summary>
    /// For a non-negative tLeft, it fails when tRight exceeds int.MaxValue - tLeft. For example,
    /// tLeft 2147483000 leaves room of 647: a tRight of 647 stores int.MaxValue, while 648 returns
    /// -2147024362 and writes nothing. Only the upper limit is tested here.
    /// </summary>
    internal static unsafe int TryAddInt32(int* ptResult, int tLeft, int tRight) {
        if (int.MaxValue - tLeft < tRight) {
            return -2147024362;
        }
        *ptResult = tLeft + tRight;
        return 0;
    }

    /// <summary>
    /// Rounds n up to a multiple of nAlign, which must be a power of two. It adds nAlign - 1 and
    /// then clears the low bits with ~(nAlign - 1); addition binds tighter than &amp;. For example,
    /// n 13 with nAlign 8 gives 20 &amp; ~7 = 16, and n 16 gives 23 &amp; ~7 = 16, so an aligned
    /// value stays put. An nAlign of 0 makes the mask 0 and the result 0.
    /// </summary>
    internal static int AlignUp(int n, uint nAlign) {
        return n + (int)nAlign - 1 & ~((int)nAlign - 1);
    }

    /// <summary>
    /// Applies the same room check as TryAddUInt64 in 32 bits. With tLeft = uint.MaxValue - 1, a
    /// tRight of 1 stores uint.MaxValue and 2 fails. The int cast writes the same 32 bits.
    /// </summary>
    internal static unsafe int TryAddUInt32(uint* ptResult, uint tLeft, uint tRight) {
        if (uint.MaxValue - tLeft < tRight) {
            return -2147024362;
        }
        *(int*)ptResult = (int)(tLeft + tRight);
        return 0;
    }

    /// <summary>
    /// Reads the first field as a MOUSE_OPTIONS pointer. It is null when the field is zero.
    /// </summary>
    internal static unsafe MOUSE_OPTIONS* GetMouseOptions(std.pn* pointer) {
        return (MOUSE_OPTIONS*)*(long*)pointer;
    }

    /// <summary>
    /// Reads the first field as a KEYBOARD_OPTIONS pointer. It is null when the field is zero.
    /// </summary>
    internal static unsafe KEYBOARD_OPTIONS* GetKeyboardOptions(std.oy* pointer) {
        return (KEYBOARD_OPTIONS*)*(long*)pointer;
    }

    /// <summary>
    /// Reads the first field as an OUTPUT_OPTIONS pointer. It is null when the field is zero.
    /// </summary>
    internal static unsafe OUTPUT_OPTIONS* GetOutputOptions(std.pd* pointer) {
        return (OUTPUT_OPTIONS*)*(long*)pointer;
    }

    /// <summary>
    /// Performs the same read as GetEffectPz on a different wrapper type.
    /// </summary>
    internal static unsafe Recording_Effect* GetEffectPy(std.py* pointer) {
        return (Recording_Effect*)*(long*)pointer;
    }

    /// <summary>
    /// The is test returns false for a null source and true for any subclass of
    /// WindowRecordingSource as well. The type tests below behave the same way.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsWindowRecordingSource(CaptureScreenLib.RecordingSourceBase source) {
        return source is CaptureScreenLib.WindowRecordingSource;
    }

    /// <summary>
    /// Returns false for null, and true for DisplayRecordingSource or a subclass of it.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsDisplayRecordingSource(CaptureScreenLib.RecordingSourceBase source) {
        return source is CaptureScreenLib.DisplayRecordingSource;
    }

    /// <summary>
    /// Returns false for null, and true for VideoRecordingSource or a subclass of it.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsVideoRecordingSource(CaptureScreenLib.RecordingSourceBase source) {
        return source is CaptureScreenLib.VideoRecordingSource;
    }

    /// <summary>
    /// Returns false for null, and true for VideoCaptureRecordingSource or a subclass of it.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsVideoCaptureRecordingSource(CaptureScreenLib.RecordingSourceBase source) {
        return source is CaptureScreenLib.VideoCaptureRecordingSource;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsImageRecordingSource(CaptureScreenLib.RecordingSourceBase source) {
        return source is CaptureScreenLib.ImageRecordingSource;
    }

    /// <summary>
    /// The overlay checks follow the same rules: false for null, and true for the named type or its
    /// subclasses.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsVideoCaptureOverlay(CaptureScreenLib.RecordingOverlayBase overlay) {
        return overlay is CaptureScreenLib.VideoCaptureOverlay;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsImageOverlay(CaptureScreenLib.RecordingOverlayBase overlay) {
        return overlay is CaptureScreenLib.ImageOverlay;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsVideoOverlay(CaptureScreenLib.RecordingOverlayBase overlay) {
        return overlay is CaptureScreenLib.VideoOverlay;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsDisplayOverlay(CaptureScreenLib.RecordingOverlayBase overlay) {
        return overlay is CaptureScreenLib.DisplayOverlay;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsWindowOverlay(CaptureScreenLib.RecordingOverlayBase overlay) {
        return overlay is CaptureScreenLib.WindowOverlay;
    }

    /// <summary>
    /// Reads the iterator's stored address as the current source element. DerefSourceIteratorB
    /// performs the identical read.
    /// </summary>
    internal static unsafe RECORDING_SOURCE* DerefSourceIteratorA(std.ob* _It) {
        return (RECORDING_SOURCE*)*(long*)_It;
    }

    internal static unsafe RECORDING_SOURCE* DerefSourceIteratorB(std.ob* _It) {
        return (RECORDING_SOURCE*)*(long*)_It;
    }

    /// <summary>
    /// Reads the stored address as the current overlay element. The B variant is identical.
    /// </summary>
    internal static unsafe RECORDING_OVERLAY* DerefOverlayIteratorA(std.ny* _It) {
        return (RECORDING_OVERLAY*)*(long*)_It;
    }

    internal static unsafe RECORDING_OVERLAY* DerefOverlayIteratorB(std.ny* _It) {
        return (RECORDING_OVERLAY*)*(long*)_It;
    }

    /// <summary>
    /// Returns its argument unchanged.
    /// </summary>
    internal static unsafe std.bfv* IdentityBfv(std.bfv* _Val) {
        return _Val;
    }

    internal static unsafe std.bet* IdentityBet(std.bet* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Saves the old pointer in *_Val, writes *_New_val into it, and returns the old one. For
    /// example, A in *_Val and B in *_New_val leave B stored and return A. If both arguments alias
    /// the same storage, the value stays and is also returned.
    /// </summary>
    internal static unsafe IMFMediaType** ExchangeMediaTypePointer(IMFMediaType*** _Val, void** _New_val) {
        long previous = *(long*)_Val;
        *(long*)_Val = *(long*)_New_val;
        return (IMFMediaType**)previous;
    }

    internal static unsafe std.bfw* IdentityBfw(std.bfw* _Val) {
        return _Val;
    }

    internal static unsafe std.bev* IdentityBev(std.bev* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Performs the same exchange as ExchangeMediaTypePointer for a tagRECT pointer, returning the
    /// pointer that was replaced.
    /// </summary>
    internal static unsafe tagRECT* ExchangeRectPointer(tagRECT** _Val, void** _New_val) {
        long previous = *(long*)_Val;
        *(long*)_Val = *(long*)_New_val;
        return (tagRECT*)previous;
    }

    internal static unsafe std.bfx* IdentityBfx(std.bfx* _Val) {
        return _Val;
    }

    /// <summary>
    /// Returns its argument unchanged.
    /// </summary>
    internal static unsafe std.bfy* IdentityBfy(std.bfy* _Val) {
        return _Val;
    }
}
