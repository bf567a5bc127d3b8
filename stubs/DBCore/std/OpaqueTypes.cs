// Stand-in for the native catalog database (DBCore): the standard-library types that the wrapper's
// helpers (Module1) only pass along, as blocks of the byte size those helpers count with. The
// OpaqueBlock24 ones are vectors: first, last and end-of-storage pointers.
using System.Runtime.InteropServices;

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 48)] public struct sm { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct si { }
    [StructLayout(LayoutKind.Sequential, Size = 32)] public struct au { }
    [StructLayout(LayoutKind.Sequential, Size = 32)] public struct sg { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] public struct nn { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] public struct ma { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] public struct no { }
    [StructLayout(LayoutKind.Sequential, Size = 56)] public struct tz { }
    [StructLayout(LayoutKind.Sequential, Size = 32)] public struct at { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] public struct OpaqueBlock16B { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct OpaqueBlock24F { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct OpaqueBlock24G { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct OpaqueBlock24H { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct OpaqueBlock24I { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct OpaqueBlock24J { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct OpaqueBlock24L { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct OpaqueBlock24N { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct OpaqueBlock24O { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct OpaqueBlock24R { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct OpaqueBlock24S { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct OpaqueBlock24V { }

    public struct sy { }
    public struct ty { }
    public struct tb { }
    public struct ue { }
    public struct te { }
    public struct td { }
    public struct tc { }
    public struct sz { }
    public struct rs { }
    public struct ha { }
    public struct bn { }
    public struct mw { }
    public struct mv { }
    public struct ua { }
    public struct kd { }
    public struct fi { }
    public struct up { }
    public struct ss { }
    public struct sn { }
    public struct yo { }
    public struct wh { }
    public struct wd { }
    public struct wb { }
    public struct vv { }
    public struct tp { }
    public struct tj { }
    public struct ti { }
    public struct th { }
    public struct tf { }
    public struct sw { }
    public struct sl { }
    public struct ml { }
    public struct fr { }
    public struct CopyGuard { }
    public struct wg { }
    public struct wc { }
    public struct wa { }
    public struct vu { }
    public struct vr { }
    public struct uz { }
    public struct ux { }
    public struct ui { }
    public struct uh { }
    public struct ug { }
    public struct uf { }
    public struct ud { }
    public struct uc { }
    public struct ub { }
    public struct tx { }
    public struct tv { }
    public struct nt { }
    public struct np { }
    public struct fm { }
    public struct _Exact_args_t { }
}
