// Native layouts of the C++/CLI module's standard-library instances (std::vector<CGmPoint>, std::basic_string,
// std::list and std::map of the drawing helpers): value types of the native sizes, reached only through pointers.
using System.Runtime.InteropServices;

namespace std
{
    /// <summary>
    /// Size = 1 is the single byte C++ gives an empty class, so these empty types take the same
    /// space as their native counterparts though they declare nothing.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    unsafe internal struct _Container_base0 { }
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    unsafe internal struct _Iterator_base0 { }
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    unsafe internal struct _Nil { }
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    unsafe internal struct _Zero_then_variadic_args_t { }
    /// <summary>
    /// With no fields declared, Size alone fixes these blocks at 32 bytes. Managed code has no
    /// members to read and handles each block only as a whole.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    unsafe internal struct cj { }
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    unsafe internal struct dk { }
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    unsafe internal struct dp { }
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    unsafe internal struct dt
    {
        /// <summary>
        /// _Bxty is a separate 16-byte type nested in dt. Declaring it adds no field to dt, whose
        /// 32 bytes come from dt's own Size attribute.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 16)]
        unsafe internal struct _Bxty { }
    }
    /// <summary>
    /// dv, ei and hf are one-byte blocks, like the empty types at the top.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    unsafe internal struct dv { }
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    unsafe internal struct ei { }
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    unsafe internal struct hf { }
    /// <summary>
    /// The stated Size is the struct's size, so pointer arithmetic over a run of these steps 24
    /// bytes at a time.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    unsafe internal struct hp { }
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    unsafe internal struct hq { }
    /// <summary>
    /// hr sits among the 24-byte blocks but is a single byte; neighbouring declarations need not
    /// share a size.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    unsafe internal struct hr { }
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    unsafe internal struct ht { }
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    unsafe internal struct hu { }
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    unsafe internal struct hv { }
    /// <summary>
    /// From here to the end every block is 16 bytes. Each is still its own type, so a pointer to
    /// one cannot be passed where another is expected without a cast.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct ku { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct kx { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct ky { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct kz { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct la { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct lb { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct lh { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct lx { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct ly { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct lz { }
    /// <summary>
    /// Same size does not make these types interchangeable; ma and mz differ only as types, not in
    /// layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct ma { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct me { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct mf { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct mg { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct mh { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct mi { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct mj { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct mk { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct ml { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct mm { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct mn { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct mp { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct mq { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct mr { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct ms { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct mt { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct mu { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct mv { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct mw { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct mx { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct my { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct mz { }
    /// <summary>
    /// na through nt keep the same 16-byte size and empty body.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct na { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct nc { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct nd { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct ne { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct nf { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct nh { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct ni { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct nj { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct nk { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct nl { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct nm { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct nn { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct np { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct nq { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct nr { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct ns { }
    /// <summary>
    /// Like every block here, nt is internal, so these layouts are visible only inside this
    /// assembly.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    unsafe internal struct nt { }
}
