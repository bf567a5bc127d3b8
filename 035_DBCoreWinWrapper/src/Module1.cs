/*
 * Thin unsafe helpers over the native functions imported from dbcore.NativeFunctions. Most return
 * their pointer argument unchanged, load or store the first pointer-sized slot of an opaque block,
 * or reinterpret one pointer type as another. Storage helpers for each element type come in
 * matching sets: a maximum count, an allocation that checks the count before computing the byte
 * size, and range moves that pass the container block to a native function as its allocator type.
 * The paired block and allocator types are OpaqueBlock24I with ty, 24O with sy, 24H with sz, 24G
 * with ue, 24J with tb, 24V with tc, 24L with td, and 24N with te. Copy, assign, reset, destroy
 * and delete helpers pass their pointers to native functions, with the destination or target
 * pointer placed first.
 */
using static dbcore.NativeFunctions;

partial class Module1
{
    /// <summary>
    /// Returns the pointer it receives, so the result and the argument address the same memory.
    /// Every PassThrough helper below works this way, whatever its type or parameter name.
    /// </summary>
    unsafe internal static std.ma* PassThroughMa(std.ma* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static std.ma* PassThroughMaPtr(std.ma* _Ptr)
    {
        return (_Ptr);
    }
    unsafe internal static std.sg* PassThroughSg(std.sg* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static std.sg* PassThroughSgPtr(std.sg* _Ptr)
    {
        return (_Ptr);
    }
    /// <summary>
    /// Only the two element pointers reach jaa, destination (_Ptr) first and source second, in the
    /// order the parameter names give. Swapping them would reverse the direction of the call.
    /// </summary>
    unsafe internal static void CopySgValue(std.tb* allocator, std.sg* _Ptr, std.sg* source)
    {
        jaa(_Ptr, source);
    }
    /// <summary>
    /// Treats self as the address of a pointer slot and loads its first 8 bytes as a
    /// DBImgSelectQuery pointer. self must be non-null. A null stored pointer comes back as null
    /// without any check.
    /// </summary>
    unsafe internal static dbcore.DBImgSelectQuery* ReadImgSelectQuery(std.np* self)
    {
        return (*(dbcore.DBImgSelectQuery**)(self));
    }
    unsafe internal static std.no* PassThroughNo(std.no* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static std.si* PassThroughSi(std.si* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static std.si* PassThroughSiPtr(std.si* _Ptr)
    {
        return (_Ptr);
    }
    /// <summary>
    /// Loads the first pointer-sized slot of self, the same way ReadImgSelectQuery does, but typed
    /// as DBImgHistoryState.
    /// </summary>
    unsafe internal static dbcore.DBImgHistoryState* ReadImgHistoryState(std.NativeHistoryStateRef* self)
    {
        return (*(dbcore.DBImgHistoryState**)(self));
    }
    unsafe internal static std.NativeHistoryStateRef* PassThroughRm(std.NativeHistoryStateRef* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static std.NativeHistoryStateRef* PassThroughRmPtr(std.NativeHistoryStateRef* _Ptr)
    {
        return (_Ptr);
    }
    /// <summary>
    /// Loads the DBPreview pointer stored at the start of self. IsRbNonNull tests this same slot.
    /// </summary>
    unsafe internal static dbcore.DBPreview* ReadPreview(std.NativePreviewRef* self)
    {
        return (*(dbcore.DBPreview**)(self));
    }
    /// <summary>
    /// Reads the slot that ReadPreview returns and reports whether it is non-null. Callers can test
    /// it before they dereference the result of ReadPreview.
    /// </summary>
    unsafe internal static bool IsRbNonNull(std.NativePreviewRef* _Left, void* nullValue)
    {
        return ((*(dbcore.DBPreview**)(_Left)) != null);
    }
    /// <summary>
    /// Loads the first slot of self as a DBEntitySelectQuery pointer. ReadEntitySelectQueryTx does
    /// the same for a tx block.
    /// </summary>
    unsafe internal static dbcore.DBEntitySelectQuery* ReadEntitySelectQuery(std.ss* self)
    {
        return (*(dbcore.DBEntitySelectQuery**)(self));
    }
    unsafe internal static dbcore.DBPathSelectQuery* ReadPathSelectQuery(std.sn* self)
    {
        return (*(dbcore.DBPathSelectQuery**)(self));
    }
    unsafe internal static std.sm* PassThroughSm(std.sm* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static std.sm* PassThroughSmPtr(std.sm* _Ptr)
    {
        return (_Ptr);
    }
    /// <summary>
    /// Passes destination and source, in that order, to jac. CopySmFrom uses mon for the same pair
    /// of pointer types.
    /// </summary>
    unsafe internal static void CopySmValue(std.ty* allocator, std.sm* _Ptr, std.sm* source)
    {
        jac(_Ptr, source);
    }
    unsafe internal static std.NativeHistoryStateRef* PassThroughRmRef(std.NativeHistoryStateRef* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static std.au* PassThroughAu(std.au* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static std.au* PassThroughAuRef(std.au* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static std.au* PassThroughAuPtr(std.au* _Ptr)
    {
        return (_Ptr);
    }
    /// <summary>
    /// Passes destination then source to mly.
    /// </summary>
    unsafe internal static void CopyAuValue(std.ue* allocator, std.au* _Ptr, std.au* source)
    {
        mly(_Ptr, source);
    }
    unsafe internal static std.no* PassThroughNoRef(std.no* _Arg)
    {
        return (_Arg);
    }
    /// <summary>
    /// Hands the range bounded by _First and _Last, the destination, and self reinterpreted as an
    /// up pointer to jlg. The method returns whatever jlg returns.
    /// </summary>
    unsafe internal static std.rs* MoveRsRange(std.OpaqueBlock24S* self, std.rs* _First, std.rs* _Last, std.rs* _Dest)
    {
        return (jlg(_First, _Last, _Dest, ((std.up*)(self))));
    }
    unsafe internal static std.at* PassThroughAt(std.at* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static std.fr* PassThroughFr(std.fr* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static std.ua* PassThroughUa(std.ua* _Val)
    {
        return (_Val);
    }
    unsafe internal static std.ua* PassThroughUaVal(std.ua* _Val)
    {
        return (_Val);
    }
    unsafe internal static std.fi* PassThroughFi(std.fi* _Val)
    {
        return (_Val);
    }
    unsafe internal static std.fi* PassThroughFiVal(std.fi* _Val)
    {
        return (_Val);
    }
    /// <summary>
    /// Swaps two DBReactor pointers through a temporary. The left value must be saved before it is
    /// overwritten, or both slots would end up holding the right value. If both arguments point to
    /// the same slot, the value stays unchanged.
    /// </summary>
    unsafe internal static void SwapDbReactor(dbcore.DBReactor** _Left, dbcore.DBReactor** _Right)
    {
        dbcore.DBReactor* _Tmp = *(dbcore.DBReactor**)(_Left);
        *(dbcore.DBReactor**)(_Left) = *(dbcore.DBReactor**)(_Right);
        *(dbcore.DBReactor**)(_Right) = _Tmp;
    }
    unsafe internal static void ReleaseVr(std.vr* self)
    {
        // Reads the first 8 bytes of self as an integer handle.
        ulong _Uptr = (*(ulong*)(self));
        // Zero means no handle is stored, so iqz is only called for a non-zero value.
        if (_Uptr != 0)
        {
            iqz(_Uptr);
        }
    }
    /// <summary>
    /// Overwrites the first slot of self with the given pointer and does nothing with the value it
    /// replaces. Returning self lets a caller chain the assignment. The next three Assign helpers
    /// follow the same pattern for other pointer types.
    /// </summary>
    unsafe internal static std.vv* AssignDbPath(std.vv* self, dbcore.DBPath* _Ptr_)
    {
        *(dbcore.DBPath**)(self) = _Ptr_;
        return (self);
    }
    unsafe internal static std.wb* AssignDbPreview(std.wb* self, dbcore.DBPreview* _Ptr_)
    {
        *(dbcore.DBPreview**)(self) = _Ptr_;
        return (self);
    }
    unsafe internal static std.wd* AssignImgHistoryState(std.wd* self, dbcore.DBImgHistoryState* _Ptr_)
    {
        *(dbcore.DBImgHistoryState**)(self) = _Ptr_;
        return (self);
    }
    unsafe internal static std.wh* AssignDbImage(std.wh* self, dbcore.DBImage* _Ptr_)
    {
        *(dbcore.DBImage**)(self) = _Ptr_;
        return (self);
    }
    /// <summary>
    /// Same slot load as ReadPathSelectQuery, but it accepts a tv block.
    /// </summary>
    unsafe internal static dbcore.DBPathSelectQuery* ReadPathSelectQueryTv(std.tv* self)
    {
        return (*(dbcore.DBPathSelectQuery**)(self));
    }
    unsafe internal static dbcore.DBEntitySelectQuery* ReadEntitySelectQueryTx(std.tx* self)
    {
        return (*(dbcore.DBEntitySelectQuery**)(self));
    }
    /// <summary>
    /// Reinterprets self as the ty allocator, the same cast CastSuToTy performs, and passes it to
    /// jnc with the range and destination. This version discards jnc's result; MoveSmRangeResult
    /// returns it.
    /// </summary>
    unsafe internal static void MoveSmRange(std.OpaqueBlock24I* self, std.sm* _First, std.sm* _Last, std.sm* _Dest)
    {
        jnc(_First, _Last, _Dest, ((std.ty*)(self)));
    }
    unsafe internal static std.sm* MoveSmRangeResult(std.OpaqueBlock24I* self, std.sm* _First, std.sm* _Last, std.sm* _Dest)
    {
        return (jnc(_First, _Last, _Dest, ((std.ty*)(self))));
    }
    /// <summary>
    /// Matches the limit in AllocateSm and ComputeSmBytes. 384307168202282325 × 48 =
    /// 18446744073709551600, the largest multiple of 48 that fits in a ulong.
    /// </summary>
    unsafe internal static ulong MaxSmCount(std.OpaqueBlock24I* self)
    {
        return (384307168202282325);
    }
    unsafe internal static std.sm* AllocateSm(std.ty* self, ulong _Count)
    {
        // Checks the count against the limit before multiplying, so a count that passes cannot
        // overflow the 48-byte size product. Larger counts go to gek first.
        if (_Count > 384307168202282325)
        {
            gek();
        }
        ulong _Size = _Count * 48;
        // Byte sizes of 4096 (0x1000) or more go to gla, smaller non-zero sizes go to @new, and
        // zero yields null. For example, 100 elements give 4800 bytes and go to gla, 10 elements
        // give 480 bytes and go to @new, and 0 elements return null.
        return ((std.sm*)((_Size >= 0x1000) ? gla(_Size) : ((_Size != 0) ? @new(_Size) : null)));
    }
    unsafe internal static std.ty* PassThroughTy(std.ty* self)
    {
        return (self);
    }
    /// <summary>
    /// The limit checked here equals MaxRmCount and the AllocateRm guard. Counts above it reach jdb
    /// before jgy is called with the requested capacity.
    /// </summary>
    unsafe internal static void ReserveRm(std.OpaqueBlock24O* self, ulong _Newcapacity)
    {
        if (1152921504606846975 < _Newcapacity)
        {
            jdb();
        }
        jgy(self, _Newcapacity);
    }
    unsafe internal static void MoveRmRange(std.OpaqueBlock24O* self, std.NativeHistoryStateRef* _First, std.NativeHistoryStateRef* _Last, std.NativeHistoryStateRef* _Dest)
    {
        jne(_First, _Last, _Dest, ((std.sy*)(self)));
    }
    unsafe internal static std.NativeHistoryStateRef* MoveRmRangeResult(std.OpaqueBlock24O* self, std.NativeHistoryStateRef* _First, std.NativeHistoryStateRef* _Last, std.NativeHistoryStateRef* _Dest)
    {
        return (jne(_First, _Last, _Dest, ((std.sy*)(self))));
    }
    /// <summary>
    /// 1152921504606846975 is 2^60 − 1. Multiplied by the 16-byte element size it gives
    /// 18446744073709551600, which stays within ulong.
    /// </summary>
    unsafe internal static ulong MaxRmCount(std.OpaqueBlock24O* self)
    {
        return (1152921504606846975);
    }
    /// <summary>
    /// Same guard-then-allocate sequence as AllocateSm, with 16-byte elements.
    /// </summary>
    unsafe internal static std.NativeHistoryStateRef* AllocateRm(std.sy* self, ulong _Count)
    {
        if (_Count > 1152921504606846975)
        {
            gek();
        }
        ulong _Size = _Count * 16;
        // With 16-byte elements, 256 elements give exactly 4096 bytes and go to gla. 255 elements
        // give 4080 bytes and go to @new.
        return ((std.NativeHistoryStateRef*)((_Size >= 0x1000) ? gla(_Size) : ((_Size != 0) ? @new(_Size) : null)));
    }
    unsafe internal static void MoveSiRange(std.OpaqueBlock24H* self, std.si* _First, std.si* _Last, std.si* _Dest)
    {
        jnh(_First, _Last, _Dest, ((std.sz*)(self)));
    }
    unsafe internal static std.si* MoveSiRangeResult(std.OpaqueBlock24H* self, std.si* _First, std.si* _Last, std.si* _Dest)
    {
        return (jnh(_First, _Last, _Dest, ((std.sz*)(self))));
    }
    /// <summary>
    /// 768614336404564650 × 24 = 18446744073709551600, so any count up to this value keeps the
    /// 24-byte size product inside ulong.
    /// </summary>
    unsafe internal static ulong MaxSiCount(std.OpaqueBlock24H* self)
    {
        return (768614336404564650);
    }
    /// <summary>
    /// Allocation for 24-byte elements, using the same threshold rule as the other Allocate
    /// helpers.
    /// </summary>
    unsafe internal static std.si* AllocateSi(std.sz* self, ulong _Count)
    {
        if (_Count > 768614336404564650)
        {
            gek();
        }
        ulong _Size = _Count * 24;
        // 170 elements give 4080 bytes and go to @new. 171 elements give 4104 bytes and go to gla.
        return ((std.si*)((_Size >= 0x1000) ? gla(_Size) : ((_Size != 0) ? @new(_Size) : null)));
    }
    unsafe internal static std.sz* PassThroughSz(std.sz* self)
    {
        return (self);
    }
    unsafe internal static void MoveAuRange(std.OpaqueBlock24G* self, std.au* _First, std.au* _Last, std.au* _Dest)
    {
        jnj(_First, _Last, _Dest, ((std.ue*)(self)));
    }
    unsafe internal static std.au* MoveAuRangeResult(std.OpaqueBlock24G* self, std.au* _First, std.au* _Last, std.au* _Dest)
    {
        return (jnj(_First, _Last, _Dest, ((std.ue*)(self))));
    }
    /// <summary>
    /// 576460752303423487 is 2^59 − 1. Times 32 it gives 18446744073709551584, just below
    /// ulong.MaxValue.
    /// </summary>
    unsafe internal static ulong MaxAuCount(std.OpaqueBlock24G* self)
    {
        return (576460752303423487);
    }
    /// <summary>
    /// Allocation for 32-byte elements. 128 elements give exactly 4096 bytes, the first count that
    /// goes to gla.
    /// </summary>
    unsafe internal static std.au* AllocateAu(std.ue* self, ulong _Count)
    {
        if (_Count > 576460752303423487)
        {
            gek();
        }
        ulong _Size = _Count * 32;
        return ((std.au*)((_Size >= 0x1000) ? gla(_Size) : ((_Size != 0) ? @new(_Size) : null)));
    }
    unsafe internal static std.ue* PassThroughUe(std.ue* self)
    {
        return (self);
    }
    /// <summary>
    /// Range move through jnk, with self reinterpreted as the tb allocator that AllocateSg and
    /// CopySgValue also take.
    /// </summary>
    unsafe internal static void MoveSgRange(std.OpaqueBlock24J* self, std.sg* _First, std.sg* _Last, std.sg* _Dest)
    {
        jnk(_First, _Last, _Dest, ((std.tb*)(self)));
    }
    unsafe internal static std.sg* MoveSgRangeResult(std.OpaqueBlock24J* self, std.sg* _First, std.sg* _Last, std.sg* _Dest)
    {
        return (jnk(_First, _Last, _Dest, ((std.tb*)(self))));
    }
    unsafe internal static ulong MaxSgCount(std.OpaqueBlock24J* self)
    {
        return (576460752303423487);
    }
    /// <summary>
    /// The 32-byte element size here matches the 32 bytes that DeleteSg frees.
    /// </summary>
    unsafe internal static std.sg* AllocateSg(std.tb* self, ulong _Count)
    {
        if (_Count > 576460752303423487)
        {
            gek();
        }
        ulong _Size = _Count * 32;
        return ((std.sg*)((_Size >= 0x1000) ? gla(_Size) : ((_Size != 0) ? @new(_Size) : null)));
    }
    unsafe internal static std.tb* PassThroughTb(std.tb* self)
    {
        return (self);
    }
    /// <summary>
    /// Range move through jnl, with self reinterpreted as the tc allocator used by AllocateNn.
    /// </summary>
    unsafe internal static void MoveNnRange(std.OpaqueBlock24V* self, std.nn* _First, std.nn* _Last, std.nn* _Dest)
    {
        jnl(_First, _Last, _Dest, ((std.tc*)(self)));
    }
    unsafe internal static std.nn* MoveNnRangeResult(std.OpaqueBlock24V* self, std.nn* _First, std.nn* _Last, std.nn* _Dest)
    {
        return (jnl(_First, _Last, _Dest, ((std.tc*)(self))));
    }
    unsafe internal static ulong MaxNnCount(std.OpaqueBlock24V* self)
    {
        return (1152921504606846975);
    }
    /// <summary>
    /// Allocation for 16-byte elements, using the same limit as MaxNnCount.
    /// </summary>
    unsafe internal static std.nn* AllocateNn(std.tc* self, ulong _Count)
    {
        if (_Count > 1152921504606846975)
        {
            gek();
        }
        ulong _Size = _Count * 16;
        return ((std.nn*)((_Size >= 0x1000) ? gla(_Size) : ((_Size != 0) ? @new(_Size) : null)));
    }
    unsafe internal static std.tc* PassThroughTc(std.tc* self)
    {
        return (self);
    }
    /// <summary>
    /// Range move through jnm, with self reinterpreted as the td allocator used by AllocateMa.
    /// </summary>
    unsafe internal static void MoveMaRange(std.OpaqueBlock24L* self, std.ma* _First, std.ma* _Last, std.ma* _Dest)
    {
        jnm(_First, _Last, _Dest, ((std.td*)(self)));
    }
    unsafe internal static std.ma* MoveMaRangeResult(std.OpaqueBlock24L* self, std.ma* _First, std.ma* _Last, std.ma* _Dest)
    {
        return (jnm(_First, _Last, _Dest, ((std.td*)(self))));
    }
    unsafe internal static ulong MaxMaCount(std.OpaqueBlock24L* self)
    {
        return (1152921504606846975);
    }
    /// <summary>
    /// Allocation for 16-byte elements, using the same limit and threshold as AllocateNn.
    /// </summary>
    unsafe internal static std.ma* AllocateMa(std.td* self, ulong _Count)
    {
        if (_Count > 1152921504606846975)
        {
            gek();
        }
        ulong _Size = _Count * 16;
        return ((std.ma*)((_Size >= 0x1000) ? gla(_Size) : ((_Size != 0) ? @new(_Size) : null)));
    }
    unsafe internal static std.td* PassThroughTd(std.td* self)
    {
        return (self);
    }
    /// <summary>
    /// Range move through jnn, with self reinterpreted as the te allocator used by AllocateNo.
    /// </summary>
    unsafe internal static void MoveNoRange(std.OpaqueBlock24N* self, std.no* _First, std.no* _Last, std.no* _Dest)
    {
        jnn(_First, _Last, _Dest, ((std.te*)(self)));
    }
    unsafe internal static std.no* MoveNoRangeResult(std.OpaqueBlock24N* self, std.no* _First, std.no* _Last, std.no* _Dest)
    {
        return (jnn(_First, _Last, _Dest, ((std.te*)(self))));
    }
    unsafe internal static ulong MaxNoCount(std.OpaqueBlock24N* self)
    {
        return (1152921504606846975);
    }
    /// <summary>
    /// Allocation for 16-byte elements. A count of 0 returns null without calling either allocator.
    /// </summary>
    unsafe internal static std.no* AllocateNo(std.te* self, ulong _Count)
    {
        if (_Count > 1152921504606846975)
        {
            gek();
        }
        ulong _Size = _Count * 16;
        return ((std.no*)((_Size >= 0x1000) ? gla(_Size) : ((_Size != 0) ? @new(_Size) : null)));
    }
    unsafe internal static std.te* PassThroughTe(std.te* self)
    {
        return (self);
    }
    /// <summary>
    /// Capacities above 576460752303423487, the value MaxKaCount returns, reach jfw. After that
    /// check, gms is called with the requested capacity.
    /// </summary>
    unsafe internal static void ReserveKa(std.OpaqueBlock24F* self, ulong _Newcapacity)
    {
        if (576460752303423487 < _Newcapacity)
        {
            jfw();
        }
        gms(self, _Newcapacity);
    }
    unsafe internal static ulong MaxKaCount(std.OpaqueBlock24F* self)
    {
        return (576460752303423487);
    }
    /// <summary>
    /// Empty bodies: calling any of these four NoOp helpers has no effect on self.
    /// </summary>
    unsafe internal static void NoOpVu(std.vu* self)
    {
    }
    unsafe internal static void NoOpWa(std.wa* self)
    {
    }
    unsafe internal static void NoOpWc(std.wc* self)
    {
    }
    unsafe internal static void NoOpWg(std.wg* self)
    {
    }
    /// <summary>
    /// Same address, new type. The contents are not touched, and MoveSmRange performs this cast
    /// inline.
    /// </summary>
    unsafe internal static std.ty* CastSuToTy(std.OpaqueBlock24I* self)
    {
        return (((std.ty*)(self)));
    }
    /// <summary>
    /// Makes the same jnc call as MoveSmRange. The tag argument is not passed to jnc.
    /// </summary>
    unsafe internal static void MoveSmRangeAlloc(std.OpaqueBlock24I* self, std.sm* _First, std.sm* _Last, std.sm* _Dest, std.bn tag)
    {
        jnc(_First, _Last, _Dest, ((std.ty*)(self)));
    }
    /// <summary>
    /// Returns the same limit as MaxSmCount, but takes the allocator instead of the block.
    /// </summary>
    unsafe internal static ulong MaxSmCountTy(std.ty* allocator)
    {
        return (384307168202282325);
    }
    /// <summary>
    /// Gives the OpaqueBlock24O block the sy allocator type that the Rm move and allocation helpers
    /// expect.
    /// </summary>
    unsafe internal static std.sy* CastSjToSy(std.OpaqueBlock24O* self)
    {
        return (((std.sy*)(self)));
    }
    unsafe internal static void MoveRmRangeAlloc(std.OpaqueBlock24O* self, std.NativeHistoryStateRef* _First, std.NativeHistoryStateRef* _Last, std.NativeHistoryStateRef* _Dest, std.bn tag)
    {
        jne(_First, _Last, _Dest, ((std.sy*)(self)));
    }
    /// <summary>
    /// Returns self, not _Al.
    /// </summary>
    unsafe internal static std.sy* PassThroughSyAl(std.sy* self, std.sy* _Al)
    {
        return (self);
    }
    unsafe internal static ulong MaxRmCountSy(std.sy* allocator)
    {
        return (1152921504606846975);
    }
    /// <summary>
    /// Gives the OpaqueBlock24H block the sz type that MoveSiRange and AllocateSi use.
    /// </summary>
    unsafe internal static std.sz* CastShToSz(std.OpaqueBlock24H* self)
    {
        return (((std.sz*)(self)));
    }
    unsafe internal static void MoveSiRangeAlloc(std.OpaqueBlock24H* self, std.si* _First, std.si* _Last, std.si* _Dest, std.bn tag)
    {
        jnh(_First, _Last, _Dest, ((std.sz*)(self)));
    }
    unsafe internal static ulong MaxSiCountSz(std.sz* allocator)
    {
        return (768614336404564650);
    }
    /// <summary>
    /// Gives the OpaqueBlock24G block the ue type that the Au helpers use.
    /// </summary>
    unsafe internal static std.ue* CastTaToUe(std.OpaqueBlock24G* self)
    {
        return (((std.ue*)(self)));
    }
    unsafe internal static void MoveAuRangeAlloc(std.OpaqueBlock24G* self, std.au* _First, std.au* _Last, std.au* _Dest, std.bn tag)
    {
        jnj(_First, _Last, _Dest, ((std.ue*)(self)));
    }
    unsafe internal static ulong MaxAuCountUe(std.ue* allocator)
    {
        return (576460752303423487);
    }
    unsafe internal static std.tb* CastSfToTb(std.OpaqueBlock24J* self)
    {
        return (((std.tb*)(self)));
    }
    /// <summary>
    /// Makes the same jnk call as MoveSgRange.
    /// </summary>
    unsafe internal static void MoveSgRangeAlloc(std.OpaqueBlock24J* self, std.sg* _First, std.sg* _Last, std.sg* _Dest, std.bn tag)
    {
        jnk(_First, _Last, _Dest, ((std.tb*)(self)));
    }
    unsafe internal static ulong MaxSgCountTb(std.tb* allocator)
    {
        return (576460752303423487);
    }
    /// <summary>
    /// Gives the OpaqueBlock24V block the tc type used by the Nn helpers.
    /// </summary>
    unsafe internal static std.tc* CastSdToTc(std.OpaqueBlock24V* self)
    {
        return (((std.tc*)(self)));
    }
    unsafe internal static void MoveNnRangeAlloc(std.OpaqueBlock24V* self, std.nn* _First, std.nn* _Last, std.nn* _Dest, std.bn tag)
    {
        jnl(_First, _Last, _Dest, ((std.tc*)(self)));
    }
    unsafe internal static ulong MaxNnCountTc(std.tc* allocator)
    {
        return (1152921504606846975);
    }
    /// <summary>
    /// Gives the OpaqueBlock24L block the td type used by the Ma helpers.
    /// </summary>
    unsafe internal static std.td* CastSeToTd(std.OpaqueBlock24L* self)
    {
        return (((std.td*)(self)));
    }
    unsafe internal static void MoveMaRangeAlloc(std.OpaqueBlock24L* self, std.ma* _First, std.ma* _Last, std.ma* _Dest, std.bn tag)
    {
        jnm(_First, _Last, _Dest, ((std.td*)(self)));
    }
    unsafe internal static ulong MaxMaCountTd(std.td* allocator)
    {
        return (1152921504606846975);
    }
    /// <summary>
    /// Gives the OpaqueBlock24N block the te type used by the No helpers.
    /// </summary>
    unsafe internal static std.te* CastScToTe(std.OpaqueBlock24N* self)
    {
        return (((std.te*)(self)));
    }
    unsafe internal static void MoveNoRangeAlloc(std.OpaqueBlock24N* self, std.no* _First, std.no* _Last, std.no* _Dest, std.bn tag)
    {
        jnn(_First, _Last, _Dest, ((std.te*)(self)));
    }
    unsafe internal static ulong MaxNoCountTe(std.te* allocator)
    {
        return (1152921504606846975);
    }
    /// <summary>
    /// Returns the same limit as MaxKaCount and the ReserveKa check. The OpaqueBlock24F block is
    /// passed as kd in MoveAtRange.
    /// </summary>
    unsafe internal static ulong MaxKdCount(std.kd* allocator)
    {
        return (576460752303423487);
    }
    /// <summary>
    /// Each of the following casts gives a u-series pointer one of the allocator types (ty, sy, sz,
    /// ue, tb, tc, td, te) at the same address.
    /// </summary>
    unsafe internal static std.ty* CastUxToTy(std.ux* self)
    {
        return (((std.ty*)(self)));
    }
    unsafe internal static std.sy* CastUcToSy(std.uc* self)
    {
        return (((std.sy*)(self)));
    }
    unsafe internal static std.sz* CastUdToSz(std.ud* self)
    {
        return (((std.sz*)(self)));
    }
    unsafe internal static std.ue* CastUzToUe(std.uz* self)
    {
        return (((std.ue*)(self)));
    }
    unsafe internal static std.tb* CastUfToTb(std.uf* self)
    {
        return (((std.tb*)(self)));
    }
    unsafe internal static std.tc* CastUgToTc(std.ug* self)
    {
        return (((std.tc*)(self)));
    }
    unsafe internal static std.td* CastUhToTd(std.uh* self)
    {
        return (((std.td*)(self)));
    }
    unsafe internal static std.te* CastUiToTe(std.ui* self)
    {
        return (((std.te*)(self)));
    }
    /// <summary>
    /// Returns a long pointer unchanged. The PassThrough helpers that follow do the same for dbcore
    /// and std pointer types.
    /// </summary>
    unsafe internal static long* PassThroughLongPtr(long* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static dbcore.DBImgHistoryState* PassThroughImgHistoryState(dbcore.DBImgHistoryState* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static dbcore.DBImgHistoryState* PassThroughImgHistoryStateVal(dbcore.DBImgHistoryState* _Val)
    {
        return (_Val);
    }
    unsafe internal static std.NativeHistoryStateRef* PassThroughRmIb(std.NativeHistoryStateRef* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static dbcore.DBSmartFilter* PassThroughSmartFilter(dbcore.DBSmartFilter* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static dbcore.DBSmartFilter* PassThroughSmartFilterVal(dbcore.DBSmartFilter* _Val)
    {
        return (_Val);
    }
    unsafe internal static std.NativeSmartFilterRef* PassThroughRo(std.NativeSmartFilterRef* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static dbcore.DBResource* PassThroughResource(dbcore.DBResource* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static dbcore.DBResource* PassThroughResourceVal(dbcore.DBResource* _Val)
    {
        return (_Val);
    }
    unsafe internal static std.NativeResourceRef* PassThroughRp(std.NativeResourceRef* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static dbcore.DBTag* PassThroughTag(dbcore.DBTag* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static dbcore.DBTag* PassThroughTagVal(dbcore.DBTag* _Val)
    {
        return (_Val);
    }
    unsafe internal static std.tp* PassThroughTp(std.tp* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static dbcore.DBRefFolderAttrib* PassThroughRefFolderAttrib(dbcore.DBRefFolderAttrib* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static dbcore.DBRefFolderAttrib* PassThroughRefFolderAttribVal(dbcore.DBRefFolderAttrib* _Val)
    {
        return (_Val);
    }
    unsafe internal static std.tj* PassThroughTj(std.tj* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static dbcore.DBFilterAttrib* PassThroughFilterAttrib(dbcore.DBFilterAttrib* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static dbcore.DBFilterAttrib* PassThroughFilterAttribVal(dbcore.DBFilterAttrib* _Val)
    {
        return (_Val);
    }
    unsafe internal static std.ti* PassThroughTi(std.ti* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static dbcore.DBSmartFilterAttrib* PassThroughSmartFilterAttrib(dbcore.DBSmartFilterAttrib* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static dbcore.DBSmartFilterAttrib* PassThroughSmartFilterAttribVal(dbcore.DBSmartFilterAttrib* _Val)
    {
        return (_Val);
    }
    unsafe internal static std.th* PassThroughTh(std.th* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static dbcore.AppInfo* PassThroughAppInfo(dbcore.AppInfo* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static dbcore.DBReactor* PassThroughReactorVal(dbcore.DBReactor* _Val)
    {
        return (_Val);
    }
    unsafe internal static std.mv* PassThroughMv(std.mv* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static dbcore.DBRefFolderTree* PassThroughRefFolderTree(dbcore.DBRefFolderTree* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static dbcore.DBRefFolderTree* PassThroughRefFolderTreeVal(dbcore.DBRefFolderTree* _Val)
    {
        return (_Val);
    }
    unsafe internal static std.mv* PassThroughMvAlt(std.mv* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static std.OpaqueBlock24O* PassThroughSj(std.OpaqueBlock24O* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static std.sl* PassThroughSl(std.sl* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static dbcore.DBFilter* PassThroughFilter(dbcore.DBFilter* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static sbyte** PassThroughSbytePtr(sbyte** _Arg)
    {
        return (_Arg);
    }
    unsafe internal static dbcore.DBEntitySelectQuery* PassThroughEntitySelectQueryVal(dbcore.DBEntitySelectQuery* _Val)
    {
        return (_Val);
    }
    unsafe internal static dbcore.DBVolumeSelectQuery* PassThroughVolumeSelectQueryVal(dbcore.DBVolumeSelectQuery* _Val)
    {
        return (_Val);
    }
    unsafe internal static dbcore.DBPathSelectQuery* PassThroughPathSelectQueryVal(dbcore.DBPathSelectQuery* _Val)
    {
        return (_Val);
    }
    /// <summary>
    /// Frees 56 bytes at _Ptr with delete. The size must match the size the block was allocated
    /// with.
    /// </summary>
    unsafe internal static void DeallocateTz(std.ub* _Al, std.tz* _Ptr)
    {
        delete(_Ptr, 56);
    }
    unsafe internal static std.sy* PassThroughSy(std.sy* _Arg)
    {
        return (_Arg);
    }
    /// <summary>
    /// Moves the Rm range through jqi. MoveRmRange uses jne and MoveRmRangeSj uses jqy for the same
    /// argument types.
    /// </summary>
    unsafe internal static std.NativeHistoryStateRef* MoveRmRangeTo(std.OpaqueBlock24O* self, std.NativeHistoryStateRef* _First, std.NativeHistoryStateRef* _Last, std.NativeHistoryStateRef* _Dest)
    {
        return (jqi(_First, _Last, _Dest, ((std.sy*)(self))));
    }
    /// <summary>
    /// Moves the range through jql, with self reinterpreted as nt, and returns jql's result.
    /// </summary>
    unsafe internal static std.mw* MoveMwRange(std.OpaqueBlock24R* self, std.mw* _First, std.mw* _Last, std.mw* _Dest)
    {
        return (jql(_First, _Last, _Dest, ((std.nt*)(self))));
    }
    unsafe internal static std.up* PassThroughUp(std.up* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static std.kd* PassThroughKd(std.kd* _Arg)
    {
        return (_Arg);
    }
    /// <summary>
    /// Moves the range through jqo, with the OpaqueBlock24F block passed as kd, and returns the
    /// result.
    /// </summary>
    unsafe internal static std.at* MoveAtRange(std.OpaqueBlock24F* self, std.at* _First, std.at* _Last, std.at* _Dest)
    {
        return (jqo(_First, _Last, _Dest, ((std.kd*)(self))));
    }
    /// <summary>
    /// Empty body: the range bounds are not read.
    /// </summary>
    unsafe internal static void NoOpHaRange(std.ha** _First, std.ha** _Last)
    {
    }
    unsafe internal static std.ha* PassThroughHa(std.ha* _Ptr)
    {
        return (_Ptr);
    }
    unsafe internal static std.NativeResourceRef* PassThroughRpPtr(std.NativeResourceRef* _Ptr)
    {
        return (_Ptr);
    }
    unsafe internal static std.NativeSmartFilterRef* PassThroughRoPtr(std.NativeSmartFilterRef* _Ptr)
    {
        return (_Ptr);
    }
    unsafe internal static std.NativePreviewRef* PassThroughRbPtr(std.NativePreviewRef* _Ptr)
    {
        return (_Ptr);
    }
    unsafe internal static std.ml* PassThroughMl(std.ml* _Ptr)
    {
        return (_Ptr);
    }
    /// <summary>
    /// Calls joa on the element, passing 0 as its second argument.
    /// </summary>
    unsafe internal static void DestroySm(std.ty* allocator, std.sm* _Ptr)
    {
        joa(_Ptr, 0);
    }
    /// <summary>
    /// Calls ili on the element. DeleteSg makes this same call before it optionally frees the
    /// memory.
    /// </summary>
    unsafe internal static void DestroySg(std.tb* allocator, std.sg* _Ptr)
    {
        ili(_Ptr);
    }
    unsafe internal static std.OpaqueBlock16A* PassThroughMu(std.OpaqueBlock16A* _Ptr)
    {
        return (_Ptr);
    }
    unsafe internal static std.rs* PassThroughRs(std.rs* _Ptr)
    {
        return (_Ptr);
    }
    unsafe internal static std.mv* PassThroughMvPtr(std.mv* _Ptr)
    {
        return (_Ptr);
    }
    unsafe internal static dbcore.DBReactor** PassThroughReactorPtrPtr(dbcore.DBReactor** _Arg)
    {
        return (_Arg);
    }
    /// <summary>
    /// Calls kzk on the reactor, the first step DeleteDbReactor also takes.
    /// </summary>
    unsafe internal static void DestroyDbReactor(dbcore.DBReactor* _Obj)
    {
        kzk(_Obj);
    }
    unsafe internal static std.sn* PassThroughSn(std.sn* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static std.OpaqueBlock16B* PassThroughSo(std.OpaqueBlock16B* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static std.ss* PassThroughSs(std.ss* _Arg)
    {
        return (_Arg);
    }
    /// <summary>
    /// Applies the same guard as AllocateSm but only returns the byte count, without allocating.
    /// For example, 100 elements give 4800.
    /// </summary>
    unsafe internal static ulong ComputeSmBytes(ulong _Count)
    {
        if (384307168202282325 < _Count)
        {
            gek();
        }
        return (_Count * 48);
    }
    /// <summary>
    /// Third Rm range move, this one through jqy. It returns jqy's result.
    /// </summary>
    unsafe internal static std.NativeHistoryStateRef* MoveRmRangeSj(std.OpaqueBlock24O* self, std.NativeHistoryStateRef* _First, std.NativeHistoryStateRef* _Last, std.NativeHistoryStateRef* _Dest)
    {
        return (jqy(_First, _Last, _Dest, ((std.sy*)(self))));
    }
    /// <summary>
    /// Applies the 24-byte guard from AllocateSi and returns the size only. For example, 100
    /// elements give 2400.
    /// </summary>
    unsafe internal static ulong ComputeSiBytes(ulong _Count)
    {
        if (768614336404564650 < _Count)
        {
            gek();
        }
        return (_Count * 24);
    }
    unsafe internal static std.tf* PassThroughTf(std.tf* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static std.NativeReactorRef* PassThroughRq(std.NativeReactorRef* _Arg)
    {
        return (_Arg);
    }
    /// <summary>
    /// Calls ili on the object first. Its storage is freed only when bit 0 of flags is set: flags 0
    /// destroys in place, and flags 1 also frees 32 bytes. self is returned in both cases.
    /// </summary>
    unsafe internal static void* DeleteSg(std.sg* self, uint flags)
    {
        ili(self);
        if (((flags & 1) != 0))
        {
            delete(self, 32);
        }
        return (self);
    }
    /// <summary>
    /// Same pattern as DeleteSg: kzk first, then a 48-byte (6 × 8) free when bit 0 of flags is set.
    /// </summary>
    unsafe internal static void* DeleteDbReactor(dbcore.DBReactor* self, uint flags)
    {
        kzk(self);
        if (((flags & 1) != 0))
        {
            delete(self, 6 * 8);
        }
        return (self);
    }
    /// <summary>
    /// Reinterprets the pointer at the same address. No conversion code runs.
    /// </summary>
    unsafe internal static std.at* CastHaToAt(std.ha* _Val)
    {
        return ((std.at*)(_Val));
    }
    /// <summary>
    /// Target first, source second. Each Assign helper that follows calls a separate native
    /// function chosen for its pair of types.
    /// </summary>
    unsafe internal static void AssignImgHistoryStateRef(dbcore.DBImgHistoryState* _Obj, dbcore.DBImgHistoryState* source)
    {
        jro(_Obj, source);
    }
    unsafe internal static void AssignSmartFilter(dbcore.DBSmartFilter* _Obj, dbcore.DBSmartFilter* source)
    {
        jrp(_Obj, source);
    }
    unsafe internal static void AssignResource(dbcore.DBResource* _Obj, dbcore.DBResource* source)
    {
        jrq(_Obj, source);
    }
    unsafe internal static void AssignTag(dbcore.DBTag* _Obj, dbcore.DBTag* source)
    {
        jrr(_Obj, source);
    }
    unsafe internal static void AssignRefFolderAttrib(dbcore.DBRefFolderAttrib* _Obj, dbcore.DBRefFolderAttrib* source)
    {
        jrs(_Obj, source);
    }
    unsafe internal static void AssignFilterAttrib(dbcore.DBFilterAttrib* _Obj, dbcore.DBFilterAttrib* source)
    {
        jrt(_Obj, source);
    }
    unsafe internal static void AssignSmartFilterAttrib(dbcore.DBSmartFilterAttrib* _Obj, dbcore.DBSmartFilterAttrib* source)
    {
        jru(_Obj, source);
    }
    /// <summary>
    /// The source here is an AppInfo, not another reactor, and kzj receives the two pointers as
    /// they are passed in.
    /// </summary>
    unsafe internal static void AssignReactorAppInfo(dbcore.DBReactor* _Obj, dbcore.AppInfo* source)
    {
        kzj(_Obj, source);
    }
    /// <summary>
    /// The single object pointer goes to hxo. ResetVolumeSelectQuery and ResetPathSelectQuery
    /// follow the same one-argument form with kzh and lcg.
    /// </summary>
    unsafe internal static void ResetUserImgAttrib(dbcore.DBUserImgAttrib* _Obj)
    {
        hxo(_Obj);
    }
    unsafe internal static void AssignClause(dbcore.DBClause* _Obj, dbcore.DBClause* source)
    {
        kxx(_Obj, source);
    }
    unsafe internal static void AssignFilter(dbcore.DBFilter* _Obj, dbcore.DBFilter* source)
    {
        hcr(_Obj, source);
    }
    /// <summary>
    /// The source passed to lck is a std.at pointer, not another DBEntitySelectQuery.
    /// </summary>
    unsafe internal static void AssignEntitySelectQuery(dbcore.DBEntitySelectQuery* _Obj, std.at* source)
    {
        lck(_Obj, source);
    }
    unsafe internal static void ResetVolumeSelectQuery(dbcore.DBVolumeSelectQuery* _Obj)
    {
        kzh(_Obj);
    }
    unsafe internal static void ResetPathSelectQuery(dbcore.DBPathSelectQuery* _Obj)
    {
        lcg(_Obj);
    }
    /// <summary>
    /// Saves the current value of *_Val, overwrites it with *_New_val, and returns the saved value.
    /// *_New_val is left as it was. A caller that drops the return value loses its only copy of the
    /// old pointer here.
    /// </summary>
    unsafe internal static std.tz* ExchangeTz(std.tz** _Val, std.tz** _New_val)
    {
        std.tz* _Tmp = (*(std.tz**)(_Val));
        *(std.tz**)(_Val) = (*(std.tz**)(_New_val));
        return (_Tmp);
    }
    unsafe internal static void NoOpTzPtr(std.tz** _Obj)
    {
    }
    /// <summary>
    /// Copies the 8-byte value at _Arg into the first slot of self and returns self, so the call
    /// can be chained.
    /// </summary>
    unsafe internal static std.yo* AssignYoFromLong(std.yo* self, long* _Arg)
    {
        *(long*)(self) = (*(long*)(_Arg));
        return (self);
    }
    unsafe internal static std.rs* PassThroughRsPtr(std.rs* _Ptr)
    {
        return (_Ptr);
    }
    unsafe internal static std.ha* PassThroughHaArg(std.ha* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static std.sm* PassThroughSmPtr2(std.sm* _Ptr)
    {
        return (_Ptr);
    }
    unsafe internal static std.sm* PassThroughSmArg(std.sm* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static std.NativeHistoryStateRef* PassThroughRmPtr2(std.NativeHistoryStateRef* _Ptr)
    {
        return (_Ptr);
    }
    unsafe internal static std.sy* PassThroughSyArg(std.sy* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static std.si* PassThroughSiPtr2(std.si* _Ptr)
    {
        return (_Ptr);
    }
    unsafe internal static std.si* PassThroughSiArg(std.si* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static std.au* PassThroughAuPtr2(std.au* _Ptr)
    {
        return (_Ptr);
    }
    unsafe internal static std.sg* PassThroughSgPtr2(std.sg* _Ptr)
    {
        return (_Ptr);
    }
    unsafe internal static std.sg* PassThroughSgArg(std.sg* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static std.nn* PassThroughNnPtr(std.nn* _Ptr)
    {
        return (_Ptr);
    }
    unsafe internal static std.ma* PassThroughMaPtr2(std.ma* _Ptr)
    {
        return (_Ptr);
    }
    unsafe internal static std.no* PassThroughNoPtr(std.no* _Ptr)
    {
        return (_Ptr);
    }
    unsafe internal static std.sy* PassThroughSyPtr(std.sy* _Arg)
    {
        return (_Arg);
    }
    /// <summary>
    /// All five SetTokenNode helpers call kyq. The compiler picks the overload from the source
    /// argument's static type.
    /// </summary>
    unsafe internal static void SetTokenNodeAt(dbcore.token_node* _Obj, std.at* source)
    {
        kyq(_Obj, source);
    }
    unsafe internal static void SetTokenNodeAu(dbcore.token_node* _Obj, std.au* source)
    {
        kyq(_Obj, source);
    }
    unsafe internal static void SetTokenNodeAtCopy(dbcore.token_node* _Obj, std.at* source)
    {
        kyq(_Obj, source);
    }
    unsafe internal static void SetTokenNodeClause(dbcore.token_node* _Obj, dbcore.DBClause* source)
    {
        kyq(_Obj, source);
    }
    /// <summary>
    /// Dereferences the pointer and passes the long value itself, so the overload taking a long is
    /// chosen rather than a pointer overload.
    /// </summary>
    unsafe internal static void SetTokenNodeLong(dbcore.token_node* _Obj, long* source)
    {
        kyq(_Obj, *(long*)(source));
    }
    unsafe internal static std.sw* PassThroughSw(std.sw* _Val)
    {
        return (_Val);
    }
    unsafe internal static std.NativeHistoryStateRef* PassThroughRmPtr3(std.NativeHistoryStateRef* _Ptr)
    {
        return (_Ptr);
    }
    /// <summary>
    /// Returns self. The _Exact_args_t argument only selects this overload.
    /// </summary>
    unsafe internal static std.CopyGuard* PassThroughDi(std.CopyGuard* self, std._Exact_args_t tag)
    {
        return (self);
    }
    unsafe internal static std.mw* PassThroughMwPtr(std.mw* _Ptr)
    {
        return (_Ptr);
    }
    unsafe internal static std.rs* PassThroughRsArg(std.rs* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static std.at* PassThroughAtPtr(std.at* _Ptr)
    {
        return (_Ptr);
    }
    /// <summary>
    /// Passes destination then source to icn.
    /// </summary>
    unsafe internal static void CopyHa(std.fm* allocator, std.ha* _Ptr, std.ha* source)
    {
        icn(_Ptr, source);
    }
    unsafe internal static std.sm* PassThroughSmCopy(std.sm* _Arg)
    {
        return (_Arg);
    }
    /// <summary>
    /// Passes destination then source to mon. CopySmValue uses jac for the same types.
    /// </summary>
    unsafe internal static void CopySmFrom(std.ty* allocator, std.sm* _Ptr, std.sm* source)
    {
        mon(_Ptr, source);
    }
    unsafe internal static std.NativeHistoryStateRef* PassThroughRmArg(std.NativeHistoryStateRef* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static std.nn* PassThroughNnArg(std.nn* _Arg)
    {
        return (_Arg);
    }
    unsafe internal static std.ma* PassThroughMaArg(std.ma* _Arg)
    {
        return (_Arg);
    }
    /// <summary>
    /// Swaps two DBRefFolder pointers through a temporary, with the same ordering requirement as
    /// SwapDbReactor.
    /// </summary>
    unsafe internal static void SwapDbRefFolder(dbcore.DBRefFolder** _Left, dbcore.DBRefFolder** _Right)
    {
        dbcore.DBRefFolder* _Tmp = *(dbcore.DBRefFolder**)(_Left);
        *(dbcore.DBRefFolder**)(_Left) = *(dbcore.DBRefFolder**)(_Right);
        *(dbcore.DBRefFolder**)(_Right) = _Tmp;
    }
    unsafe internal static dbcore.DBRefFolder** PassThroughRefFolderPtr(dbcore.DBRefFolder** _Arg)
    {
        return (_Arg);
    }
    /// <summary>
    /// Calls hgj on the folder.
    /// </summary>
    unsafe internal static void DestroyRefFolder(dbcore.DBRefFolder* _Obj)
    {
        hgj(_Obj);
    }
}
