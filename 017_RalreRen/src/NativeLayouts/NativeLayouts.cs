// Native layouts of the C++/CLI module: value types of the given sizes, reached only through pointers.
using System.Runtime.InteropServices;

namespace NativeLayouts
{
    /// <summary>
    /// Allocator and AllocatorAdapter are both 8 bytes yet are separate types, so an Allocator*
    /// cannot go where an AllocatorAdapter* is expected without an explicit cast.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct Allocator { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct AllocatorAdapter { }
    /// <summary>
    /// The Size16 suffix matches the attribute, but only the attribute counts.
    /// sizeof(Blob008Size16) is 16, and a Blob008Size16* steps 16 bytes per increment.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct Blob008Size16 { }
    /// <summary>
    /// This layout is the same size as Blob008Size16 but a different type, so the two cannot be
    /// swapped through their pointers.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct Blob009Size16 { }
    /// <summary>
    /// These are 16 bytes like the other Size16 blobs. If the attribute is removed, the struct
    /// falls back to the 1 byte of an empty struct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct Blob010Size16 { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct Blob020Size16 { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct Blob021Size16 { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct Blob022Size16 { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct Blob026Size16 { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct Blob027Size16 { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct Blob028Size16 { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct Blob029Size16 { }
    /// <summary>
    /// From here the blobs drop to 8 bytes. Keep each name's size suffix in step with its attribute
    /// whenever either one changes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct Blob030Size8 { }
    /// <summary>
    /// As a fieldless value type this is unmanaged, which is what lets unsafe code declare a
    /// Blob031Size8* at all.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct Blob031Size8 { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct Blob033Size8 { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct Blob034Size8 { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct Blob045Size8 { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct Blob046Size8 { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct Blob051Size8 { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct Blob099Size8 { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct Blob101Size8 { }
    /// <summary>
    /// C# can produce these only as default, eight zero bytes. Any other content comes from writes
    /// through a pointer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct Blob112Size8 { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct Blob117Size8 { }
    /// <summary>
    /// At 32 bytes, stackalloc Blob118Size32[n] reserves 32 × n bytes, for example 96 for n = 3.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    public struct Blob118Size32 { }
    /// <summary>
    /// Blob119Size64 and Blob120Size64 have equal 64-byte layouts but stay separate types for
    /// pointer conversion.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 64)]
    public struct Blob119Size64 { }
    [StructLayout(LayoutKind.Sequential, Size = 64)]
    public struct Blob120Size64 { }
    /// <summary>
    /// At 56 bytes, an array of four spans 4 × 56 = 224 bytes, and element 2 starts 112 bytes in.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 56)]
    public struct Blob121Size56 { }
    [StructLayout(LayoutKind.Sequential, Size = 64)]
    public struct Blob122Size64 { }
    /// <summary>
    /// At 80 bytes these are the largest of the blobs. Blob132Size80 and Blob133Size80 differ only
    /// in name.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 80)]
    public struct Blob132Size80 { }
    [StructLayout(LayoutKind.Sequential, Size = 80)]
    public struct Blob133Size80 { }
    /// <summary>
    /// The Block layouts also carry their size in the name: Block16C to E are 16 bytes, Block24B to
    /// R are 24, Block64D and F are 64, and Block8A to F are 8.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct Block16C { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct Block16D { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct Block16E { }
    /// <summary>
    /// A Block24B* and a CGmPoint* point at blocks of equal size but do not convert to each other.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    public struct Block24B { }
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    public struct Block24D { }
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    public struct Block24F { }
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    public struct Block24L { }
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    public struct Block24M { }
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    public struct Block24O { }
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    public struct Block24R { }
    /// <summary>
    /// A local of this 64-byte type costs 64 bytes of stack even though it declares nothing inside.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 64)]
    public struct Block64D { }
    [StructLayout(LayoutKind.Sequential, Size = 64)]
    public struct Block64F { }
    /// <summary>
    /// Removing the Size attribute from Block8A, B or F would leave a 1-byte empty struct and
    /// change every pointer step over it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct Block8A { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct Block8B { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct Block8F { }
    /// <summary>
    /// ComparableRef, CompareAdapter and CopyAssignHelper have no fields, so C# code sees nothing
    /// in them to compare or copy member by member.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct ComparableRef { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct CompareAdapter { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct CopyAssignHelper { }
    /// <summary>
    /// The 128 in the name is not its size; the attribute makes DoubleVector128 8 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct DoubleVector128 { }
    /// <summary>
    /// The node and source layouts below are all 8 bytes. Adding a reference-type field to any of
    /// them would make it managed and break every pointer declared to it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct FkNode { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct FyAllocator { }
    /// <summary>
    /// GsNode and GsSource share a prefix in their names, but they are independent types with no
    /// relation in C#.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct GsNode { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct GsSource { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct HaSource { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct HbSourceIw { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct HbSourceJw { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct IntAllocator { }
    /// <summary>
    /// IntIter and IntIter2 are separate 8-byte types, not two uses of one type.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct IntIter { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct IntIter2 { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct IpNode { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct KlNode { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct LessComparer { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct ListAllocator { }
    /// <summary>
    /// ListConstIterator, ListDeallocator and ListNodeRef are 8 bytes each, and only half of
    /// ListReleaseBase's 16.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct ListConstIterator { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct ListDeallocator { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct ListNodeRef { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct LongComparer { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct LpSource { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct MemoryBlock { }
    /// <summary>
    /// Each Native*List and Native*Map layout has a Base layout of the same 8 bytes. Because
    /// structs cannot inherit, the pair are unrelated C# types.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct NativeInsulationMap { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct NativeInsulationMapBase { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct NativeProfileList { }
    /// <summary>
    /// NativeProfileListBase converts to NativeProfileList only by an explicit pointer cast, never
    /// implicitly.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct NativeProfileListBase { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct NativeSymbolBoxList { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct NativeSymbolBoxListBase { }
    /// <summary>
    /// NodeBase, NodeHolder and NullableRef are 8-byte layouts with nothing declared beyond their
    /// size.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct NodeBase { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct NodeHolder { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct NullableRef { }
    /// <summary>
    /// 48 bytes is also CGmLine's size, yet OpaqueBlock48A and OpaqueBlock48B remain separate
    /// types.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 48)]
    public struct OpaqueBlock48A { }
    [StructLayout(LayoutKind.Sequential, Size = 48)]
    public struct OpaqueBlock48B { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct OutputStream { }
    /// <summary>
    /// The nested __clr_placement_new_t is a type, not a field, so PlacementTagsA stays 8 bytes
    /// while the nested type has its own 8 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct PlacementTagsA
    {
        [StructLayout(LayoutKind.Sequential, Size = 8)]
        public struct __clr_placement_new_t { }
    }
    /// <summary>
    /// PlacementTagsF.__clr_placement_new_t and PlacementTagsA.__clr_placement_new_t share a simple
    /// name but are different types, told apart only by their outer struct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct PlacementTagsF
    {
        [StructLayout(LayoutKind.Sequential, Size = 8)]
        public struct __clr_placement_new_t { }
    }
    /// <summary>
    /// As in the other PlacementTags layouts, the nested struct adds no bytes to its outer one.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct PlacementTagsI
    {
        [StructLayout(LayoutKind.Sequential, Size = 8)]
        public struct __clr_placement_new_t { }
    }
    /// <summary>
    /// The outer and nested types can be used separately; a pointer to one says nothing about a
    /// value of the other.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct PlacementTagsN
    {
        [StructLayout(LayoutKind.Sequential, Size = 8)]
        public struct __clr_placement_new_t { }
    }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct PointWriter { }
    /// <summary>
    /// At 24 bytes this is the same size as Block24B and CGmPoint, but none of them convert into
    /// one another.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    public struct PublicBlock24B { }
    /// <summary>
    /// At 128 bytes this is the largest layout here, so a stackalloc of two of them takes 256 bytes
    /// of stack.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 128)]
    public struct Record128Bytes03 { }
    /// <summary>
    /// The Record16Bytes layouts are 16 bytes each; the first number in each name matches the
    /// attribute.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct Record16Bytes27 { }
    /// <summary>
    /// Record16Bytes28 equals Record16Bytes27 in size only; they are separate types.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct Record16Bytes28 { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct Record16Bytes30 { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct Record16Bytes44 { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct Record16Bytes49 { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct Record16Bytes50 { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct Record16Bytes77 { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct Record16Bytes78 { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct Record16Bytes80 { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct Record16Bytes81 { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct Record16Bytes88 { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct Record16Bytes90 { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct Record16Bytes91 { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct Record16Bytes92 { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct Record16Bytes93 { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct Record16Bytes94 { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct Record16Bytes98 { }
    /// <summary>
    /// Record24Bytes124, 125 and 127 are 24 bytes each.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    public struct Record24Bytes124 { }
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    public struct Record24Bytes125 { }
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    public struct Record24Bytes127 { }
    /// <summary>
    /// This is 32 bytes, the same size as Blob118Size32.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    public struct Record32Bytes06 { }
    /// <summary>
    /// At 4 bytes this is the only layout here below 8, so an array of them packs at 4-byte steps
    /// and element 3 starts 12 bytes in.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    public struct Record4Bytes106 { }
    /// <summary>
    /// This is 56 bytes, matching Blob121Size56 in size but not in type.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 56)]
    public struct Record56Bytes05 { }
    /// <summary>
    /// This is 80 bytes, like the two Size80 blobs.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 80)]
    public struct Record80Bytes01 { }
    /// <summary>
    /// The Record8Bytes layouts are 8 bytes each, the most common size in this file.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct Record8Bytes100 { }
    /// <summary>
    /// default(Record8Bytes104) is eight zero bytes, the only value C# code gives it directly.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct Record8Bytes104 { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct Record8Bytes51 { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct Record8Bytes54 { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct Record8Bytes55 { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct Record8Bytes66 { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct Record8Bytes67 { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct Record8Bytes72 { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct Record8Bytes73 { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct Record8Bytes99 { }
    /// <summary>
    /// StringBuffer is 8 bytes, like OutputStream and WideOutputStream.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct StringBuffer { }
    /// <summary>
    /// The tree layouts are 8 bytes each, and each is a distinct type for pointer parameters.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct TreeAllocatorBase { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct TreeCursor { }
    /// <summary>
    /// TreeCursorSource and TreeCursor are unrelated types even though one name contains the other.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct TreeCursorSource { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct TreeLinkA { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct TreeLinkB { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct TreeLinkHolder { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct TreeNodeAllocator { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct TreeNodeRef { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct ValueWriter { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct VectorAllocator { }
    /// <summary>
    /// VectorAllocator and VectorBase are 8 bytes each, like the other allocator layouts.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct VectorBase { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct VgNode { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct VqNode { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct WideOutputStream { }
    /// <summary>
    /// _Container_base0 through _s__ThrowInfo are 8-byte layouts kept under their names as given.
    /// Being public, they are visible outside the assembly, unlike the internal
    /// _EXCEPTION_POINTERS.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct _Container_base0 { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct _Exact_args_t { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct _Iterator_base0 { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct _Ref_count_base { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct _Zero_then_variadic_args_t { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct __std_exception_data { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct _s__ThrowInfo { }
    /// <summary>
    /// abk through qn are 8-byte layouts, and nothing about them but their size is defined here.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct abk { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct afb { }
    /// <summary>
    /// aj nests its own __clr_placement_new_t, as do ak, al, av and bg. Each outer struct keeps its
    /// 8 bytes, and each nested type is distinct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct aj
    {
        [StructLayout(LayoutKind.Sequential, Size = 8)]
        public struct __clr_placement_new_t { }
    }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct ak
    {
        [StructLayout(LayoutKind.Sequential, Size = 8)]
        public struct __clr_placement_new_t { }
    }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct al
    {
        [StructLayout(LayoutKind.Sequential, Size = 8)]
        public struct __clr_placement_new_t { }
    }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct av
    {
        [StructLayout(LayoutKind.Sequential, Size = 8)]
        public struct __clr_placement_new_t { }
    }
    /// <summary>
    /// ayc through azu are each 8 bytes, so a pointer to any of them advances 8 bytes per step.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct ayc { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct ayh { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct ayn { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct azb { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct azc { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct azd { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct azg { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct azh { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct azi { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct azl { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct azm { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct azp { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct azt { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct azu { }
    /// <summary>
    /// bcc and bcd are 8-byte layouts with no fields.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct bcc { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct bcd { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct bg
    {
        [StructLayout(LayoutKind.Sequential, Size = 8)]
        public struct __clr_placement_new_t { }
    }
    /// <summary>
    /// The short-named layouts from cm to qn, other than bg, fd and g, declare nothing but their
    /// 8-byte size.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct cm { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct dq { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct dt { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct dw { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct eg { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct eo { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct eq { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct er { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct es { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct fa { }
    /// <summary>
    /// The nested _Clear_guard is a separate 8-byte type and adds nothing to fd's own 8 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct fd
    {
        [StructLayout(LayoutKind.Sequential, Size = 8)]
        public struct _Clear_guard { }
    }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct fe { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct ff { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct fu { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct fv { }
    /// <summary>
    /// From outside, the nested type is named g.GeomHandle. It is 8 bytes and does not change g's
    /// size.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct g
    {
        [StructLayout(LayoutKind.Sequential, Size = 8)]
        public struct GeomHandle { }
    }
    /// <summary>
    /// gm through hr are 8-byte layouts; their names define nothing beyond the type.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct gm { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct go { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct gp { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct gr { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct gs { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct gu { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct hc { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct he { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct hg { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct hh { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct hi { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct hr { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct ia { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct ib { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct ic { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct ie { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct ios_base { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct it { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct iu { }
    /// <summary>
    /// kd, kw and ky have equal sizes but do not convert into one another.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct kd { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct kw { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct ky { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct le { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct ln { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct oj { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct ol { }
    /// <summary>
    /// piecewise_construct_t is an 8-byte layout here, like its neighbours.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct piecewise_construct_t { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct pu { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct pv { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct px { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct py { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct pz { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct qj { }
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct qn { }

    /// <summary>
    /// GcHandleSlot is 8 bytes, while the four layouts after it are 16.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct GcHandleSlot { }
    /// <summary>
    /// bam, ku and qv are 16 bytes, twice the 8 of the other short-named layouts.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct bam { }
    /// <summary>
    /// A ku* steps 16 bytes per increment, so element 2 of an array starts 32 bytes in.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct ku { }
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct qv { }
    /// <summary>
    /// At 16 bytes this is twice the size of ListAllocator and ListNodeRef.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct ListReleaseBase { }

    /// <summary>
    /// Bucket counts of the native hash containers.
    /// </summary>
    public enum EnumBucketCapacity
    {
        /// <summary>
        /// Each capacity doubles the previous one, from 4 up to 32768, so every value is a power of
        /// two from 2² to 2¹⁵. Casting an int is not checked, so (EnumBucketCapacity)100, or
        /// default at 0, holds a value that no member names.
        /// </summary>
        Capacity4 = 4, Capacity8 = 8, Capacity16 = 16, Capacity32 = 32, Capacity64 = 64, Capacity128 = 128,
        Capacity256 = 256, Capacity512 = 512, Capacity1024 = 1024, Capacity2048 = 2048, Capacity4096 = 4096,
        Capacity8192 = 8192, Capacity16384 = 16384, Capacity32768 = 32768,
    }
}
