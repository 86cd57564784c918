internal partial class Module1
{
    /// <summary>
    /// Adds one to the reference count stored as an int at byte 4 of the execution.
    /// ExecutionConstruct starts it at 1, so after one call it reads 2.
    /// </summary>
    public static unsafe void ExecutionAddRef(CDotNetExecution* execution)
    {
        *(int*)((nint)execution + 4) = *(int*)((nint)execution + 4) + 1;
    }
    /// <summary>
    /// A null pointer is ignored. Otherwise DestroyAssembly runs with bit 0 of the flags set, so
    /// the assembly is both torn down and freed.
    /// </summary>
    public static unsafe void DeleteAssembly(CDotNetAssembly* assembly)
    {
        if (assembly != null)
        {
            DestroyAssembly(assembly, 1u);
        }
    }
    /// <summary>
    /// Runs AssemblyDestructor, which frees the GC handle and the four cached strings. The memory
    /// itself is freed only when bit 0 of flags is set. The same pointer comes back either way, so
    /// after bit 0 it is only an address and must not be read.
    /// </summary>
    public static unsafe void* DestroyAssembly(CDotNetAssembly* assembly, uint flags)
    {
        // Destruction comes before delete because the destructor still reads the fields at bytes 4
        // to 24.
        AssemblyDestructor(assembly);
        if ((flags & 1u) != 0u)
        {
            delete((void*)assembly);
        }

        return assembly;
    }
    /// <summary>
    /// Returns the assembly's file location, cached in the string at byte 20. While that cache is
    /// empty, the call reads Assembly.Location through the handle at byte 4 and stores it. An
    /// assembly whose Location really is empty is therefore asked again on every call.
    /// </summary>
    public static unsafe ushort* GetAssemblyLocation(CDotNetAssembly* assembly)
    {
        string location = null;
        System.Reflection.Assembly reflected = null;
        if (StringIsEmpty((CTString*)((nint)assembly + 20)) != 0)
        {
            reflected = AssemblyRootGet((AssemblyRoot*)((nint)assembly + 4));
            location = reflected.Location;
            StringSetManaged((CTString*)((nint)assembly + 20), location);
        }

        // The pointer refers to text owned by the assembly object, so it stays valid only until
        // that string changes or the assembly is destroyed.
        ushort* result = StringGet((CTString*)((nint)assembly + 20));
        return result;
    }
    /// <summary>
    /// Uses the same lazy caching as GetAssemblyLocation, but for Assembly.FullName, kept in the
    /// string at byte 12.
    /// </summary>
    public static unsafe ushort* GetAssemblyFullName(CDotNetAssembly* assembly)
    {
        string fullName = null;
        System.Reflection.Assembly reflected = null;
        if (StringIsEmpty((CTString*)((nint)assembly + 12)) != 0)
        {
            reflected = AssemblyRootGet((AssemblyRoot*)((nint)assembly + 4));
            fullName = reflected.FullName;
            StringSetManaged((CTString*)((nint)assembly + 12), fullName);
        }

        ushort* result = StringGet((CTString*)((nint)assembly + 12));
        return result;
    }
    /// <summary>
    /// Lazily caches Assembly.ImageRuntimeVersion, the runtime version recorded in the image, in
    /// the string at byte 16. As with the other getters, an empty value is fetched again on each
    /// call.
    /// </summary>
    public static unsafe ushort* GetAssemblyRuntimeVersion(CDotNetAssembly* assembly)
    {
        System.Reflection.Assembly reflected = null;
        if (StringIsEmpty((CTString*)((nint)assembly + 16)) != 0)
        {
            reflected = AssemblyRootGet((AssemblyRoot*)((nint)assembly + 4));
            StringSetManaged((CTString*)((nint)assembly + 16), reflected.ImageRuntimeVersion);
        }

        ushort* result = StringGet((CTString*)((nint)assembly + 16));
        return result;
    }
    /// <summary>
    /// Turns the zero-terminated UTF-16 name into a managed string and calls
    /// Assembly.GetType(string), which returns null rather than throwing when no type has that
    /// name. Nested types need the '+' form of the name.
    /// </summary>
    public static unsafe System.Type GetAssemblyType(CDotNetAssembly* assembly, ushort* pszTypeName)
    {
        System.Type type = AssemblyRootDeref((AssemblyRoot*)((nint)assembly + 4)).GetType(new string((char*)pszTypeName));
        return type;
    }
    /// <summary>
    /// Returns 1 when GetAssemblyType finds the type and 0 when it returns null. The lookup is
    /// repeated on every call and nothing is cached.
    /// </summary>
    public static unsafe int AssemblyHasType(CDotNetAssembly* assembly, ushort* pszTypeName)
    {
        int result;
        if (GetAssemblyType(assembly, pszTypeName) == null)
        {
            result = 0;
        }
        else
        {
            result = 1;
        }

        return result;
    }
    /// <summary>
    /// Allocates a strong GCHandle with no target and stores the handle value in the root's first
    /// four bytes; AssemblyRootAssign sets the target afterwards. Each root made here must be
    /// released once with AssemblyRootDestruct, or the handle stays allocated.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe AssemblyRoot* AssemblyRootConstruct(AssemblyRoot* root)
    {
        // A handle allocated with null can have its target replaced later, so the root is created
        // once and then reassigned rather than reallocated.
        System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc(null);
        System.IntPtr pointer = (nint)handle;
        *(int*)root = pointer.ToInt32();
        return root;
    }
    /// <summary>
    /// Frees the handle and zeroes the stored value, so the root no longer keeps its assembly
    /// alive. The get and assign helpers must not be used on the root after this.
    /// </summary>
    public static unsafe void AssemblyRootDestruct(AssemblyRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        handle.Free();
        *(int*)root = 0;
    }
    /// <summary>
    /// Points the existing handle at a new assembly, replacing any earlier target without freeing
    /// the handle. It returns the root so it can be chained after AssemblyRootConstruct, as
    /// AssemblyConstruct does.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe AssemblyRoot* AssemblyRootAssign(AssemblyRoot* root, System.Reflection.Assembly value)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        handle.Target = value;
        return root;
    }
    /// <summary>
    /// Rebuilds the GCHandle from the four stored bytes and casts its target to Assembly. A root
    /// whose target was never assigned yields null.
    /// </summary>
    public static unsafe System.Reflection.Assembly AssemblyRootGet(AssemblyRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        object target = handle.Target;
        return (System.Reflection.Assembly)target;
    }
    /// <summary>
    /// Does exactly what AssemblyRootGet does; GetAssemblyType is the caller that uses this one.
    /// </summary>
    public static unsafe System.Reflection.Assembly AssemblyRootDeref(AssemblyRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        object target = handle.Target;
        return (System.Reflection.Assembly)target;
    }
    /// <summary>
    /// Unlike the assembly root, this allocates its handle already pointing at the given module
    /// array, so no separate assign step is needed after construction.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe ModuleArrayRoot* ModuleArrayRootConstruct(ModuleArrayRoot* root, System.Reflection.Module[] value)
    {
        System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc(value);
        System.IntPtr pointer = (nint)handle;
        *(int*)root = pointer.ToInt32();
        return root;
    }
    /// <summary>
    /// Frees the handle and zeroes the root, the same release pattern the other roots use.
    /// </summary>
    public static unsafe void ModuleArrayRootDestruct(ModuleArrayRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        handle.Free();
        *(int*)root = 0;
    }
    /// <summary>
    /// Replaces the handle's target with another module array while keeping the same handle.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe ModuleArrayRoot* ModuleArrayRootAssign(ModuleArrayRoot* root, System.Reflection.Module[] value)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        handle.Target = value;
        return root;
    }
    /// <summary>
    /// Returns the module array held by the handle, or null if the target was cleared.
    /// </summary>
    public static unsafe System.Reflection.Module[] ModuleArrayRootGet(ModuleArrayRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        object target = handle.Target;
        return (System.Reflection.Module[])target;
    }
    /// <summary>
    /// Does the same as ModuleArrayRootGet.
    /// </summary>
    public static unsafe System.Reflection.Module[] ModuleArrayRootDeref(ModuleArrayRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        object target = handle.Target;
        return (System.Reflection.Module[])target;
    }
    /// <summary>
    /// A null pointer is ignored. Otherwise DestroyConstructor runs with bit 0 set, so the
    /// constructor is destroyed and freed.
    /// </summary>
    public static unsafe void DeleteConstructor(CDotNetConstructor* constructor)
    {
        if (constructor != null)
        {
            DestroyConstructor(constructor, 1u);
        }
    }
    /// <summary>
    /// Releases the constructor's handle and key string, then frees the block only when bit 0 of
    /// flags is set. The same address is returned in both cases.
    /// </summary>
    public static unsafe void* DestroyConstructor(CDotNetConstructor* constructor, uint flags)
    {
        ConstructorDestructor(constructor);
        if ((flags & 1u) != 0u)
        {
            delete((void*)constructor);
        }

        return constructor;
    }
    /// <summary>
    /// Stores the key in the string at byte 8, and at byte 12 a pointer into that string's buffer
    /// just past the first '(' (character code 40). For ".ctor(System.Int32)" the '(' is at
    /// position 5, so the pointer is the buffer plus (5 + 1) * 2 = 12 bytes and reads
    /// "System.Int32)".
    /// </summary>
    public static unsafe void SetConstructorKey(CDotNetConstructor* constructor, ushort* pszKey)
    {
        StringAssign((CTString*)((nint)constructor + 8), pszKey);
        // The pointer at byte 12 points into this string's own buffer, so it must be recomputed
        // each time the key is assigned. Changing the string any other way would leave it pointing
        // at stale text.
        int position = StringFind((CTString*)((nint)constructor + 8), 40);
        *(int*)((nint)constructor + 12) = (int)((nint)StringBuffer((CTString*)((nint)constructor + 8)) + (position + 1) * 2);
    }
    /// <summary>
    /// Counts the parameters of the wrapped ConstructorInfo. GetParameters is called afresh on each
    /// call; unlike the name strings, nothing is cached.
    /// </summary>
    public static unsafe int GetConstructorParameterCount(CDotNetConstructor* constructor)
    {
        int count = ConstructorRootGet((ConstructorInfoRoot*)((nint)constructor + 4)).GetParameters().Length;
        return count;
    }
    /// <summary>
    /// Each of these helpers reads one flag from the wrapped ConstructorInfo and turns the bool
    /// into 1 or 0 for the native side.
    /// </summary>
    public static unsafe int IsConstructorVirtual(CDotNetConstructor* constructor)
    {
        bool value = ConstructorRootGet((ConstructorInfoRoot*)((nint)constructor + 4)).IsVirtual;
        return value ? 1 : 0;
    }
    /// <summary>
    /// IsStatic is true for a type initializer and false for instance constructors.
    /// </summary>
    public static unsafe int IsConstructorStatic(CDotNetConstructor* constructor)
    {
        bool value = ConstructorRootGet((ConstructorInfoRoot*)((nint)constructor + 4)).IsStatic;
        return value ? 1 : 0;
    }
    /// <summary>
    /// IsPrivate and IsPublic each test a single access level, so a protected or internal
    /// constructor returns 0 from both.
    /// </summary>
    public static unsafe int IsConstructorPrivate(CDotNetConstructor* constructor)
    {
        bool value = ConstructorRootGet((ConstructorInfoRoot*)((nint)constructor + 4)).IsPrivate;
        return value ? 1 : 0;
    }
    public static unsafe int IsConstructorPublic(CDotNetConstructor* constructor)
    {
        bool value = ConstructorRootGet((ConstructorInfoRoot*)((nint)constructor + 4)).IsPublic;
        return value ? 1 : 0;
    }
    /// <summary>
    /// IsConstructor is true for instance constructors and type initializers alike.
    /// </summary>
    public static unsafe int IsConstructorInfoConstructor(CDotNetConstructor* constructor)
    {
        bool value = ConstructorRootGet((ConstructorInfoRoot*)((nint)constructor + 4)).IsConstructor;
        return value ? 1 : 0;
    }
    /// <summary>
    /// Follows the same handle pattern as AssemblyRootConstruct: an empty strong handle whose
    /// target ConstructorRootAssign sets later.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe ConstructorInfoRoot* ConstructorRootConstruct(ConstructorInfoRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc(null);
        System.IntPtr pointer = (nint)handle;
        *(int*)root = pointer.ToInt32();
        return root;
    }
    /// <summary>
    /// Frees the handle and zeroes the stored value. ConstructorDestructor calls this before
    /// destroying the key string.
    /// </summary>
    public static unsafe void ConstructorRootDestruct(ConstructorInfoRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        handle.Free();
        *(int*)root = 0;
    }
    /// <summary>
    /// Points the existing handle at the given ConstructorInfo and returns the root so the call can
    /// be chained.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe ConstructorInfoRoot* ConstructorRootAssign(ConstructorInfoRoot* root, System.Reflection.ConstructorInfo value)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        handle.Target = value;
        return root;
    }
    /// <summary>
    /// Returns the handle's target as a ConstructorInfo, or null if none has been assigned.
    /// </summary>
    public static unsafe System.Reflection.ConstructorInfo ConstructorRootGet(ConstructorInfoRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        object target = handle.Target;
        return (System.Reflection.ConstructorInfo)target;
    }
    /// <summary>
    /// Returns the fixed value 5 as the major version, whatever execution is passed in.
    /// </summary>
    public static unsafe uint GetExecutionVersionMajor(CDotNetExecution* execution)
    {
        uint version = 5u;
        return version;
    }
    /// <summary>
    /// Always returns 3 as the minor version.
    /// </summary>
    public static unsafe uint GetExecutionVersionMinor(CDotNetExecution* execution)
    {
        uint version = 3u;
        return version;
    }
    /// <summary>
    /// Always returns 20; no state of the execution is consulted.
    /// </summary>
    public static unsafe int GetExecutionLimit(CDotNetExecution* execution)
    {
        int limit = 20;
        return limit;
    }
    /// <summary>
    /// Reads the wrapped managed object through the handle stored at byte 12 of the instance. The
    /// value is null after ReleaseInstanceObject.
    /// </summary>
    public static unsafe object GetInstanceObject(CDotNetInstance* instance)
    {
        object value = ObjectRootGet((ObjectRoot*)((nint)instance + 12));
        return value;
    }
    /// <summary>
    /// The interface pointers are cast straight to instance pointers, so the interface must sit at
    /// the start of the instance object. The result is InstanceCompare's -1, 0 or 1.
    /// </summary>
    public static unsafe int CompareInstances(CDotNetExecution* execution, IDotNetInstance* piObj1, IDotNetInstance* piObj2)
    {
        int result = InstanceCompare((CDotNetInstance*)piObj1, (CDotNetInstance*)piObj2);
        return result;
    }
    /// <summary>
    /// Each of these three forwards to the instance operation with the same number. It returns null
    /// when the operation fails, and the message is left in the operation's error.
    /// </summary>
    public static unsafe IDotNetInstance* BinaryOperation1(CDotNetExecution* execution, IDotNetInstance* piObj1, IDotNetInstance* piObj2, STOperationDotNet* pstOperation)
    {
        CDotNetInstance* result = InstanceBinaryOperation1((CDotNetInstance*)piObj1, (CDotNetInstance*)piObj2, pstOperation);
        return (IDotNetInstance*)result;
    }
    public static unsafe IDotNetInstance* BinaryOperation2(CDotNetExecution* execution, IDotNetInstance* piObj1, IDotNetInstance* piObj2, STOperationDotNet* pstOperation)
    {
        CDotNetInstance* result = InstanceBinaryOperation2((CDotNetInstance*)piObj1, (CDotNetInstance*)piObj2, pstOperation);
        return (IDotNetInstance*)result;
    }
    public static unsafe IDotNetInstance* BinaryOperation3(CDotNetExecution* execution, IDotNetInstance* piObj1, IDotNetInstance* piObj2, STOperationDotNet* pstOperation)
    {
        CDotNetInstance* result = InstanceBinaryOperation3((CDotNetInstance*)piObj1, (CDotNetInstance*)piObj2, pstOperation);
        return (IDotNetInstance*)result;
    }
    /// <summary>
    /// Applies a one-operand operator such as negation, increment or decrement, giving a new
    /// instance or null.
    /// </summary>
    public static unsafe IDotNetInstance* UnaryOperation(CDotNetExecution* execution, IDotNetInstance* piObj, STOperationDotNet* pstOperation)
    {
        CDotNetInstance* result = InstanceUnaryOperation((CDotNetInstance*)piObj, pstOperation);
        return (IDotNetInstance*)result;
    }
    /// <summary>
    /// Forwards to InstanceIntegerOperation. nValeur is both the integer operand and the place
    /// where the integer result is written; 1 means success and 0 failure.
    /// </summary>
    public static unsafe int IntegerOperation(CDotNetExecution* execution, IDotNetInstance* piObjet, int* nValeur, STOperationDotNet* pstOperation)
    {
        int result = InstanceIntegerOperation((CDotNetInstance*)piObjet, nValeur, pstOperation);
        return result;
    }
    /// <summary>
    /// Converts the instance's object into the level through ConvertObjectToLevel. It passes the
    /// two pointers held at bytes 4 and 8 of the operation, the level itself and the level's field
    /// at byte 28. The returned type code is then recorded in the level's common type at byte 20.
    /// </summary>
    public static unsafe int PushInstanceValue(CDotNetExecution* execution, IDotNetInstance* piObjet, CSLevel* pclPile, STOperationDotNet* pstOperation)
    {
        ushort type;
        CDotNetInstance* instance = (CDotNetInstance*)piObjet;
        type = ConvertObjectToLevel(GetInstanceObject(instance), (IVMExterne*)*(int*)((nint)pstOperation + 4), (CXError*)*(int*)((nint)pstOperation + 8), (void*)pclPile, (int*)((nint)pclPile + 28));
        // The type is recorded before the test, so the level carries the code even when the result
        // is 0.
        SetCommonType((CTypeCommun*)((nint)pclPile + 20), type);
        int result;
        // Only the type code 72 counts as failure; every other code returns 1.
        if (type != 72)
        {
            result = 1;
        }
        else
        {
            result = 0;
        }

        return result;
    }
    /// <summary>
    /// Returns the raw object held by the handle without any cast, so any managed value, boxed
    /// numbers included, can come back.
    /// </summary>
    public static unsafe object ObjectRootGet(ObjectRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        object target = handle.Target;
        return target;
    }
    /// <summary>
    /// A null pointer is ignored. Otherwise DestroyField runs with bit 0 set, so the field is
    /// destroyed and freed.
    /// </summary>
    public static unsafe void DeleteField(CDotNetField* field)
    {
        if (field != null)
        {
            DestroyField(field, 1u);
        }
    }
    /// <summary>
    /// Runs FieldDestructor, and frees the block only when bit 0 of flags is set.
    /// </summary>
    public static unsafe void* DestroyField(CDotNetField* field, uint flags)
    {
        FieldDestructor(field);
        if ((flags & 1u) != 0u)
        {
            delete((void*)field);
        }

        return field;
    }
    /// <summary>
    /// Lazily caches FieldInfo.Name in the string at byte 8. An empty cache triggers a read through
    /// the handle at byte 4.
    /// </summary>
    public static unsafe ushort* GetFieldName(CDotNetField* field)
    {
        if (StringIsEmpty((CTString*)((nint)field + 8)) != 0)
        {
            StringSetManaged((CTString*)((nint)field + 8), FieldRootGet((FieldInfoRoot*)((nint)field + 4)).Name);
        }

        ushort* result = StringGet((CTString*)((nint)field + 8));
        return result;
    }
    /// <summary>
    /// Caches the short name of the field's type at byte 12, for example "Int32" for an int field.
    /// The full name is kept separately at byte 16.
    /// </summary>
    public static unsafe ushort* GetFieldTypeName(CDotNetField* field)
    {
        if (StringIsEmpty((CTString*)((nint)field + 12)) != 0)
        {
            StringSetManaged((CTString*)((nint)field + 12), FieldRootGet((FieldInfoRoot*)((nint)field + 4)).FieldType.Name);
        }

        ushort* result = StringGet((CTString*)((nint)field + 12));
        return result;
    }
    /// <summary>
    /// Caches FieldType.FullName at byte 16, for example "System.Int32" for an int field.
    /// </summary>
    public static unsafe ushort* GetFieldTypeFullName(CDotNetField* field)
    {
        if (StringIsEmpty((CTString*)((nint)field + 16)) != 0)
        {
            StringSetManaged((CTString*)((nint)field + 16), FieldRootGet((FieldInfoRoot*)((nint)field + 4)).FieldType.FullName);
        }

        ushort* result = StringGet((CTString*)((nint)field + 16));
        return result;
    }
    /// <summary>
    /// As with constructors, each flag of the FieldInfo is returned as 1 or 0.
    /// </summary>
    public static unsafe int IsFieldStatic(CDotNetField* field)
    {
        bool value = FieldRootGet((FieldInfoRoot*)((nint)field + 4)).IsStatic;
        return value ? 1 : 0;
    }
    /// <summary>
    /// IsPrivate and IsPublic test single access levels, so an internal or protected field returns
    /// 0 from both.
    /// </summary>
    public static unsafe int IsFieldPrivate(CDotNetField* field)
    {
        bool value = FieldRootGet((FieldInfoRoot*)((nint)field + 4)).IsPrivate;
        return value ? 1 : 0;
    }
    public static unsafe int IsFieldPublic(CDotNetField* field)
    {
        bool value = FieldRootGet((FieldInfoRoot*)((nint)field + 4)).IsPublic;
        return value ? 1 : 0;
    }
    /// <summary>
    /// Allocates an empty strong handle, which FieldConstruct later points at a FieldInfo through
    /// FieldRootAssign.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe FieldInfoRoot* FieldRootConstruct(FieldInfoRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc(null);
        System.IntPtr pointer = (nint)handle;
        *(int*)root = pointer.ToInt32();
        return root;
    }
    /// <summary>
    /// Frees the handle and zeroes the root.
    /// </summary>
    public static unsafe void FieldRootDestruct(FieldInfoRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        handle.Free();
        *(int*)root = 0;
    }
    /// <summary>
    /// Sets the handle's target to the FieldInfo and returns the root so the call can be chained.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe FieldInfoRoot* FieldRootAssign(FieldInfoRoot* root, System.Reflection.FieldInfo value)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        handle.Target = value;
        return root;
    }
    /// <summary>
    /// Returns the handle's target as a FieldInfo.
    /// </summary>
    public static unsafe System.Reflection.FieldInfo FieldRootGet(FieldInfoRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        object target = handle.Target;
        return (System.Reflection.FieldInfo)target;
    }
    /// <summary>
    /// The simple name is the string at the very start of the info and is filled during the
    /// directory scan. Unlike the path and version, it needs no lazy load.
    /// </summary>
    public static unsafe ushort* GetAssemblyInfoName(CDotNetFinder.CAssemblyInfo* info)
    {
        ushort* result = StringGet((CTString*)info);
        return result;
    }
    /// <summary>
    /// Gives the number of assemblies found so far, from the finder's pointer list at byte 4.
    /// </summary>
    public static unsafe int GetFinderAssemblyCount(CDotNetFinder* finder)
    {
        int count = BufferArrayCount((CTableauDeBuffer*)((nint)finder + 4));
        return count;
    }
    /// <summary>
    /// nIndex must be between 0 and the count minus one, because AssemblyInfoArrayAt does no range
    /// check.
    /// </summary>
    public static unsafe ushort* GetFinderAssemblyName(CDotNetFinder* finder, int nIndex)
    {
        ushort* result = GetAssemblyInfoName(*AssemblyInfoArrayAt((AssemblyInfoArray*)((nint)finder + 4), nIndex));
        return result;
    }
    /// <summary>
    /// Goes through GetAssemblyInfoPath, so the first call for an entry also loads that entry's
    /// full path and version.
    /// </summary>
    public static unsafe ushort* GetFinderAssemblyPath(CDotNetFinder* finder, int nIndex)
    {
        ushort* result = GetAssemblyInfoPath(*AssemblyInfoArrayAt((AssemblyInfoArray*)((nint)finder + 4), nIndex));
        return result;
    }
    /// <summary>
    /// nVer selects a version part: 0 major, 1 minor, 2 build, 3 revision, matching the layout
    /// GetAssemblyInfoVersion reads.
    /// </summary>
    public static unsafe int GetFinderAssemblyVersion(CDotNetFinder* finder, int nIndex, int nVer)
    {
        int result = GetAssemblyInfoVersion(*AssemblyInfoArrayAt((AssemblyInfoArray*)((nint)finder + 4), nIndex), nVer);
        return result;
    }
    /// <summary>
    /// Releases only the array storage; ClearFinder is what destroys the infos the array points to.
    /// </summary>
    public static unsafe void AssemblyInfoTableDestruct(AssemblyInfoTable* table)
    {
        AssemblyInfoArrayDestruct((AssemblyInfoArray*)table);
    }
    public static unsafe void AssemblyInfoArrayDestruct(AssemblyInfoArray* array)
    {
        BufferArrayDestruct((CTableauDeBuffer*)array);
    }
    /// <summary>
    /// Runs the one-time load first, so the path returned is the full path rather than the one
    /// found while scanning.
    /// </summary>
    public static unsafe ushort* GetAssemblyInfoPath(CDotNetFinder.CAssemblyInfo* info)
    {
        EnsureAssemblyInfoLoaded(info);
        ushort* result = StringGet((CTString*)((nint)info + 4));
        return result;
    }
    /// <summary>
    /// After loading, the four version parts sit as ints at bytes 8, 12, 16 and 20, and the chosen
    /// part is read at 8 + nVer * 4. For example, nVer 2 reads byte 16, the build number. nVer must
    /// be 0 to 3.
    /// </summary>
    public static unsafe int GetAssemblyInfoVersion(CDotNetFinder.CAssemblyInfo* info, int nVer)
    {
        EnsureAssemblyInfoLoaded(info);
        int result = *(int*)((nint)info + 8 + nVer * 4);
        return result;
    }
    /// <summary>
    /// Destroys and frees every info, skipping null entries, then empties the list so that no freed
    /// pointer remains in it.
    /// </summary>
    public static unsafe void ClearFinder(CDotNetFinder* finder)
    {
        for (int index = 0; index < BufferArrayCount((CTableauDeBuffer*)((nint)finder + 4)); index = index + 1)
        {
            CDotNetFinder.CAssemblyInfo* info = *AssemblyInfoArrayAt((AssemblyInfoArray*)((nint)finder + 4), index);
            if (info != null)
            {
                DestroyAssemblyInfo(info, 1u);
            }
        }

        // The list is emptied after the loop rather than item by item, which keeps the indexes
        // stable while the loop walks them.
        BufferArrayRemoveAll((CTableauDeBuffer*)((nint)finder + 4));
    }
    /// <summary>
    /// Runs AssemblyInfoDestructor to release both strings, and frees the block when bit 0 of flags
    /// is set.
    /// </summary>
    public static unsafe void* DestroyAssemblyInfo(CDotNetFinder.CAssemblyInfo* info, uint flags)
    {
        AssemblyInfoDestructor(info);
        if ((flags & 1u) != 0u)
        {
            delete((void*)info);
        }

        return info;
    }
    /// <summary>
    /// Converts the directory to a managed string and scans its files into the finder. When it
    /// returns, it returns 1; an exception from the scan, such as one for a missing directory,
    /// propagates to the caller. Scanning the same directory twice adds its assemblies twice,
    /// because the scan does not look for earlier entries.
    /// </summary>
    public static unsafe int FinderAddDirectory(CDotNetFinder* finder, ushort* pszDir)
    {
        string directory = null;
        directory = ToManagedString(pszDir);
        FinderScanDirectory(finder, directory, false, true);
        int result = 1;
        return result;
    }
    /// <summary>
    /// Appends nNombreElement pointers, starting at Element, to the finder's list.
    /// </summary>
    public static unsafe void AssemblyInfoArrayAddRange(AssemblyInfoArray* array, CDotNetFinder.CAssemblyInfo** Element, int nNombreElement)
    {
        BufferArrayAddRange((CTableauDeBuffer*)array, (void*)Element, nNombreElement);
    }
    /// <summary>
    /// Element is the address of one pointer; FinderConstruct set the array's element size to
    /// sizeof(void*).
    /// </summary>
    public static unsafe void AssemblyInfoArrayAdd(AssemblyInfoArray* array, CDotNetFinder.CAssemblyInfo** Element)
    {
        BufferArrayAdd((CTableauDeBuffer*)array, (void*)Element);
    }
    /// <summary>
    /// The slot address is the buffer pointer stored at byte 24 of the array plus nIndice
    /// pointer-sized steps; with 4-byte pointers, index 3 lies 12 bytes in. Because the address is
    /// held in a 32-bit int, this layout relies on 32-bit pointers.
    /// </summary>
    public static unsafe CDotNetFinder.CAssemblyInfo** AssemblyInfoArrayAt(AssemblyInfoArray* array, int nIndice)
    {
        int address = *(int*)((nint)array + 24) + nIndice * sizeof(void*);
        return (CDotNetFinder.CAssemblyInfo**)address;
    }
    /// <summary>
    /// Clears the handle's target so the managed object can be collected, while the handle and the
    /// instance stay allocated. It always returns 1.
    /// </summary>
    public static unsafe int ReleaseInstanceObject(CDotNetInstance* instance, STOperationDotNet* pstOperation)
    {
        ObjectRootAssign((ObjectRoot*)((nint)instance + 12), null);
        int result = 1;
        return result;
    }
    /// <summary>
    /// Increments the reference count kept in the helper at byte 4 and returns the same instance,
    /// typed as its interface.
    /// </summary>
    public static unsafe IDotNetInstance* InstanceAddRef(CDotNetInstance* instance)
    {
        AddRefReleaseAddRef((CAddRefRelease*)((nint)instance + 4));
        return (IDotNetInstance*)instance;
    }
    /// <summary>
    /// Allocates an empty strong handle, which ObjectRootAssign fills later.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe ObjectRoot* ObjectRootConstruct(ObjectRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc(null);
        System.IntPtr pointer = (nint)handle;
        *(int*)root = pointer.ToInt32();
        return root;
    }
    /// <summary>
    /// Frees the handle and zeroes the root.
    /// </summary>
    public static unsafe void ObjectRootDestruct(ObjectRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        handle.Free();
        *(int*)root = 0;
    }
    /// <summary>
    /// Replaces the target without reallocating the handle. The value can be null, which is how
    /// ReleaseInstanceObject uses it.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe ObjectRoot* ObjectRootAssign(ObjectRoot* root, object value)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        handle.Target = value;
        return root;
    }
    /// <summary>
    /// Returns the name the assembly was loaded by, kept at byte 24 and set once in
    /// AssemblyConstruct.
    /// </summary>
    public static unsafe ushort* GetAssemblyStoredName(CDotNetAssembly* assembly)
    {
        ushort* result = StringBuffer((CTString*)((nint)assembly + 24));
        return result;
    }
    /// <summary>
    /// Destroys every stored name (the list at byte 32) and every loaded assembly (the list at byte
    /// 4), emptying each list after its loop. Clearing both lists together keeps
    /// LoaderFindAssembly's rule that a name and its assembly share an index.
    /// </summary>
    public static unsafe void ClearLoader(CDotNetLoader* loader)
    {
        int nameCount = BufferArrayCount((CTableauDeBuffer*)((nint)loader + 32));
        for (int index = 0; index < nameCount; index = index + 1)
        {
            CDotNetLoader.STNomAssemblage* name = *AssemblyNameArrayAt((AssemblyNameArray*)((nint)loader + 32), index);
            if (name != null)
            {
                DestroyAssemblyName(name, 1u);
            }
        }

        BufferArrayRemoveAll((CTableauDeBuffer*)((nint)loader + 32));
        int assemblyCount = BufferArrayCount((CTableauDeBuffer*)((nint)loader + 4));
        for (int index = 0; index < assemblyCount; index = index + 1)
        {
            CDotNetAssembly* assembly = *AssemblyArrayAt((AssemblyArray*)((nint)loader + 4), index);
            if (assembly != null)
            {
                DestroyAssembly(assembly, 1u);
            }
        }

        BufferArrayRemoveAll((CTableauDeBuffer*)((nint)loader + 4));
    }
    /// <summary>
    /// Destroys the name's string, and frees the block when bit 0 of flags is set.
    /// </summary>
    public static unsafe void* DestroyAssemblyName(CDotNetLoader.STNomAssemblage* name, uint flags)
    {
        AssemblyNameDestruct(name);
        if ((flags & 1u) != 0u)
        {
            delete((void*)name);
        }

        return name;
    }
    /// <summary>
    /// A name holds a single string at its start, so destroying the name means destroying that
    /// string.
    /// </summary>
    public static unsafe void AssemblyNameDestruct(CDotNetLoader.STNomAssemblage* name)
    {
        StringDestruct((CTString*)name);
    }
    /// <summary>
    /// Resets the error before loading, so afterwards it holds only this load's message. The
    /// returned pointer is null on failure, and the three variants differ only in how the name is
    /// resolved.
    /// </summary>
    public static unsafe IDotNetAssembly* LoadAssembly1(CDotNetLoader* loader, ushort* pszFileName, CXError* pclErreur)
    {
        ErrorReset(pclErreur);
        CDotNetAssembly* assembly = DoLoadAssembly1(loader, pszFileName, pclErreur);
        return (IDotNetAssembly*)assembly;
    }
    /// <summary>
    /// Here the name is resolved by Assembly.Load as a full display name.
    /// </summary>
    public static unsafe IDotNetAssembly* LoadAssembly2(CDotNetLoader* loader, ushort* pszFileName, CXError* pclErreur)
    {
        ErrorReset(pclErreur);
        CDotNetAssembly* assembly = DoLoadAssembly2(loader, pszFileName, pclErreur);
        return (IDotNetAssembly*)assembly;
    }
    /// <summary>
    /// Loads by partial name, through the obsolete Assembly.LoadWithPartialName.
    /// </summary>
    public static unsafe IDotNetAssembly* LoadAssembly3(CDotNetLoader* loader, ushort* pszFileName, CXError* pclErreur)
    {
        ErrorReset(pclErreur);
        CDotNetAssembly* assembly = DoLoadAssembly3(loader, pszFileName, pclErreur);
        return (IDotNetAssembly*)assembly;
    }
    /// <summary>
    /// Constructs the single string a name holds; StringAssign fills it afterwards.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe CDotNetLoader.STNomAssemblage* AssemblyNameConstruct(CDotNetLoader.STNomAssemblage* name)
    {
        StringConstruct((CTString*)name);
        return name;
    }
    /// <summary>
    /// Returns 1 if the location of some loaded assembly equals the given path exactly, using a
    /// case-sensitive ordinal comparison, and 0 otherwise; the loop stops at the first match.
    /// Assembly.Location is an absolute path, so the argument should be absolute too. Each assembly
    /// checked also gets its location cache filled.
    /// </summary>
    public static unsafe int LoaderFindPath(CDotNetLoader* loader, ushort* pszFullPath)
    {
        int result = 0;
        string fullPath = ToManagedString(pszFullPath);
        int assemblyCount = BufferArrayCount((CTableauDeBuffer*)((nint)loader + 4));
        for (int index = 0; index < assemblyCount && result == 0; index = index + 1)
        {
            CDotNetAssembly* assembly = *AssemblyArrayAt((AssemblyArray*)((nint)loader + 4), index);
            if (ToManagedString(GetAssemblyLocation(assembly)) == fullPath)
            {
                result = 1;
            }
        }

        return result;
    }
    /// <summary>
    /// Looks the name up among the names assemblies were loaded by, exactly as given at load time
    /// and case-sensitively. It returns the assembly at the same index in the assembly list, or
    /// null, so "a.dll" and "A.dll" are different keys.
    /// </summary>
    public static unsafe IDotNetAssembly* LoaderFindAssembly(CDotNetLoader* loader, ushort* pszFileName)
    {
        IDotNetAssembly* result = null;
        string fileName = ToManagedString(pszFileName);
        int nameCount = BufferArrayCount((CTableauDeBuffer*)((nint)loader + 32));
        for (int index = 0; index < nameCount && result == null; index = index + 1)
        {
            CDotNetLoader.STNomAssemblage* name = *AssemblyNameArrayAt((AssemblyNameArray*)((nint)loader + 32), index);
            if (ToManagedString(StringGet((CTString*)name)) == fileName)
            {
                // The indexes line up because DoLoadAssembly appends to both lists together and
                // ClearLoader empties both together.
                result = (IDotNetAssembly*)*AssemblyArrayAt((AssemblyArray*)((nint)loader + 4), index);
            }
        }

        return result;
    }
    /// <summary>
    /// Appends one assembly pointer; Element is the address of that pointer.
    /// </summary>
    public static unsafe void AssemblyArrayAdd(AssemblyArray* array, CDotNetAssembly** Element)
    {
        BufferArrayAdd((CTableauDeBuffer*)array, (void*)Element);
    }
    /// <summary>
    /// The slot address is the buffer pointer at byte 24 of the array plus nIndice * sizeof(void*).
    /// There is no range check, so callers must keep nIndice below the count.
    /// </summary>
    public static unsafe CDotNetAssembly** AssemblyArrayAt(AssemblyArray* array, int nIndice)
    {
        int address = *(int*)((nint)array + 24) + nIndice * sizeof(void*);
        return (CDotNetAssembly**)address;
    }
    /// <summary>
    /// Appends one name pointer to the names list.
    /// </summary>
    public static unsafe void AssemblyNameArrayAdd(AssemblyNameArray* array, CDotNetLoader.STNomAssemblage** Element)
    {
        BufferArrayAdd((CTableauDeBuffer*)array, (void*)Element);
    }
    /// <summary>
    /// Uses the same slot arithmetic as AssemblyArrayAt, applied to the names list.
    /// </summary>
    public static unsafe CDotNetLoader.STNomAssemblage** AssemblyNameArrayAt(AssemblyNameArray* array, int nIndice)
    {
        int address = *(int*)((nint)array + 24) + nIndice * sizeof(void*);
        return (CDotNetLoader.STNomAssemblage**)address;
    }
    /// <summary>
    /// Allocates the handle already aimed at the given Type, so the type is set once, here.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe TypeRoot* TypeRootConstruct(TypeRoot* root, System.Type value)
    {
        System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc(value);
        System.IntPtr pointer = (nint)handle;
        *(int*)root = pointer.ToInt32();
        return root;
    }
    /// <summary>
    /// Frees the handle and zeroes the root.
    /// </summary>
    public static unsafe void TypeRootDestruct(TypeRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        handle.Free();
        *(int*)root = 0;
    }
    /// <summary>
    /// Returns the handle's target as a Type.
    /// </summary>
    public static unsafe System.Type TypeRootGet(TypeRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        object target = handle.Target;
        return (System.Type)target;
    }
    /// <summary>
    /// Gives the number of loaded assemblies: one for each successful DoLoadAssembly since the last
    /// ClearLoader.
    /// </summary>
    public static unsafe int GetLoaderAssemblyCount(CDotNetLoader* loader)
    {
        int count = BufferArrayCount((CTableauDeBuffer*)((nint)loader + 4));
        return count;
    }
    /// <summary>
    /// nIndex must be below GetLoaderAssemblyCount, since the slot is read without a range check.
    /// </summary>
    public static unsafe IDotNetAssembly* GetLoaderAssembly(CDotNetLoader* loader, int nIndex)
    {
        IDotNetAssembly* assembly = (IDotNetAssembly*)*AssemblyArrayAt((AssemblyArray*)((nint)loader + 4), nIndex);
        return assembly;
    }
    /// <summary>
    /// These release only the array storage; ClearLoader destroys the assemblies and names the
    /// arrays point to.
    /// </summary>
    public static unsafe void AssemblyTableDestruct(AssemblyTable* table)
    {
        AssemblyArrayDestruct((AssemblyArray*)table);
    }
    public static unsafe void AssemblyNameTableDestruct(AssemblyNameTable* table)
    {
        AssemblyNameArrayDestruct((AssemblyNameArray*)table);
    }
    public static unsafe void AssemblyArrayDestruct(AssemblyArray* array)
    {
        BufferArrayDestruct((CTableauDeBuffer*)array);
    }
    public static unsafe void AssemblyNameArrayDestruct(AssemblyNameArray* array)
    {
        BufferArrayDestruct((CTableauDeBuffer*)array);
    }
    /// <summary>
    /// Returns the key MethodConstruct built, of the form name(parameter types).
    /// </summary>
    public static unsafe ushort* GetMethodKey(CDotNetMethod* method)
    {
        ushort* result = StringGet((CTString*)((nint)method + 20));
        return result;
    }
    /// <summary>
    /// Returns the constructor key in the same form, for example ".ctor(System.String)".
    /// </summary>
    public static unsafe ushort* GetConstructorKey(CDotNetConstructor* constructor)
    {
        ushort* result = StringGet((CTString*)((nint)constructor + 8));
        return result;
    }
    /// <summary>
    /// Appends nNombreElement assembly pointers, starting at Element.
    /// </summary>
    public static unsafe void AssemblyArrayAddRange(AssemblyArray* array, CDotNetAssembly** Element, int nNombreElement)
    {
        BufferArrayAddRange((CTableauDeBuffer*)array, (void*)Element, nNombreElement);
    }
    /// <summary>
    /// Appends nNombreElement name pointers, starting at Element.
    /// </summary>
    public static unsafe void AssemblyNameArrayAddRange(AssemblyNameArray* array, CDotNetLoader.STNomAssemblage** Element, int nNombreElement)
    {
        BufferArrayAddRange((CTableauDeBuffer*)array, (void*)Element, nNombreElement);
    }
    /// <summary>
    /// A null pointer is ignored. Otherwise DestroyMethod runs with bit 0 set, so the method is
    /// destroyed and freed.
    /// </summary>
    public static unsafe void DeleteMethod(CDotNetMethod* method)
    {
        if (method != null)
        {
            DestroyMethod(method, 1u);
        }
    }
    /// <summary>
    /// Runs MethodDestructor, and frees the block only when bit 0 of flags is set.
    /// </summary>
    public static unsafe void* DestroyMethod(CDotNetMethod* method, uint flags)
    {
        MethodDestructor(method);
        if ((flags & 1u) != 0u)
        {
            delete((void*)method);
        }

        return method;
    }
    /// <summary>
    /// Works like SetConstructorKey, with the key at byte 20 and the pointer past '(' at byte 24.
    /// For "Add(System.Int32,System.Int32)" the '(' is at position 3, so the pointer is the buffer
    /// plus 8 bytes.
    /// </summary>
    public static unsafe void SetMethodKey(CDotNetMethod* method, ushort* pszKey)
    {
        StringAssign((CTString*)((nint)method + 20), pszKey);
        int position = StringFind((CTString*)((nint)method + 20), 40);
        *(int*)((nint)method + 24) = (int)((nint)StringBuffer((CTString*)((nint)method + 20)) + (position + 1) * 2);
    }
    /// <summary>
    /// Lazily caches the method's name at byte 8, reading it through the method handle at byte 4.
    /// </summary>
    public static unsafe ushort* GetMethodName(CDotNetMethod* method)
    {
        if (StringIsEmpty((CTString*)((nint)method + 8)) != 0)
        {
            StringSetManaged((CTString*)((nint)method + 8), MethodFromHandle((MethodInfoHandle*)((nint)method + 4)).Name);
        }

        ushort* result = StringGet((CTString*)((nint)method + 8));
        return result;
    }
    /// <summary>
    /// Caches the short name of the return type at byte 12, for example "Void" for a method that
    /// returns nothing.
    /// </summary>
    public static unsafe ushort* GetMethodReturnTypeName(CDotNetMethod* method)
    {
        if (StringIsEmpty((CTString*)((nint)method + 12)) != 0)
        {
            StringSetManaged((CTString*)((nint)method + 12), MethodFromHandle((MethodInfoHandle*)((nint)method + 4)).ReturnType.Name);
        }

        ushort* result = StringGet((CTString*)((nint)method + 12));
        return result;
    }
    /// <summary>
    /// Sets up two parallel pointer lists: assemblies at byte 4 and the names they were loaded by
    /// at byte 32, both with pointer-sized elements.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe CDotNetLoader* LoaderConstruct(CDotNetLoader* loader)
    {
        BufferArrayConstruct((CTableauDeBuffer*)((nint)loader + 4), sizeof(void*));
        BufferArrayConstruct((CTableauDeBuffer*)((nint)loader + 32), sizeof(void*));
        return loader;
    }
    // 1: from a file path, 2: from a full display name, 3: from a partial name
    public static unsafe CDotNetAssembly* DoLoadAssembly1(CDotNetLoader* loader, ushort* pszFileName, CXError* pclErreur)
    {
        return DoLoadAssembly(loader, pszFileName, pclErreur, System.Reflection.Assembly.LoadFrom);
    }
    public static unsafe CDotNetAssembly* DoLoadAssembly2(CDotNetLoader* loader, ushort* pszFileName, CXError* pclErreur)
    {
        return DoLoadAssembly(loader, pszFileName, pclErreur, System.Reflection.Assembly.Load);
    }
    public static unsafe CDotNetAssembly* DoLoadAssembly3(CDotNetLoader* loader, ushort* pszFileName, CXError* pclErreur)
    {
#pragma warning disable 618
        // LoadWithPartialName returns null instead of throwing when nothing matches, and
        // DoLoadAssembly turns that into its failure path.
        return DoLoadAssembly(loader, pszFileName, pclErreur, System.Reflection.Assembly.LoadWithPartialName);
#pragma warning restore 618
    }
    /// <summary>
    /// Loads through the given delegate and, on success, wraps the assembly and records it and the
    /// given name at the same index of the loader's two lists. If loading throws or gives null, the
    /// message goes into the error, null is returned and nothing is added. No earlier entry is
    /// checked, so loading the same name twice adds it twice.
    /// </summary>
    public static unsafe CDotNetAssembly* DoLoadAssembly(CDotNetLoader* loader, ushort* pszFileName, CXError* pclErreur, System.Func<string, System.Reflection.Assembly> load)
    {
        System.Reflection.Assembly reflected;
        try
        {
            reflected = load(ToManagedString(pszFileName));
            // A null result is turned into an exception so that both kinds of failure take the
            // single catch path below.
            if (reflected == null)
            {
                throw new System.IO.FileNotFoundException("Could not load assembly '" + ToManagedString(pszFileName) + "'.");
            }
        }
        catch (System.Exception ex)
        {
            // The error is passed on as a string, so its message text sits at the start of the
            // error object.
            GetExceptionMessage((CTString*)pclErreur, ex);
            return null;
        }

        // The wrapper is allocated with the native @new and built in place, and it keeps the given
        // name as its stored name.
        CDotNetAssembly* assembly = AssemblyConstruct((CDotNetAssembly*)@new((uint)sizeof(CDotNetAssembly)), reflected, pszFileName);
        // The assembly is appended before its name. Both appends happen on every success, which
        // keeps the indexes of the two lists equal.
        AssemblyArrayAdd((AssemblyArray*)((nint)loader + 4), &assembly);
        CDotNetLoader.STNomAssemblage* name = AssemblyNameConstruct((CDotNetLoader.STNomAssemblage*)@new((uint)sizeof(CDotNetLoader.STNomAssemblage)));
        StringAssign((CTString*)name, pszFileName);
        AssemblyNameArrayAdd((AssemblyNameArray*)((nint)loader + 32), &name);
        return assembly;
    }
    /// <summary>
    /// Creates the handle and points it at the assembly, then constructs the four cached strings at
    /// bytes 12, 16, 20 and 24 (full name, runtime version, location, stored name). Only the stored
    /// name is filled here; the other three stay empty until first requested.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe CDotNetAssembly* AssemblyConstruct(CDotNetAssembly* assembly, System.Reflection.Assembly value, ushort* pszStoredName)
    {
        AssemblyRootAssign(AssemblyRootConstruct((AssemblyRoot*)((nint)assembly + 4)), value);
        // The offsets step by 4 because each string occupies four bytes: 12, 16, 20, 24.
        for (int offset = 12; offset <= 24; offset = offset + 4)
        {
            StringConstruct((CTString*)((nint)assembly + offset));
        }

        StringAssign((CTString*)((nint)assembly + 24), pszStoredName);
        return assembly;
    }
    /// <summary>
    /// Reverses AssemblyConstruct by freeing the handle and then destroying the same four strings.
    /// </summary>
    public static unsafe void AssemblyDestructor(CDotNetAssembly* assembly)
    {
        AssemblyRootDestruct((AssemblyRoot*)((nint)assembly + 4));
        for (int offset = 12; offset <= 24; offset = offset + 4)
        {
            StringDestruct((CTString*)((nint)assembly + offset));
        }
    }
    /// <summary>
    /// Sets up the empty pointer list of infos at byte 4.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe CDotNetFinder* FinderConstruct(CDotNetFinder* finder)
    {
        BufferArrayConstruct((CTableauDeBuffer*)((nint)finder + 4), sizeof(void*));
        return finder;
    }
    // not recursive, and only the files that are .NET assemblies; their path and version are read on first use
    public static unsafe void FinderScanDirectory(CDotNetFinder* finder, string directory, bool recursive, bool assembliesOnly)
    {
        // Every file in the directory is tried. GetAssemblyName throws for a file that is not a
        // .NET assembly, and the catch skips such files.
        foreach (string file in System.IO.Directory.GetFiles(directory))
        {
            System.Reflection.AssemblyName assemblyName;
            try
            {
                // Only the assembly's metadata is read; the assembly is not loaded.
                assemblyName = System.Reflection.AssemblyName.GetAssemblyName(file);
            }
            catch (System.Exception)
            {
                continue;
            }

            // Each info owns a name string at byte 0, a path string at byte 4 and four version
            // ints starting at byte 8.
            CDotNetFinder.CAssemblyInfo* info = (CDotNetFinder.CAssemblyInfo*)@new((uint)sizeof(CDotNetFinder.CAssemblyInfo));
            StringSetManaged(StringConstruct((CTString*)info), assemblyName.Name);
            StringSetManaged(StringConstruct((CTString*)((nint)info + 4)), file);
            *(int*)((nint)info + 8) = -1;
            // The -1 written at byte 8 just before marks the version as not yet read;
            // EnsureAssemblyInfoLoaded tests for that mark.
            AssemblyInfoArrayAdd((AssemblyInfoArray*)((nint)finder + 4), &info);
        }
    }
    /// <summary>
    /// Reads the version once. The -1 mark at byte 8 triggers the read; the full path then replaces
    /// the scanned path, and the four parts fill bytes 8 to 20, so later calls do nothing. If
    /// reading the file throws, the exception propagates and the mark stays, so the next call tries
    /// again.
    /// </summary>
    public static unsafe void EnsureAssemblyInfoLoaded(CDotNetFinder.CAssemblyInfo* info)
    {
        if (*(int*)((nint)info + 8) == -1)
        {
            // GetFullPath resolves a relative path against the current directory, so the stored
            // path becomes absolute.
            string path = System.IO.Path.GetFullPath(ToManagedString(StringGet((CTString*)((nint)info + 4))));
            // The version is read before anything is stored, so a failure leaves the info
            // unchanged.
            System.Version version = System.Reflection.AssemblyName.GetAssemblyName(path).Version;
            StringSetManaged((CTString*)((nint)info + 4), path);
            *(int*)((nint)info + 8) = version.Major;
            *(int*)((nint)info + 12) = version.Minor;
            *(int*)((nint)info + 16) = version.Build;
            *(int*)((nint)info + 20) = version.Revision;
        }
    }
    /// <summary>
    /// Destroys the name and path strings; the version ints need no cleanup.
    /// </summary>
    public static unsafe void AssemblyInfoDestructor(CDotNetFinder.CAssemblyInfo* info)
    {
        StringDestruct((CTString*)info);
        StringDestruct((CTString*)((nint)info + 4));
    }
    /// <summary>
    /// Points the handle at byte 4 at the MethodInfo and constructs four strings at bytes 8 to 20.
    /// The MemberKey key goes at byte 20, and the parameter pointer at byte 24 is derived from it.
    /// The name and return type strings stay empty until first requested.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe CDotNetMethod* MethodConstruct(CDotNetMethod* method, System.Reflection.MethodInfo value)
    {
        SetMethodHandle(InitMethodHandle((MethodInfoHandle*)((nint)method + 4)), value);
        for (int offset = 8; offset <= 20; offset = offset + 4)
        {
            StringConstruct((CTString*)((nint)method + offset));
        }

        StringSetManaged((CTString*)((nint)method + 20), MemberKey(value));
        // Passing the key's own text back through SetMethodKey is what computes the parameter
        // pointer at byte 24.
        SetMethodKey(method, StringGet((CTString*)((nint)method + 20)));
        return method;
    }
    /// <summary>
    /// Frees the method handle and the four strings that MethodConstruct created.
    /// </summary>
    public static unsafe void MethodDestructor(CDotNetMethod* method)
    {
        FreeMethodHandle((MethodInfoHandle*)((nint)method + 4));
        for (int offset = 8; offset <= 20; offset = offset + 4)
        {
            StringDestruct((CTString*)((nint)method + offset));
        }
    }
    /// <summary>
    /// Points the handle at the ConstructorInfo and fills the key string at byte 8 from MemberKey.
    /// The parameter pointer at byte 12 is then derived from that key.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe CDotNetConstructor* ConstructorConstruct(CDotNetConstructor* constructor, System.Reflection.ConstructorInfo value)
    {
        ConstructorRootAssign(ConstructorRootConstruct((ConstructorInfoRoot*)((nint)constructor + 4)), value);
        StringConstruct((CTString*)((nint)constructor + 8));
        StringSetManaged((CTString*)((nint)constructor + 8), MemberKey(value));
        SetConstructorKey(constructor, StringGet((CTString*)((nint)constructor + 8)));
        return constructor;
    }
    /// <summary>
    /// Frees the handle and then the key string.
    /// </summary>
    public static unsafe void ConstructorDestructor(CDotNetConstructor* constructor)
    {
        ConstructorRootDestruct((ConstructorInfoRoot*)((nint)constructor + 4));
        StringDestruct((CTString*)((nint)constructor + 8));
    }
    // the key of a method or a constructor: its name, then its parameter types in parentheses
    public static string MemberKey(System.Reflection.MethodBase member)
    {
        // ParameterType.ToString gives the full type name, and the names are joined with commas
        // and no spaces. So Add(int, string) gives "Add(System.Int32,System.String)", a
        // constructor gives ".ctor(...)", and a parameterless member gives "Name()".
        string[] types = System.Array.ConvertAll(member.GetParameters(), parameter => parameter.ParameterType.ToString());
        return member.Name + "(" + string.Join(",", types) + ")";
    }
    /// <summary>
    /// Points the handle at the FieldInfo, then constructs three empty strings at bytes 8, 12 and
    /// 16 for the name, type name and type full name, each filled lazily.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe CDotNetField* FieldConstruct(CDotNetField* field, System.Reflection.FieldInfo value)
    {
        FieldRootAssign(FieldRootConstruct((FieldInfoRoot*)((nint)field + 4)), value);
        for (int offset = 8; offset <= 16; offset = offset + 4)
        {
            StringConstruct((CTString*)((nint)field + offset));
        }

        return field;
    }
    /// <summary>
    /// Frees the handle and the three strings.
    /// </summary>
    public static unsafe void FieldDestructor(CDotNetField* field)
    {
        FieldRootDestruct((FieldInfoRoot*)((nint)field + 4));
        for (int offset = 8; offset <= 16; offset = offset + 4)
        {
            StringDestruct((CTString*)((nint)field + offset));
        }
    }
    /// <summary>
    /// Starts the reference count at byte 4 at 1, which stands for the creator's reference.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe CDotNetExecution* ExecutionConstruct(CDotNetExecution* execution)
    {
        *(int*)((nint)execution + 4) = 1;
        return execution;
    }
    // the operators that STOperationDotNet.m_nOperateur names, by their code
    public static readonly string[] InstanceOperators = { "op_Addition", "op_Subtraction", "op_Multiply", "op_Division", "op_Modulus", "op_Equality", "op_Inequality", "op_LessThan", "op_GreaterThan", "op_LessThanOrEqual", "op_GreaterThanOrEqual", "op_UnaryNegation", "op_Increment", "op_Decrement" };
    // -1, 0 or 1 as the first is smaller, equal or greater: through IComparable when the second is of the first's type (or null), else op_Equality or Equals (1 when they differ)
    public static unsafe int InstanceCompare(CDotNetInstance* instance1, CDotNetInstance* instance2)
    {
        object value1 = GetInstanceObject(instance1);
        object value2 = GetInstanceObject(instance2);
        // Two Int32 values 3 and 5 take this branch: CompareTo returns a negative number and Sign
        // turns it into -1. A null second value goes to CompareTo, which ranks null below any
        // value, so the result is 1.
        if (value1 is System.IComparable comparable && (value2 == null || value2.GetType() == value1.GetType()))
        {
            return System.Math.Sign(comparable.CompareTo(value2));
        }

        // Operands of different types skip IComparable. For an Int32 3 and an Int64 3 with no
        // matching operator, Equals decides and returns false, so the result is 1.
        System.Reflection.MethodInfo equality = value1.GetType().GetMethod("op_Equality", new[] { value1.GetType(), value2.GetType() });
        // Only equality is known on this path, so "not equal" always reports 1 and never -1.
        bool equal = equality != null ? (bool)equality.Invoke(null, new[] { value1, value2 }) : value1.Equals(value2);
        return equal ? 0 : 1;
    }
    // 1: object1 operator object2, the result a new instance
    public static unsafe CDotNetInstance* InstanceBinaryOperation1(CDotNetInstance* instance1, CDotNetInstance* instance2, STOperationDotNet* pstOperation)
    {
        // The operands keep their order, and a null result from the operation gives a null
        // instance.
        return InstanceResult(InstanceOperation(pstOperation, GetInstanceObject(instance1), GetInstanceObject(instance2)));
    }
    // 2: object2 operator object1, the operands in the other order (the WL expression had the second one first)
    public static unsafe CDotNetInstance* InstanceBinaryOperation2(CDotNetInstance* instance1, CDotNetInstance* instance2, STOperationDotNet* pstOperation)
    {
        // Only the order of the arguments differs from operation 1.
        return InstanceResult(InstanceOperation(pstOperation, GetInstanceObject(instance2), GetInstanceObject(instance1)));
    }
    // 3: object1 operator= object2, the result replaces the first instance's object and that instance is returned
    public static unsafe CDotNetInstance* InstanceBinaryOperation3(CDotNetInstance* instance1, CDotNetInstance* instance2, STOperationDotNet* pstOperation)
    {
        object result = InstanceOperation(pstOperation, GetInstanceObject(instance1), GetInstanceObject(instance2));
        // On failure the first instance keeps its old object and null is returned.
        if (result == null)
        {
            return null;
        }

        // The object is replaced in place, so every holder of this instance sees the new value.
        ObjectRootAssign((ObjectRoot*)((nint)instance1 + 12), result);
        // A reference is added because the same instance is handed back as a result, which the
        // caller releases separately.
        return (CDotNetInstance*)InstanceAddRef(instance1);
    }
    public static unsafe CDotNetInstance* InstanceUnaryOperation(CDotNetInstance* instance, STOperationDotNet* pstOperation)
    {
        // With one operand, the operator is looked up on that operand's type only.
        return InstanceResult(InstanceOperation(pstOperation, GetInstanceObject(instance)));
    }
    // object operator *nValeur, the result written back to *nValeur as an integer; 0 when it fails
    public static unsafe int InstanceIntegerOperation(CDotNetInstance* instance, int* nValeur, STOperationDotNet* pstOperation)
    {
        // The int is boxed as the second operand, so the operator is looked up on both the
        // object's type and Int32.
        object result = InstanceOperation(pstOperation, GetInstanceObject(instance), *nValeur);
        if (result == null)
        {
            return 0;
        }

        // Convert.ToInt32 takes any IConvertible result and rounds halves to even, so a double 2.5
        // becomes 2 and 3.5 becomes 4. A value beyond the int range throws OverflowException,
        // which is caught below.
        try
        {
            *nValeur = System.Convert.ToInt32(result);
            return 1;
        }
        catch (System.Exception ex)
        {
            // The error is reached through the operation's m_pclErreur and written as a string,
            // just as InstanceOperation does.
            GetExceptionMessage((CTString*)pstOperation->m_pclErreur, ex);
            return 0;
        }
    }
    public static unsafe CDotNetInstance* InstanceResult(object result)
    {
        // A non-null result is wrapped in a new instance through InstanceConstruct. Null, the
        // failure value of InstanceOperation, passes through unchanged.
        return result == null ? null : (CDotNetInstance*)InstanceConstruct(result);
    }
    // the operator of the operation, of the operands' types, that fits them best (as ChooseBestMethod chooses): null and the message in the operation's error when none does
    public static unsafe object InstanceOperation(STOperationDotNet* pstOperation, params object[] operands)
    {
        // m_nOperateur indexes InstanceOperators, so it must be 0 to 13; for example, 0 gives
        // "op_Addition" and 5 gives "op_Equality".
        string name = InstanceOperators[pstOperation->m_nOperateur];
        // GetType is called on each operand, so no operand may be null.
        System.Type[] types = System.Array.ConvertAll(operands, operand => operand.GetType());
        System.Collections.Generic.List<System.Reflection.MethodBase> methods = new System.Collections.Generic.List<System.Reflection.MethodBase>();
        foreach (System.Type type in types)
        {
            // Only public static methods declared on each operand's type are gathered. When both
            // operands share a type, that type's operators are added twice.
            methods.AddRange(System.Array.FindAll(type.GetMethods(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static), method => method.Name == name));
        }

        // ChooseBestMethod picks among the gathered candidates, given the operand types and the
        // operand count.
        System.Reflection.MethodBase found = ChooseBestMethod(methods.ToArray(), types, operands.Length);
        if (found == null)
        {
            // An example message is "op_Addition is not defined for (System.String,
            // System.Int32)"; the type names come from Type.ToString.
            StringSetManaged((CTString*)pstOperation->m_pclErreur, name + " is not defined for (" + string.Join(", ", (object[])types) + ")");
            return null;
        }

        System.Reflection.ParameterInfo[] parameters = found.GetParameters();
        for (int index = 0; index < operands.Length; index = index + 1)
        {
            // Each operand is converted in place to the chosen parameter's type. A failed
            // conversion returns null without writing a further message here.
            if (ConvertArgument(ref operands[index], parameters[index].ParameterType, pstOperation) == 0)
            {
                return null;
            }
        }

        try
        {
            // The target passed to Invoke is null because operator methods are static.
            return found.Invoke(null, operands);
        }
        catch (System.Reflection.TargetInvocationException ex)
        {
            // Invoke wraps exceptions thrown by the operator itself, so the inner exception's
            // message is stored. Other exceptions from Invoke are not caught here.
            GetExceptionMessage((CTString*)pstOperation->m_pclErreur, ex.InnerException);
            return null;
        }
    }
}
