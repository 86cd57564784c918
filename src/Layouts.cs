/*
 * Gives the bridge's native objects C# shapes whose sizes and field offsets match their 32-bit
 * layouts, so code can allocate them with Module1.@new and reach their fields through pointers.
 * Handles, roots and interfaces are a single 4-byte int. The empty explicit structs only reserve a
 * size, and the rest list their 4-byte slots in order, so a field's offset is four times its
 * position.
 */
using System.Runtime.InteropServices;

// The bridge's native classes as seen from C#: 32-bit layouts, every slot 4 bytes, +0 the vtable slot.

struct MethodInfoHandle { public int m_nHandle; }
struct ExceptionHandle { public int m_nHandle; }
struct ModuleHandle { public int m_nHandle; }
struct ParameterInfoHandle { public int m_nHandle; }
struct PropertyInfoHandle { public int m_nHandle; }
struct TypeHandle { public int m_nHandle; }
struct MethodArrayHandle { public int m_nHandle; }
struct StreamHandle { public int m_nHandle; }
struct ConstructorInfoHandle { public int m_nHandle; }
struct AssemblyRoot { public int m_nHandle; }
struct ModuleArrayRoot { public int m_nHandle; }
struct ConstructorInfoRoot { public int m_nHandle; }
struct ObjectRoot { public int m_nHandle; }
struct FieldInfoRoot { public int m_nHandle; }
struct TypeRoot { public int m_nHandle; }

struct IDotNetAssembly { public int m_pVtbl; }
struct IDotNetInstance { public int m_pVtbl; }

/// <summary>
/// These have no fields, only a size: sizeof gives 28, the number of bytes New allocates, and the
/// contents are reached only through Module1.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 28)] struct CDotNetAssembly { }
[StructLayout(LayoutKind.Explicit, Size = 28)] struct AssemblyArray { }
[StructLayout(LayoutKind.Explicit, Size = 28)] struct AssemblyTable { }
[StructLayout(LayoutKind.Explicit, Size = 28)] struct AssemblyNameArray { }
[StructLayout(LayoutKind.Explicit, Size = 28)] struct AssemblyNameTable { }
[StructLayout(LayoutKind.Explicit, Size = 28)] struct AssemblyInfoArray { }
[StructLayout(LayoutKind.Explicit, Size = 28)] struct AssemblyInfoTable { }
[StructLayout(LayoutKind.Explicit, Size = 8)] struct CDotNetExecution { }
[StructLayout(LayoutKind.Explicit, Size = 16)] struct CDotNetInstance { }
[StructLayout(LayoutKind.Explicit, Size = 20)] struct CDotNetStream { }
[StructLayout(LayoutKind.Explicit, Size = 20)] struct CDotNetField { }

[StructLayout(LayoutKind.Explicit, Size = 60)]
struct CDotNetLoader
{
    public struct STNomAssemblage { public CTString m_sNom; }
}

[StructLayout(LayoutKind.Explicit, Size = 32)]
struct CDotNetFinder
{
    /// <summary>
    /// Name, path and four version numbers.
    /// </summary>
    public unsafe struct CAssemblyInfo { public CTString m_sNom; public CTString m_sChemin; public fixed int m_nVersion[4]; }
}

/// <summary>
/// Six slots, 24 bytes; m_ptTypeEncapsule at +4 is the handle that Program passes to
/// TypeFromHandle.
/// </summary>
unsafe struct CDotNetType
{
    public int m_pVtbl;
    public TypeHandle m_ptTypeEncapsule;
    public MethodArrayHandle m_tabMethode;
    public CWideString m_csChgtFullName;
    public CTString m_cnameChgtNamespace;
    public int m_bNamespaceValide;
}

/// <summary>
/// m_pszParametres sits at +24, and Program.Call reads it by that raw offset, so no field may be
/// added or moved ahead of it.
/// </summary>
struct CDotNetMethod
{
    public int m_pVtbl;
    public MethodInfoHandle m_phMethode;
    public CTString m_cnameChgtName;
    public CTString m_cnameChgtType;
    public CTString m_cnameChgtFoncName;
    public CTString m_clCle;
    public int m_pszParametres;
}

struct CDotNetConstructor
{
    public int m_pVtbl;
    public ConstructorInfoHandle m_pphConstructor;
    public CTString m_clCle;
    public int m_pszParametres;
}

struct CDotNetProperty
{
    public int m_pVtbl;
    public PropertyInfoHandle m_phPropertyInfo;
    public CTString m_cnameChgtName;
    public CTString m_cnameChgtType;
    public CTString m_cnameChgtTypeFullName;
}

struct CDotNetParameter
{
    public int m_pVtbl;
    public ParameterInfoHandle m_pDotNetParameter;
    public CTString m_cnameChgtName;
    public CTString m_cnameChgtType;
    public CTString m_cnameChgtTypeFullName;
}

struct CDotNetModule
{
    public int m_pVtbl;
    public ModuleHandle m_phModule;
    public CTString m_cnameChgtName;
}

// the inner part of the exception object: its CAddRefRelease is at -8, the object starts at -12
struct CDotNetException
{
    public int m_pVtbl;
    public ExceptionHandle m_hException;
}

unsafe struct STMethodeDotNet
{
    public ushort* m_pszNomMethode;
    public int m_nNbParam;
}

/// <summary>
/// Main stores the thread and its error object here and Op stores the operator index; the block
/// goes with the bridge calls in Create, Call, ArrayCommand and Op.
/// </summary>
struct STOperationDotNet
{
    public int m_pclThreadAssociee;
    public int m_piVM;
    public int m_pclErreur;
    public int m_nOperateur;
}
