// Native layouts of the C++/CLI module that are named inside other names (namespaces or nesting), and the
// module's start-up types (k): value types of the given sizes, reached only through pointers.
using System;
using System.Runtime.InteropServices;

namespace k
{
    /// <summary>How far the module's start-up or shut-down has come.</summary>
    internal enum Progress
    {
        NotStarted,
        Started,
        Finished,
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct LanguageSupport { }

    /// <summary>The module failed to load.</summary>
    internal class ModuleLoadException : Exception
    {
        public ModuleLoadException(string message) : base(message) { }

        public ModuleLoadException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>A second failure while the module's load failure was being handled.</summary>
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException)
            : base(message, innerException)
        {
            NestedException = nestedException;
        }

        public Exception NestedException { get; }
    }

    /// <summary>Runs the module's unload handlers when the application domain goes away.</summary>
    internal class ModuleUninitializer
    {
        internal static readonly ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

        internal void AddHandler(EventHandler handler)
        {
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }
    }
}

namespace Eigen
{
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    public struct EigenMatrixData { }

    namespace @internal
    {
        [StructLayout(LayoutKind.Sequential, Size = 8)]
        public struct EigenNormData { }

        [StructLayout(LayoutKind.Sequential, Size = 8)]
        public struct EigenProductData { }
    }
}

namespace ggp
{
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct ads { }

    [StructLayout(LayoutKind.Sequential, Size = 128)]
    public struct bbw { }
}

namespace ZenvaTo
{
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct bh
    {
        public struct __l2
        {
            [StructLayout(LayoutKind.Sequential, Size = 8)]
            public struct bbg { }
        }
    }
}

namespace NativeLayouts
{
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    public struct ad
    {
        public struct __clr_placement_new_t { }
    }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    public struct ay
    {
        public struct __clr_placement_new_t { }
    }
}
