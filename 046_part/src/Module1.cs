internal partial class Module1
{
    /// <summary>
    /// Returns _Where unchanged and allocates nothing, so the object is built in memory the caller
    /// already owns; the size and tag arguments are ignored.
    /// </summary>
    internal static unsafe void* PlacementNew(ulong __unnamed000, void* _Where, e.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    /// <summary>
    /// Has an empty body, so it releases nothing; the memory stays owned by whoever supplied it to
    /// PlacementNew.
    /// </summary>
    internal static unsafe void delete(void* A_0, void* A_1, e.__clr_placement_new_t A_2)
    {}

    /// <summary>
    /// Like PlacementNew, this hands back the caller's address; _Size is not checked against the
    /// space at _Where.
    /// </summary>
    internal static unsafe void* @new(ulong _Size, void* _Where)
    {
        return _Where;
    }

    /// <summary>
    /// Passes the exception_ptr to __ExceptionPtrDestroy, which is what releases whatever exception
    /// the slot refers to.
    /// </summary>
    internal static unsafe void mfe(std.exception_ptr* a)
    {
        __ExceptionPtrDestroy((void*)a);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.exception_ptr* mff(std.exception_ptr* a, std.exception_ptr* _Rhs)
    {
        // Lets __ExceptionPtrCopy fill a from _Rhs, then returns a so assignments can be chained.
        __ExceptionPtrCopy((void*)a, (void*)_Rhs);
        return a;
    }

    internal static long mfo()
    {
    // Returns the fixed value long.MaxValue and reads no state.
    return long.MaxValue;
    }

    internal static unsafe void* mfp(ulong _Bytes)
    {
        // Uses the one-argument @new overload, so unlike the two-argument form above this one
        // really allocates _Bytes.
        return @new(_Bytes);
    }

    internal static unsafe void mfr(std._Container_base0* a)
    {}

    internal static unsafe void mfs(std._Container_base0* a, std._Container_base0* A_0)
    {}

    internal static unsafe void mft(std._Container_base0* a, std._Fake_allocator* A_0)
    {}

    internal static unsafe void mfu(std._Iterator_base0* a, void* A_0)
    {}

    /// <summary>
    /// Always yields null, so callers asking an _Iterator_base0 for its container never get one.
    /// </summary>
    internal static unsafe std._Container_base0* mfv(std._Iterator_base0* a) => null;

    internal static unsafe std._Iterator_base12* mfx(std._Iterator_base12* a, std._Iterator_base12* _Right)
    {
        *(long*)a = *(long*)_Right;
        return a;
    }

    internal static unsafe std._Fake_proxy_ptr_impl* mfy(std._Fake_proxy_ptr_impl* a, std._Fake_allocator* A_0, std._Container_base0* A_1) => a;

    internal static unsafe void mfz(std._Fake_proxy_ptr_impl* a)
    {}

    internal static unsafe void mge(std._Ref_count_base* a)
    {}

    internal static unsafe void* mgj(std._Ref_count_base* a, type_info* A_0) => null;

    /// <summary>
    /// Uses the HRESULT_FROM_WIN32 layout: a value that is zero or negative as an int passes
    /// through, and any other code keeps its low 16 bits, gets facility 7 and the failure bit.
    /// </summary>
    internal static int HRESULT_FROM_WIN32(uint x)
    {
        uint hr;

        // The cast to int makes codes with the top bit set count as negative, so values that are
        // already HRESULTs are not wrapped a second time.
        if ((int)x <= 0)
        {
            hr = x;
        }
        else
        {
            // Example: x = 5 gives 5 | 0x70000 | 0x80000000 = 0x80070005. Bits above the low 16
            // are dropped, so 0x12345 becomes 0x80072345.
            hr = (x & 65535) | (7 << 16) | 2147483648U;
        }

        return (int)hr;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.jt* mgn(std.jt* a, std.jt* A_0) => a;

    internal static unsafe ATL.CAtlException* mgq(ATL.CAtlException* a, int hr)
    {
        *(int*)a = hr;
        return a;
    }

    internal static unsafe void mgt(ATL.CComCriticalSection* a)
    {}

    /// <summary>
    /// Returns 0 when psk succeeds; on failure it converts GetLastError into an HRESULT with the
    /// same rule as HRESULT_FROM_WIN32.
    /// </summary>
    internal static unsafe int mgu(ATL.CComCriticalSection* a)
    {
        uint dw;
        int hr = 0;

        // A return of 0 from psk counts as failure, and only then is GetLastError read, so the
        // error code still belongs to this call.
        if (psk((_RTL_CRITICAL_SECTION*)(a), 0u, 0u) == 0)
        {
            dw = GetLastError();
            uint hrValue;

            if ((int)dw <= 0)
            {
                hrValue = dw;
            }
            else
            {
                // Example: GetLastError of 8 gives 0x80070008, a negative int, so callers can test
                // the result with hr < 0.
                hrValue = (dw & 65535) | (7 << 16) | 2147483648U;
            }

            hr = (int)hrValue;
        }

        return hr;
    }

    internal static unsafe int mgv(ATL.CComCriticalSection* a)
    {
        // Releases the critical section's OS resources; the result is always 0 because
        // DeleteCriticalSection reports nothing.
        DeleteCriticalSection((_RTL_CRITICAL_SECTION*)(a));
        return 0;
    }

    /// <summary>
    /// Returns a new BSTR copy of the stored one, or null when none is stored; the caller owns the
    /// copy and the stored BSTR is left alone.
    /// </summary>
    internal static unsafe char* mhb(ATL.CComBSTR* a)
    {
        if (*(long*)(a) == 0)
        {
            return null;
        }
        else 
        {
            if (*(long*)(a) != 0)
            {
                // SysStringByteLen gives the length in bytes, so SysAllocStringByteLen copies the
                // exact bytes, including any embedded nulls or odd byte counts.
                uint len = SysStringByteLen(*(long*)(a));
                return SysAllocStringByteLen(*(long*)(a), len);
            }
            else 
            {
                return SysAllocStringByteLen(0L, 0);
            }
        }
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool mhc(ATL.CComBSTR* a) => *(long*)(a) == 0;

    /// <summary>
    /// Hands the result of VariantCopy straight back, so a negative HRESULT reaches the caller
    /// without being turned into an exception.
    /// </summary>
    internal static unsafe int mik(ATL.CComVariant* a, tagVARIANT* pSrc) => VariantCopy((tagVARIANT*)(a), pSrc);

    /// <summary>
    /// Move assignment: the pointer is read from h, h is zeroed, and only then is a written, so a
    /// and h never both hold the handle.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe ATL.CHandle* mim(ATL.CHandle* a, ATL.CHandle* h)
    {
        // Reading into a temporary first keeps the step correct when a and h are the same object:
        // the handle is cleared, then written back.
        void* tempMove = (void*)*(long*)(h);
        *(long*)(h) = 0L;
        *(long*)(a) = (long)tempMove;
        return a;
    }

    /// <summary>
    /// Overwrites the stored handle without closing what was stored before.
    /// </summary>
    internal static unsafe void min(ATL.CHandle* a, void* h)
    {
        *(long*)(a) = (long)h;
    }

    /// <summary>
    /// Detaches the handle: the caller gets the raw value and takes over closing it, while the
    /// wrapper is left holding zero.
    /// </summary>
    internal static unsafe void* mio(ATL.CHandle* a)
    {
        void* res = (void*)*(long*)(a);
        *(long*)(a) = 0L;
        return res;
    }

    internal static unsafe ATL.CAtlReleaseManagedClassFactories* miy(ATL.CAtlReleaseManagedClassFactories* a) => a;

    internal static unsafe void mja()
    {
        // Registers mjb with _atexit_m so that it runs at exit; the registration is repeated each
        // time this is called.
        _atexit_m(&mjb);
    }

    internal static void _Check_memory_order(uint _Order)
    {}

    /// <summary>
    /// Only negative HRESULTs reach _com_issue_error; zero and positive success codes such as
    /// S_FALSE return quietly.
    /// </summary>
    internal static void mkf(int hr)
    {
        if (hr < 0)
        {
            _com_issue_error(hr);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe _variant_t* mkj(_variant_t* a, _variant_t* varSrc)
    {
        // VariantInit must come first because VariantCopy clears its destination before copying,
        // and a never-initialized variant would be cleared as if it held data.
        VariantInit((tagVARIANT*)(a));
        int hr = VariantCopy((tagVARIANT*)(a), (tagVARIANT*)(varSrc));

        // A failed copy goes to _com_issue_error, leaving a initialized to VT_EMPTY by the first
        // step.
        if (hr < 0)
        {
            _com_issue_error(hr);
        }

        return a;
    }

    internal static unsafe void mkw(AUDIO_OPTIONS* a, void* h)
    {
        // Signals the event handle h; the AUDIO_OPTIONS pointer is not used.
        SetEvent(h);
    }

    /// <summary>
    /// Computes psr(_Value - 1) + 1. With _Value 0 the subtraction wraps to ulong.MaxValue, since
    /// the default context is unchecked.
    /// </summary>
    internal static uint mlj(ulong _Value) => psr(_Value - 1) + 1;

    internal static unsafe void mlz(Concurrency.cancellation_token* a)
    {
        mma(a);
    }

    internal static unsafe void mml(std.mo* a)
    {
        mtg((std.ot*)(a));
    }

    internal static unsafe void mmm(Concurrency.details._ContextCallback* a)
    {
        ptd(a);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe Concurrency.details._ContextCallback* mmn(Concurrency.details._ContextCallback* a, 
        Concurrency.details._ContextCallback* _Src)
    {
        // Passes the raw 8-byte value held by _Src to pte, which sets up a from it; a is returned
        // for chaining.
        pte(a, *(long*)(_Src));
        return a;
    }

    internal static unsafe void mmo(Concurrency.task_continuation_context* a)
    {
        // Reuses ptd by treating the task_continuation_context as a _ContextCallback, so the two
        // share the same pointer-sized layout here.
        ptd((Concurrency.details._ContextCallback*)(a));
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe boost.serialization.version_type* mni(boost.serialization.version_type* a, 
        boost.serialization.version_type* t_)
    {
        *(int*)(a) = *(int*)(t_);
        return a;
    }

    internal static unsafe void mnk(std.lq* pw)
    {
        // The increment needs only relaxed ordering because it publishes no other data.
        AtomicFetchAdd((std.ls*)(pw), 1, std.memory_order.memory_order_relaxed);
    }

    /// <summary>
    /// Copy-assigns a shared_count: copies the control pointer and, when it is not null, adds one
    /// to the int at offset 8 of the control block.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe boost.detail.shared_count* mnr(boost.detail.shared_count* a, boost.detail.shared_count* r)
    {
        *(long*)(a) = *(long*)(r);

        // A null control pointer means an empty count, so there is nothing to increment and the
        // copy stays empty.
        if (*(long*)(a) != 0)
        {
            AtomicFetchAdd((std.ls*)(*(long*)(a) + 8), 1, std.memory_order.memory_order_relaxed);
        }

        return a;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe boost.detail.weak_count* mns(boost.detail.weak_count* a, boost.detail.weak_count* r)
    {
        *(long*)(a) = *(long*)(r);

        if (*(long*)(a) != 0)
        {
            // weak_count increments the int at offset 12, a different counter from the one at
            // offset 8 that shared_count uses, so weak copies leave the shared count alone.
            AtomicFetchAdd((std.ls*)(*(long*)(a) + 12), 1, std.memory_order.memory_order_relaxed);
        }

        return a;
    }

    /// <summary>
    /// mnz, moa and mob all set, clear or read the one static flag cwf; the instance pointer is
    /// ignored, so every singleton_module shares the same state.
    /// </summary>
    internal static unsafe void mnz(boost.serialization.singleton_module* a)
    {
        cwf = true;
    }

    internal static unsafe void moa(boost.serialization.singleton_module* a)
    {
        cwf = false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool mob(boost.serialization.singleton_module* a) => cwf;

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe boost.serialization.collection_size_type* moc(boost.serialization.collection_size_type* a,
        boost.serialization.collection_size_type* t_)
    {
        *(long*)(a) = *(long*)(t_);
        return a;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe boost.serialization.item_version_type* mod(boost.serialization.item_version_type* a,
        boost.serialization.item_version_type* t_)
    {
        *(uint*)(a) = *(uint*)(t_);
        return a;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe boost.serialization.library_version_type* moe(boost.serialization.library_version_type* a,
        boost.serialization.library_version_type* t_)
    {
        *(ushort*)(a) = *(ushort*)(t_);
        return a;
    }

    internal static unsafe void moj(std.nl* a)
    {
        mye((std.tx*)(a), (std.uq*)(a));
    }

    /// <summary>
    /// Runs pta on the object, then frees its 96 bytes only when bit 0 of A_0 is set; a is returned
    /// in both cases, so after a free the pointer must not be used.
    /// </summary>
    internal static unsafe void* mok(AudioRecordingManager* a, uint A_0)
    {
        pta(a);
        if ((A_0 & 1) != 0)
        {
            delete(a, (ulong)(96));
        }

        return a;
    }

    internal static unsafe std.nn* mon(std.nn* a)
    {
        mvo((std.iu*)(a));
        return a;
    }

    /// <summary>
    /// Yields the address 32 bytes past the node that a points to, where the node's value is
    /// stored; mor, msj and msl use the same offset.
    /// </summary>
    internal static unsafe std.nm* moo(std.nn* a) => (std.nm*)(*(long*)(a) + 32L);

    /// <summary>
    /// Compares only the node pointers, so two iterators are equal exactly when they refer to the
    /// same node; msh is the equality form.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool mop(std.hv* a, std.hv* _Right) => !(*(long*)a == *(long*)(_Right));

    internal static unsafe std.no* moq(std.no* a)
    {
        msk((std.nq*)a);
        return a;
    }

    internal static unsafe std.np* mor(std.no* a) => (std.np*)(*(long*)(a) + 32L);

    internal static unsafe void mox(std.nr* a)
    {
        mye((std.tx*)(a), (std.uq*)(a));
    }

    /// <summary>
    /// Reads the stored container pointer without changing any reference count.
    /// </summary>
    internal static unsafe boost.exception_detail.error_info_container* moy(boost.exception_detail.nu* a) => (boost.exception_detail.error_info_container*)*(long*)(a);

    internal static unsafe boost.exception_detail.nu* moz(boost.exception_detail.nu* a, boost.exception_detail.nu* x)
    {
        // msr receives the raw pointer value held by x, and a is returned for chaining.
        msr((boost.exception_detail.nu*)(a), *(long*)x);
        return a;
    }

    internal static unsafe boost.exception_detail.nu* mpb(boost.exception_detail.nu* a)
    {
        *(long*)(a) = 0L;
        return a;
    }

    internal static unsafe void mpi(std.mr* a)
    {
        mtd((std.tz*)(a));
    }

    internal static unsafe void mpp(std.ot* a)
    {
        mtg(a);
    }

    internal static unsafe void mpq(std.ou* a)
    {
        mtm(a);
    }

    internal static unsafe void mpv(std.pa* a)
    {
        mtq(a);
    }

    internal static unsafe void mpw(std.pb* a)
    {
        mtr(a);
    }

    internal static unsafe AUDIO_OPTIONS* mqg(std.ph* a) => (AUDIO_OPTIONS*)*(long*)(a);

    internal static unsafe ATL.qc* mqr(ATL.qb* a) => (ATL.qc*)*(long*)(a);

    internal static unsafe ATL.qe* mqx(ATL.qd* a) => (ATL.qe*)*(long*)(a);

    /// <summary>
    /// Release: hands the caller the buffer pointer and zeroes the holder, so a later mrr on this
    /// holder passes zero to ptf instead of the buffer.
    /// </summary>
    internal static unsafe sbyte* mrp(msclr.interop.details.tu* a)
    {
        sbyte* str;

        str = (sbyte*)*(long*)(a);
        *(long*)(a) = 0L;
        return str;
    }

    /// <summary>
    /// Reads the buffer without giving up ownership, unlike mrp.
    /// </summary>
    internal static unsafe sbyte* mrq(msclr.interop.details.tu* a) => (sbyte*)*(long*)(a);

    internal static unsafe void mrr(msclr.interop.details.tu* a)
    {
        // Passes the stored pointer to ptf; the holder keeps its value afterward.
        ptf(*(long*)(a));
    }

    /// <summary>
    /// Stores whatever pst returns for _size; the result is not checked here.
    /// </summary>
    internal static unsafe msclr.interop.details.tu* mrs(msclr.interop.details.tu* a, ulong _size)
    {
        *(long*)(a) = (long)pst(_size);
        return a;
    }

    /// <summary>
    /// Keeps only the node pointer; the list argument is ignored.
    /// </summary>
    internal static unsafe std.no* mrt(std.no* a, std.tw* A_0, std.tx* A_1)
    {
        *(long*)(a) = (long)A_0;
        return a;
    }

    internal static unsafe void msd(std.uh* a)
    {}

    internal static unsafe void mse(std.ui* a)
    {}

    internal static unsafe void msf(std.ul* a)
    {}

    internal static unsafe void msg(std.um* a)
    {}

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool msh(std.hv* a, std.hv* _Right) => *(long*)a == *(long*)(_Right);

    internal static unsafe std.hv* msi(std.hv* a)
    {
        mvo((std.iu*)(a));
        return a;
    }

    internal static unsafe std.nm* msj(std.hv* a) => (std.nm*)(*(long*)(a) + 32L);

    internal static unsafe std.np* msl(std.nq* a) => (std.np*)(*(long*)(a) + 32L);

    internal static unsafe std.nq* msm(std.nq* a, std.tw* _Pnode, std.tx* _Plist)
    {
        *(long*)(a) = (long)_Pnode;
        return a;
    }

    internal static unsafe std.tx* msn(std.nr* a) => (std.tx*)(a);

    internal static unsafe std.tx* uwh(std.nr* a) => (std.tx*)(a);

    internal static unsafe std.uq* mso(std.nr* a) => (std.uq*)(a);

    internal static unsafe std.us* mss(std.od* a) => (std.us*)(a);

    internal static unsafe std.us* msu(std.us* a, std.us* _Al) => a;

    internal static unsafe std.uu* msv(std.oe* a) => (std.uu*)(a); 

    internal static unsafe std.uu* uwj(std.oe* a) => (std.uu*)(a);

    internal static unsafe std.uu* msx(std.uu* a, std.uu* _Al) => a;

    internal static unsafe std.vg* mtl(std.ou* a) => (std.vg*)(a);

    internal static unsafe std.vg* uwk(std.ou* a) => (std.vg*)(a);

    internal static unsafe std.vg* mtn(std.vg* a, std.vg* _Al) => a;

    internal static unsafe DX11VideoRenderer.CStreamSink* mub(ATL.qb* a) => (DX11VideoRenderer.CStreamSink*)*(long*)(a);

    internal static unsafe void muc(ATL.qb* a, ATL.qb* other)
    {
        DX11VideoRenderer.CStreamSink* tempMove = (DX11VideoRenderer.CStreamSink*)*(long*)(a);
        *(long*)(a) = *(long*)(other);
        *(long*)(other) = (long)tempMove;
    }

    internal static unsafe DX11VideoRenderer.CPresenter* muf(ATL.qd* a) => (DX11VideoRenderer.CPresenter*)*(long*)(a);

    internal static unsafe void mug(ATL.qd* a, ATL.qd* other)
    {
        DX11VideoRenderer.CPresenter* tempMove = (DX11VideoRenderer.CPresenter*)*(long*)(a);
        *(long*)(a) = *(long*)(other);
        *(long*)(other) = (long)tempMove;
    }

    internal static unsafe std.wh* mul(std.ht* a) => (std.wh*)(a);

    internal static unsafe std.wh* uwn(std.ht* a) => (std.wh*)(a);

    internal static unsafe void mur(std.ul._Bxty* a)
    {}

    internal static unsafe std.wh* mut(std.wh* a, std.wh* _Al) => a;

    internal static unsafe std.tp* muu(std.ju* a) => (std.tp*)(a);

    internal static unsafe std.tp* uwp(std.ju* a) => (std.tp*)(a);

    internal static unsafe void muy(std.um._Bxty* a)
    { }

    internal static unsafe std.tp* mva(std.tp* a, std.tp* _Al) => a;

    internal static unsafe sbyte* mvb(std.tp* a, ulong _Count)
    {
        void* newMemPointer;

        if (_Count >= 4096)
        {
            newMemPointer = nfs(_Count);
        }
        else if (_Count != 0)
        {
            newMemPointer = @new(_Count);
        }
        else
        {
            newMemPointer = (void*)0L;
        }

        return (sbyte*)newMemPointer;
    }

    /// <summary>
    /// Returns the pointer to the larger value, and _Left on a tie. Example: 7 and 7 give _Left, 3
    /// and 9 give _Right.
    /// </summary>
    internal static unsafe ulong* mvc(ulong* _Left, ulong* _Right)
    {
        ulong* res;

        if (*_Left >= *_Right)
        {
            res = _Left;
        }
        else
        {
            res = _Right;
        }

        return res;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.us* mvh(std.us* a, std.us* A_0) => a;

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.uu* mvi(std.uu* a, std.uu* A_0) => a;

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.vg* mvj(std.vg* a, std.vg* A_0) => a;

    /// <summary>
    /// Like msm, mvl and mvp, stores the node pointer as the iterator and drops the list pointer.
    /// </summary>
    internal static unsafe std.hv* mvk(std.hv* a, std.wo* A_0, std.vo* A_1)
    {
        *(long*)(a) = (long)A_0;
        return a;
    }

    internal static unsafe std.nn* mvl(std.nn* a, std.wo* A_0, std.vo* A_1)
    {
        *(long*)(a) = (long)A_0;
        return a;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.wh* mvm(std.wh* a, std.wh* A_0) => a;

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.tp* mvn(std.tp* a, std.tp* A_0) => a;

    internal static unsafe std.iu* mvp(std.iu* a, std.wo* _Pnode, std.vo* _Plist)
    {
        *(long*)(a) = (long)_Pnode;
        return a;
    }

    internal static unsafe std.uq* mvq(std.wr* a) => (std.uq*)(a);

    /// <summary>
    /// Replaces the first 8 bytes of the object with the pointer returned by nau for the same
    /// object.
    /// </summary>
    internal static unsafe void mvs(std.nr* a)
    {
        *(long*)(a) = (long)nau((std.uq*)(a));
    }

    internal static unsafe std.us* mvu(std.wv* a) => (std.us*)(a);

    internal static unsafe std.us* uwi(std.od* a) => (std.us*)(a);

    internal static unsafe std.uu* mvw(std.ww* a) => (std.uu*)(a);

    internal static unsafe std.uu* uws(std.ww* a) => (std.uu*)(a);

    internal static unsafe std.vg* mwa(std.xd* a) => (std.vg*)(a);

    internal static unsafe std.vg* uwt(std.xd* a) => (std.vg*)(a);

    internal static unsafe std.xg* mwc(std.xf* a) => (std.xg*)(a);

    internal static unsafe std.xh* mwg(std.pb* a) => (std.xh*)(a);

    internal static unsafe std.xh* mwh(std.xh* a, std.xh* _Al) => a;

    internal static unsafe std.vp* mwi(std.xj* a) => (std.vp*)(a);

    internal static unsafe std.wh* mwj(std.uh* a) => (std.wh*)(a);

    internal static unsafe std.wh* uwx(std.uh* a) => (std.wh*)(a);

    internal static unsafe void mwk(std.ht* a, std.ht* _Right)
    { }

    internal static unsafe void mwm(std.ul* a)
    { }

    internal static unsafe std.tp* mwp(std.ui* a) => (std.tp*)(a);

    internal static unsafe std.tp* uwy(std.ui* a) => (std.tp*)(a);

    internal static unsafe void mwq(std.ju* a, std.ju* _Right)
    {}

    internal static unsafe void mws(std.um* a)
    {}

    internal static unsafe void mwu(sbyte* _Left, sbyte* _Right)
    {
        *_Left = *_Right;
    }

    /// <summary>
    /// Copies one 16-bit char through ushort, so only its bit pattern is moved.
    /// </summary>
    internal static unsafe void mwv(char* _Left, char* _Right)
    {
        *(ushort*)(_Left) = *(ushort*)(_Right);
    }

    /// <summary>
    /// _Count counts chars, and each char is 2 bytes, so 10 chars move 20 bytes; memmove allows the
    /// source and destination ranges to overlap.
    /// </summary>
    internal static unsafe char* mww(char* _First1, char* _First2, ulong _Count)
    {
        memmove(_First1, _First2, _Count * 2);
        return _First1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.xh* mwx(std.xh* a, std.xh* A_0) => a;

    internal static unsafe std.us* uwr(std.wv* a) => (std.us*)(a);

    internal static unsafe std.xh* mwy(std.xu* a) => (std.xh*)(a);

    internal static unsafe std.xh* uwv(std.pb* a) => (std.xh*)(a);

    internal static unsafe std.xh* uwz(std.xu* a) => (std.xh*)(a);

    /// <summary>
    /// This method and the rest up to mxw return a unchanged and ignore pszCategoryName, so they
    /// initialize nothing.
    /// </summary>
    internal static unsafe ATL.ya* mxa(ATL.ya* a, char* pszCategoryName) => a;

    internal static unsafe ATL.yc* mxb(ATL.yc* a, char* pszCategoryName) => a;

    internal static unsafe ATL.ye* mxc(ATL.ye* a, char* pszCategoryName) => a;

    internal static unsafe ATL.yg* mxd(ATL.yg* a, char* pszCategoryName) => a;

    internal static unsafe ATL.yi* mxe(ATL.yi* a, char* pszCategoryName) => a;

    internal static unsafe ATL.yk* mxf(ATL.yk* a, char* pszCategoryName) => a;

    internal static unsafe ATL.ym* mxg(ATL.ym* a, char* pszCategoryName) => a;

    internal static unsafe ATL.yo* mxh(ATL.yo* a, char* pszCategoryName) => a;

    internal static unsafe ATL.yq* mxi(ATL.yq* a, char* pszCategoryName) => a;

    internal static unsafe ATL.ys* mxj(ATL.ys* a, char* pszCategoryName) => a;

    internal static unsafe ATL.yu* mxk(ATL.yu* a, char* pszCategoryName) => a;

    internal static unsafe ATL.yw* mxl(ATL.yw* a, char* pszCategoryName) => a;

    internal static unsafe ATL.yy* mxm(ATL.yy* a, char* pszCategoryName) => a;

    internal static unsafe ATL.za* mxn(ATL.za* a, char* pszCategoryName) => a;

    internal static unsafe ATL.zc* mxo(ATL.zc* a, char* pszCategoryName) => a;

    internal static unsafe ATL.ze* mxp(ATL.ze* a, char* pszCategoryName) => a;

    internal static unsafe ATL.zg* mxq(ATL.zg* a, char* pszCategoryName) => a;

    internal static unsafe ATL.zi* mxr(ATL.zi* a, char* pszCategoryName) => a;

    internal static unsafe ATL.zk* mxs(ATL.zk* a, char* pszCategoryName) => a;

    internal static unsafe ATL.zm* mxt(ATL.zm* a, char* pszCategoryName) => a;

    internal static unsafe ATL.zo* mxu(ATL.zo* a, char* pszCategoryName) => a;

    internal static unsafe ATL.zq* mxv(ATL.zq* a, char* pszCategoryName) => a;

    internal static unsafe ATL.zs* mxw(ATL.zs* a, char* pszCategoryName) => a;

    internal static unsafe void mxx(ATL.te* a)
    {
        // Forwards to mrb and does nothing else.
        mrb(a);
    }

    /// <summary>
    /// Equality of the two objects is decided by ncp.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool mya(std.ht* _Left, std.ht* _Right) => ncp(_Left, _Right);

    internal static unsafe std.mh* myb(std.mh* _Arg) => _Arg;

    /// <summary>
    /// Reads the AUDIO_OPTIONS pointer stored in the first 8 bytes; no ownership changes hands.
    /// </summary>
    internal static unsafe AUDIO_OPTIONS* myd(std.nk* a) => (AUDIO_OPTIONS*)*(long*)(a);

    internal static unsafe void myh(RECORDING_SOURCE** _First, RECORDING_SOURCE** _Last, std.uu* _Al)
    {}

    internal static unsafe std.mq* mym(std.mq* _Arg) => _Arg;

    internal static unsafe std.mo* myq(std.mo* _Arg) =>_Arg;

    internal static unsafe std.vg* myr(std.vg* _Arg) => _Arg;

    /// <summary>
    /// Exchange: stores *_New_val into *_Val and returns the value that was there before, so the
    /// caller can still release the old one.
    /// </summary>
    internal static unsafe void** mys(void*** _Val, void** _New_val)
    {
        void** _Old_val = (void**)*(long*)(_Val);
        *(long*)(_Val) = *(long*)(_New_val);
        return _Old_val;
    }

    internal static unsafe int* mzg(std.aal* _Source) => (int*)(_Source);

    internal static unsafe sbyte* mzj(sbyte* _Ptr) => _Ptr;

    /// <summary>
    /// Returns the pointer to the smaller value, and _Left on a tie. Example: 4 and 4 give _Left, 9
    /// and 3 give _Right.
    /// </summary>
    internal static unsafe ulong* mzl(ulong* _Left, ulong* _Right)
    {
        ulong* res;

        if (*_Right >= *_Left)
        {
            res = _Left;
        }
        else 
        {
            res = _Right;
        }

        return res;
    }

    internal static unsafe std.ht* mzm(std.ht* _Val) => _Val;
    internal static unsafe void mzn(std.wh* _Left, std.wh* _Right)
    {}

    internal static unsafe std.wh* mzo(std.wh* _Arg) => _Arg;

    internal static ulong mzr(ulong _Len) => _Len;

    internal static unsafe std.um* mzu(std.um* _Val) => _Val;

    internal static unsafe std.tp* mzv(std.tp* _Arg) => _Arg;

    internal static unsafe std.tx* mzy(std.tx* _Val) => _Val;

    internal static unsafe std.tx* mzz(std.tx* _Val)=> _Val;

    internal static unsafe void nab(RECORDING_OVERLAY** _First, RECORDING_OVERLAY** _Last, std.us* _Al)
    {}

    internal static unsafe std.mr* nad(std.mr* _Arg) => _Arg; 

    internal static unsafe void naf(void** _First, void** _Last, std.vg* _Al)
    {}

    internal static unsafe void nah(std.iq* _First, std.iq* _Last)
    {}

    /// <summary>
    /// Always frees exactly 56 bytes at _Ptr; the allocator argument is not used.
    /// </summary>
    internal static unsafe void naj(std.xh* _Al, std.aao* _Ptr)
    {
        ulong _Count = 56;
        delete(_Ptr, _Count);
    }

    internal static unsafe std.vo* nak(std.vo* _Val) => _Val;

    internal static unsafe void nal(char** _Obj)
    {}

    internal static unsafe void nan(char** _Obj, char** a)
    {
        *(long*)(_Obj) = *(long*)(a);
    }

    internal static unsafe char* nao(char* _Ptr) => _Ptr;

    internal static unsafe void nap(sbyte** _Obj)
    {}

    internal static unsafe void naq(sbyte** _Obj, sbyte** a)
    {
        *(long*)(_Obj) = *(long*)(a);
    }

    internal static ulong nar(ulong _Count) => _Count;

    internal static unsafe void* nas(ulong _Bytes)
    {
        if (_Bytes >= 4096)
        {
           return nfs(_Bytes);
        }
        else if (_Bytes != 0)
        {
            return @new(_Bytes);
        }

        return null;
    }

    /// <summary>
    /// Swaps the two control pointers without touching any reference count, so the total number of
    /// owners is unchanged.
    /// </summary>
    internal static unsafe void nav(std._Ref_count_base** _Left, std._Ref_count_base** _Right)
    {
        std._Ref_count_base* _Tmp = (std._Ref_count_base*)*(long*)(_Left);
        *(long*)(_Left) = *(long*)(_Right);
        *(long*)(_Right) = (long)_Tmp;
    }

    internal static unsafe std.vo* naw(std.vo* _Val) => _Val;

    internal static unsafe std.ul* nax(std.ul* _Val) => _Val;

    internal static unsafe std.ul* nay(std.ul* _Val) => _Val;

    internal static unsafe std.um* naz(std.um* _Val) => _Val;

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.xc* nbf(std.xc* a, std.xc* A_0) => a;

    /// <summary>
    /// Acts only when the pointer held by the wrapper is not null, passing the object to mtm; nbi
    /// and nbj do the same with msw and mst.
    /// </summary>
    internal static unsafe void nbh(std.aaw* a)
    {
        void* p = (void*)*(long*)(a);
        if (p != null)
        {
            mtm((std.ou*)(p));
        }
    }

    internal static unsafe void nbi(std.aaz* a)
    {
        void* p = (void*)*(long*)(a);
        if (p != null)
        {
            msw((std.od*)(p));
        }
    }

    internal static unsafe void nbj(std.aba* a)
    {
        void* p = (void*)*(long*)(a);
        if (p != null)
        {
            mst((std.oe*)(p));
        }
    }

    /// <summary>
    /// Allocates room for _Count elements of 128 bytes each, using the 4096-byte split of nas.
    /// </summary>
    internal static unsafe std.tw* nbm(std.uq* a,ulong _Count)
    {
        void* _Ptr;

        // 144115188075855871 times 128 is 18446744073709551488, the largest multiple of 128 that
        // fits in a ulong, so counts up to this bound cannot wrap the multiplication; larger
        // counts call mfg first.
        if (_Count > 144115188075855871UL) 
        {   
            mfg();
        }

        ulong _Bytes = _Count * 128;

        if (_Bytes >= 4096) 
        {
            _Ptr = nfs(_Bytes);
        }
        else if (_Bytes != 0) 
        {
            _Ptr = @new(_Bytes);
        }
        else 
        {
            _Ptr = null;
        }

        return (std.tw*)_Ptr;
    }

    /// <summary>
    /// Requests above the limit that ndf returns call ndd before nde receives the request; nbq and
    /// nbw follow the same steps with their own pairs.
    /// </summary>
    internal static unsafe void nbo(std.od* a, ulong _Newcapacity)
    {
        if (_Newcapacity > 2305843009213693951UL)
        {
            ndd();
        }

        nde(a, _Newcapacity);
    }

    internal static unsafe void nbq(std.oe* a, ulong _Newcapacity)
    {
        if (_Newcapacity > 2305843009213693951UL)
        {
            ndg();
        }

        ndh(a, _Newcapacity);
    }

    internal static unsafe void nbw(std.ou* a, ulong _Newcapacity)
    {
        if (_Newcapacity > 2305843009213693951UL)
        {
            ndj();
        }

        ndk(a, _Newcapacity);
    }

    internal static unsafe std.vg* mvj(std.vg* a) => a;

    /// <summary>
    /// Writes the first 8 bytes of a into b and returns b; the overload taking std.ir does the
    /// same.
    /// </summary>
    internal static unsafe std.iq* ncd(std.pb* a, std.iq* b)
    {
        *(long*)(b) = *(long*)(a);
        return b;
    }

    internal static unsafe ulong ncq(std.ht* a) => 9223372036854775806UL;

    internal static unsafe void ncr(char* _Ptr, ulong _Size)
    {}

    /// <summary>
    /// Elements are 2 bytes here; the cap of long.MaxValue keeps _Count * 2 within a ulong.
    /// Example: 3000 chars are 6000 bytes and go to nfs.
    /// </summary>
    internal static unsafe char* nct(std.wh* a, ulong _Count)
    {
        void* _Ptr;

        if (_Count > 9223372036854775807UL)
        {
            mfg();
        }

        ulong _Bytes = _Count * 2;

        if (_Bytes >= 4096)
        {
            _Ptr = nfs(_Bytes);
        }
        else if (_Bytes != 0)
        {
            _Ptr = @new(_Bytes);
        }
        else 
        {
            _Ptr = null;
        }

        return (char*)_Ptr;
    }

    internal static unsafe std.wh* mvm(std.wh* a) => a;

    internal static unsafe ulong ncv(std.ju* a) => 9223372036854775807UL;

    internal static unsafe void ncw(sbyte* _Ptr, ulong _Size)
    {}

    internal static unsafe std.iq* nda(std.iq* a, std.aao* A_0, std.acb* A_1)
    {
        *(long*)(a) = (long)A_0;
        return a;
    }

    internal static unsafe std.ir* ndc(std.ir* a, std.aao* _Pnode, std.acb* _Plist)
    {
        *(long*)(a) = (long)_Pnode;
        return a;
    }

    internal static unsafe ulong ndf(std.od* a) => 2305843009213693951UL;

    internal static unsafe ulong ndi(std.oe* a) => 2305843009213693951UL;

    internal static unsafe ulong ndl(std.ou* a) => 2305843009213693951UL;

    /// <summary>
    /// Elements are 8 bytes; 2305843009213693951 times 8 is 18446744073709551608, the largest
    /// multiple of 8 that fits in a ulong, so the byte count cannot wrap.
    /// </summary>
    internal static unsafe std.iq* ndm(std.xg* a, ulong _Count)
    {
        void* _Ptr;

        if (_Count > 2305843009213693951UL)
        {
            mfg();
        }
        
        ulong _Bytes = _Count * 8;

        if (_Bytes >= 4096)
        {
            _Ptr = nfs(_Bytes);
        }
        else if (_Bytes != 0)
        {
            _Ptr = @new(_Bytes);
        }
        else 
        {
            _Ptr = null;
        }

        return (std.iq*)_Ptr;
    }

    internal static unsafe std.ir* ncd(std.pb* a, std.ir* b)
    {
        *(long*)(b) = *(long*)(a);
        return b;
    }

    internal static unsafe ulong nds(std.wh* A_0) => 9223372036854775807UL;

    /// <summary>
    /// The limit for std.tp is ulong.MaxValue, which matches the 1-byte elements that mvb
    /// allocates.
    /// </summary>
    internal static unsafe ulong ndu(std.tp* A_0) => ulong.MaxValue;

    internal static unsafe ulong ndv(std.us* A_0) => 2305843009213693951UL;

    /// <summary>
    /// Allocates an array of _Count overlay pointers at 8 bytes each, with the same cap and size
    /// split as ndm. Example: 512 pointers are 4096 bytes and go to nfs.
    /// </summary>
    internal static unsafe RECORDING_OVERLAY** ndw(std.us* a, ulong _Count)
    {
        void* _Ptr;

        if (_Count > 2305843009213693951UL)
        {
            mfg();
        }
        
        ulong _Bytes = _Count * 8;
        
        if (_Bytes >= 4096)
        {
            _Ptr = nfs(_Bytes);
        }
        else if (_Bytes != 0)
        {
            _Ptr = @new(_Bytes);
        }
        else 
        {
            _Ptr = null;
        }

        return (RECORDING_OVERLAY**)_Ptr;
    }

    internal static unsafe ulong ndx(std.uu* A_0) => 2305843009213693951UL;

    /// <summary>
    /// Same steps as ndw for recording source pointers; a count of 0 gives null.
    /// </summary>
    internal static unsafe RECORDING_SOURCE** ndy(std.uu* a, ulong _Count)
    {
        void* _Ptr;
        
        if (_Count > 2305843009213693951UL)
        {
            mfg();
        }
        
        ulong _Bytes = _Count * 8;
        
        if (_Bytes >= 4096)
        {
            _Ptr = nfs(_Bytes);
        }
        else if (_Bytes != 0) 
        {
            _Ptr = @new(_Bytes);
        }
        else
        {
            _Ptr = null;
        }

        return (RECORDING_SOURCE**)_Ptr;
    }

    /// <summary>
    /// Returns the same cap of 2305843009213693951 that the 8-byte allocators check before
    /// multiplying.
    /// </summary>
    internal static unsafe ulong ndz(std.vg* A_0) => 2305843009213693951UL;
}
