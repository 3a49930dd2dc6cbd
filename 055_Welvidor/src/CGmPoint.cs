/*
 * Maps the native CGmPoint, CGmVector and CGmLine structs onto C# structs with fixed byte sizes of
 * 24, 24 and 48 and no managed fields, so instances can be passed by pointer. Each Copy passes
 * both pointers straight to a native helper.
 */
using System.Runtime.InteropServices;

/*!
** @brief MCRev的CGmPoint结构体重映射到C#结构体.
*/
[StructLayout(LayoutKind.Sequential, Size = 24)]
public struct CGmPoint
{
    public static unsafe void Copy(CGmPoint* p_left, CGmPoint* p_right)
    {
        MeldaBex_RC.Core.Graphics_ManagedInterfaceHelper.CGmPointCopy(p_left, p_right);
    }
};

/*
* @brief MCRev的CGmVector结构体重映射到C#结构体.
*/
[StructLayout(LayoutKind.Sequential, Size = 24)]
public struct CGmVector
{
    public static unsafe void Copy(CGmVector* p_left, CGmVector* p_right)
    {
        MeldaBex_RC.Core.Graphics_ManagedInterfaceHelper.CGmVectorCopy(p_left, p_right);
    }
};

/*!
** @brief MCRev的CGmLine结构体重映射到C#结构体.
*/
[StructLayout(LayoutKind.Sequential, Size = 48)]
public struct CGmLine
{
    public static unsafe void Copy(CGmLine* p_left, CGmLine* p_right)
    {
        MeldaBex_RC.Core.Graphics_ManagedInterfaceHelper.CGmLineCopy(p_left, p_right);
    }
};
