internal partial class Module1
{
    public static unsafe void ExecutionAddRef(CDotNetExecution* execution)
    {
        *(int*)((nint)execution + 4) = *(int*)((nint)execution + 4) + 1;
    }
    public static unsafe void DeleteAssembly(CDotNetAssembly* assembly)
    {
        if (assembly != null)
        {
            DestroyAssembly(assembly, 1u);
        }
    }
    public static unsafe void* DestroyAssembly(CDotNetAssembly* assembly, uint flags)
    {
        AssemblyDestructor(assembly);
        if ((flags & 1u) != 0u)
        {
            delete((void*)assembly);
        }

        return (void*)assembly;
    }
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

        ushort* result = StringGet((CTString*)((nint)assembly + 20));
        return result;
    }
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
    public static unsafe System.Type GetAssemblyType(CDotNetAssembly* assembly, ushort* pszTypeName)
    {
        System.Type type = AssemblyRootDeref((AssemblyRoot*)((nint)assembly + 4)).GetType(new string((char*)pszTypeName));
        return type;
    }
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
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe AssemblyRoot* AssemblyRootConstruct(AssemblyRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc((object)null);
        System.IntPtr pointer = (nint)handle;
        *(int*)root = pointer.ToInt32();
        return root;
    }
    public static unsafe void AssemblyRootDestruct(AssemblyRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        handle.Free();
        *(int*)root = 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe AssemblyRoot* AssemblyRootAssign(AssemblyRoot* root, System.Reflection.Assembly value)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        handle.Target = (object)value;
        return root;
    }
    public static unsafe System.Reflection.Assembly AssemblyRootGet(AssemblyRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        object target = handle.Target;
        return (System.Reflection.Assembly)target;
    }
    public static unsafe System.Reflection.Assembly AssemblyRootDeref(AssemblyRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        object target = handle.Target;
        return (System.Reflection.Assembly)target;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe ModuleArrayRoot* ModuleArrayRootConstruct(ModuleArrayRoot* root, System.Reflection.Module[] value)
    {
        System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc((object)value);
        System.IntPtr pointer = (nint)handle;
        *(int*)root = pointer.ToInt32();
        return root;
    }
    public static unsafe void ModuleArrayRootDestruct(ModuleArrayRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        handle.Free();
        *(int*)root = 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe ModuleArrayRoot* ModuleArrayRootAssign(ModuleArrayRoot* root, System.Reflection.Module[] value)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        handle.Target = (object)value;
        return root;
    }
    public static unsafe System.Reflection.Module[] ModuleArrayRootGet(ModuleArrayRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        object target = handle.Target;
        return (System.Reflection.Module[])target;
    }
    public static unsafe System.Reflection.Module[] ModuleArrayRootDeref(ModuleArrayRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        object target = handle.Target;
        return (System.Reflection.Module[])target;
    }
    public static unsafe void DeleteConstructor(CDotNetConstructor* constructor)
    {
        if (constructor != null)
        {
            DestroyConstructor(constructor, 1u);
        }
    }
    public static unsafe void* DestroyConstructor(CDotNetConstructor* constructor, uint flags)
    {
        ConstructorDestructor(constructor);
        if ((flags & 1u) != 0u)
        {
            delete((void*)constructor);
        }

        return (void*)constructor;
    }
    public static unsafe void SetConstructorKey(CDotNetConstructor* constructor, ushort* pszKey)
    {
        StringSet((CTString*)((nint)constructor + 8), pszKey);
        int position = StringFind((CTString*)((nint)constructor + 8), 40);
        *(int*)((nint)constructor + 12) = (int)((nint)StringBuffer((CTString*)((nint)constructor + 8)) + (position + 1) * 2);
    }
    public static unsafe int GetConstructorParameterCount(CDotNetConstructor* constructor)
    {
        int count = ((System.Array)((System.Reflection.MethodBase)ConstructorRootGet((ConstructorInfoRoot*)((nint)constructor + 4))).GetParameters()).Length;
        return count;
    }
    public static unsafe int IsConstructorVirtual(CDotNetConstructor* constructor)
    {
        bool value = ((System.Reflection.MethodBase)ConstructorRootGet((ConstructorInfoRoot*)((nint)constructor + 4))).IsVirtual;
        return value ? 1 : 0;
    }
    public static unsafe int IsConstructorStatic(CDotNetConstructor* constructor)
    {
        bool value = ((System.Reflection.MethodBase)ConstructorRootGet((ConstructorInfoRoot*)((nint)constructor + 4))).IsStatic;
        return value ? 1 : 0;
    }
    public static unsafe int IsConstructorPrivate(CDotNetConstructor* constructor)
    {
        bool value = ((System.Reflection.MethodBase)ConstructorRootGet((ConstructorInfoRoot*)((nint)constructor + 4))).IsPrivate;
        return value ? 1 : 0;
    }
    public static unsafe int IsConstructorPublic(CDotNetConstructor* constructor)
    {
        bool value = ((System.Reflection.MethodBase)ConstructorRootGet((ConstructorInfoRoot*)((nint)constructor + 4))).IsPublic;
        return value ? 1 : 0;
    }
    public static unsafe int IsConstructorInfoConstructor(CDotNetConstructor* constructor)
    {
        bool value = ((System.Reflection.MethodBase)ConstructorRootGet((ConstructorInfoRoot*)((nint)constructor + 4))).IsConstructor;
        return value ? 1 : 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe ConstructorInfoRoot* ConstructorRootConstruct(ConstructorInfoRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc((object)null);
        System.IntPtr pointer = (nint)handle;
        *(int*)root = pointer.ToInt32();
        return root;
    }
    public static unsafe void ConstructorRootDestruct(ConstructorInfoRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        handle.Free();
        *(int*)root = 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe ConstructorInfoRoot* ConstructorRootAssign(ConstructorInfoRoot* root, System.Reflection.ConstructorInfo value)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        handle.Target = (object)value;
        return root;
    }
    public static unsafe System.Reflection.ConstructorInfo ConstructorRootGet(ConstructorInfoRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        object target = handle.Target;
        return (System.Reflection.ConstructorInfo)target;
    }
    public static unsafe uint GetExecutionVersionMajor(CDotNetExecution* execution)
    {
        uint version = 5u;
        return version;
    }
    public static unsafe uint GetExecutionVersionMinor(CDotNetExecution* execution)
    {
        uint version = 3u;
        return version;
    }
    public static unsafe int GetExecutionLimit(CDotNetExecution* execution)
    {
        int limit = 20;
        return limit;
    }
    public static unsafe object GetInstanceObject(CDotNetInstance* instance)
    {
        object value = ObjectRootGet((ObjectRoot*)((nint)instance + 12));
        return value;
    }
    public static unsafe int CompareInstances(CDotNetExecution* execution, IDotNetInstance* piObj1, IDotNetInstance* piObj2)
    {
        int result = InstanceCompare((CDotNetInstance*)piObj1, (CDotNetInstance*)piObj2);
        return result;
    }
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
    public static unsafe IDotNetInstance* UnaryOperation(CDotNetExecution* execution, IDotNetInstance* piObj, STOperationDotNet* pstOperation)
    {
        CDotNetInstance* result = InstanceUnaryOperation((CDotNetInstance*)piObj, pstOperation);
        return (IDotNetInstance*)result;
    }
    public static unsafe int IntegerOperation(CDotNetExecution* execution, IDotNetInstance* piObjet, int* nValeur, STOperationDotNet* pstOperation)
    {
        int result = InstanceIntegerOperation((CDotNetInstance*)piObjet, nValeur, pstOperation);
        return result;
    }
    public static unsafe int PushInstanceValue(CDotNetExecution* execution, IDotNetInstance* piObjet, CSLevel* pclPile, STOperationDotNet* pstOperation)
    {
        ushort type;
        CDotNetInstance* instance = (CDotNetInstance*)piObjet;
        type = ConvertObjectToLevel(GetInstanceObject(instance), *(int*)((nint)pstOperation + 4), *(int*)((nint)pstOperation + 8), (void*)pclPile, (int*)((nint)pclPile + 28));
        SetCommonType((CTypeCommun*)((nint)pclPile + 20), type);
        int result;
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
    public static unsafe object ObjectRootGet(ObjectRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        object target = handle.Target;
        return target;
    }
    public static unsafe void DeleteField(CDotNetField* field)
    {
        if (field != null)
        {
            DestroyField(field, 1u);
        }
    }
    public static unsafe void* DestroyField(CDotNetField* field, uint flags)
    {
        FieldDestructor(field);
        if ((flags & 1u) != 0u)
        {
            delete((void*)field);
        }

        return (void*)field;
    }
    public static unsafe ushort* GetFieldName(CDotNetField* field)
    {
        if (StringIsEmpty((CTString*)((nint)field + 8)) != 0)
        {
            ushort* text;
            nint toFree; nint buffer; nint allocated = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(FieldRootGet((FieldInfoRoot*)((nint)field + 4)).Name);
            buffer = allocated;
            text = (ushort*)((System.IntPtr)buffer).ToPointer();
            StringAssign((CTString*)((nint)field + 8), text);
            toFree = new System.IntPtr(text);
            System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)toFree);
        }

        ushort* result = StringGet((CTString*)((nint)field + 8));
        return result;
    }
    public static unsafe ushort* GetFieldTypeName(CDotNetField* field)
    {
        if (StringIsEmpty((CTString*)((nint)field + 12)) != 0)
        {
            ushort* text;
            nint toFree; nint buffer; nint allocated = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(FieldRootGet((FieldInfoRoot*)((nint)field + 4)).FieldType.Name);
            buffer = allocated;
            text = (ushort*)((System.IntPtr)buffer).ToPointer();
            StringAssign((CTString*)((nint)field + 12), text);
            toFree = new System.IntPtr(text);
            System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)toFree);
        }

        ushort* result = StringGet((CTString*)((nint)field + 12));
        return result;
    }
    public static unsafe ushort* GetFieldTypeFullName(CDotNetField* field)
    {
        if (StringIsEmpty((CTString*)((nint)field + 16)) != 0)
        {
            ushort* text;
            nint toFree; nint buffer; nint allocated = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(FieldRootGet((FieldInfoRoot*)((nint)field + 4)).FieldType.FullName);
            buffer = allocated;
            text = (ushort*)((System.IntPtr)buffer).ToPointer();
            StringAssign((CTString*)((nint)field + 16), text);
            toFree = new System.IntPtr(text);
            System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)toFree);
        }

        ushort* result = StringGet((CTString*)((nint)field + 16));
        return result;
    }
    public static unsafe int IsFieldStatic(CDotNetField* field)
    {
        bool value = FieldRootGet((FieldInfoRoot*)((nint)field + 4)).IsStatic;
        return value ? 1 : 0;
    }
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
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe FieldInfoRoot* FieldRootConstruct(FieldInfoRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc((object)null);
        System.IntPtr pointer = (nint)handle;
        *(int*)root = pointer.ToInt32();
        return root;
    }
    public static unsafe void FieldRootDestruct(FieldInfoRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        handle.Free();
        *(int*)root = 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe FieldInfoRoot* FieldRootAssign(FieldInfoRoot* root, System.Reflection.FieldInfo value)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        handle.Target = (object)value;
        return root;
    }
    public static unsafe System.Reflection.FieldInfo FieldRootGet(FieldInfoRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        object target = handle.Target;
        return (System.Reflection.FieldInfo)target;
    }
    public static unsafe ushort* GetAssemblyInfoName(CDotNetFinder.CAssemblyInfo* info)
    {
        ushort* result = StringGet((CTString*)info);
        return result;
    }
    public static unsafe int GetFinderAssemblyCount(CDotNetFinder* finder)
    {
        int count = BufferArrayCount((CTableauDeBuffer*)((nint)finder + 4));
        return count;
    }
    public static unsafe ushort* GetFinderAssemblyName(CDotNetFinder* finder, int nIndex)
    {
        ushort* result = GetAssemblyInfoName(*AssemblyInfoArrayAt((AssemblyInfoArray*)((nint)finder + 4), nIndex));
        return result;
    }
    public static unsafe ushort* GetFinderAssemblyPath(CDotNetFinder* finder, int nIndex)
    {
        ushort* result = GetAssemblyInfoPath(*AssemblyInfoArrayAt((AssemblyInfoArray*)((nint)finder + 4), nIndex));
        return result;
    }
    public static unsafe int GetFinderAssemblyVersion(CDotNetFinder* finder, int nIndex, int nVer)
    {
        int result = GetAssemblyInfoVersion(*AssemblyInfoArrayAt((AssemblyInfoArray*)((nint)finder + 4), nIndex), nVer);
        return result;
    }
    public static unsafe void AssemblyInfoTableDestruct(AssemblyInfoTable* table)
    {
        AssemblyInfoArrayDestruct((AssemblyInfoArray*)table);
    }
    public static unsafe void AssemblyInfoArrayDestruct(AssemblyInfoArray* array)
    {
        BufferArrayDestruct((CTableauDeBuffer*)array);
    }
    public static unsafe ushort* GetAssemblyInfoPath(CDotNetFinder.CAssemblyInfo* info)
    {
        EnsureAssemblyInfoLoaded(info);
        ushort* result = StringGet((CTString*)((nint)info + 4));
        return result;
    }
    public static unsafe int GetAssemblyInfoVersion(CDotNetFinder.CAssemblyInfo* info, int nVer)
    {
        EnsureAssemblyInfoLoaded(info);
        int result = *(int*)((nint)info + 8 + nVer * 4);
        return result;
    }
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

        BufferArrayRemoveAll((CTableauDeBuffer*)((nint)finder + 4));
    }
    public static unsafe void* DestroyAssemblyInfo(CDotNetFinder.CAssemblyInfo* info, uint flags)
    {
        AssemblyInfoDestructor(info);
        if ((flags & 1u) != 0u)
        {
            delete((void*)info);
        }

        return (void*)info;
    }
    public static unsafe int FinderAddDirectory(CDotNetFinder* finder, ushort* pszDir)
    {
        string directory = null;
        directory = ToManagedString(pszDir);
        FinderScanDirectory(finder, directory, false, true);
        int result = 1;
        return result;
    }
    public static unsafe void AssemblyInfoArrayAddRange(AssemblyInfoArray* array, CDotNetFinder.CAssemblyInfo** Element, int nNombreElement)
    {
        BufferArrayAddRange((CTableauDeBuffer*)array, (void*)Element, nNombreElement);
    }
    public static unsafe void AssemblyInfoArrayAdd(AssemblyInfoArray* array, CDotNetFinder.CAssemblyInfo** Element)
    {
        BufferArrayAdd((CTableauDeBuffer*)array, (void*)Element);
    }
    public static unsafe CDotNetFinder.CAssemblyInfo** AssemblyInfoArrayAt(AssemblyInfoArray* array, int nIndice)
    {
        int address = *(int*)((nint)array + 24) + nIndice * 4;
        return (CDotNetFinder.CAssemblyInfo**)address;
    }
    public static unsafe int ReleaseInstanceObject(CDotNetInstance* instance, STOperationDotNet* pstOperation)
    {
        ObjectRootAssign((ObjectRoot*)((nint)instance + 12), null);
        int result = 1;
        return result;
    }
    public static unsafe IDotNetInstance* InstanceAddRef(CDotNetInstance* instance)
    {
        AddRefReleaseAddRef((CAddRefRelease*)((nint)instance + 4));
        return (IDotNetInstance*)instance;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe ObjectRoot* ObjectRootConstruct(ObjectRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc((object)null);
        System.IntPtr pointer = (nint)handle;
        *(int*)root = pointer.ToInt32();
        return root;
    }
    public static unsafe void ObjectRootDestruct(ObjectRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        handle.Free();
        *(int*)root = 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe ObjectRoot* ObjectRootAssign(ObjectRoot* root, object value)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        handle.Target = value;
        return root;
    }
    public static unsafe ushort* GetAssemblyStoredName(CDotNetAssembly* assembly)
    {
        ushort* result = StringBuffer((CTString*)((nint)assembly + 24));
        return result;
    }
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

        BufferArrayCount((CTableauDeBuffer*)((nint)loader + 32));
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
    public static unsafe void* DestroyAssemblyName(CDotNetLoader.STNomAssemblage* name, uint flags)
    {
        AssemblyNameDestruct(name);
        if ((flags & 1u) != 0u)
        {
            delete((void*)name);
        }

        return (void*)name;
    }
    public static unsafe void AssemblyNameDestruct(CDotNetLoader.STNomAssemblage* name)
    {
        StringDestruct((CTString*)name);
    }
    public static unsafe IDotNetAssembly* LoadAssembly1(CDotNetLoader* loader, ushort* pszFileName, CXError* pclErreur)
    {
        ErrorReset(pclErreur);
        CDotNetAssembly* assembly = DoLoadAssembly1(loader, pszFileName, pclErreur);
        return (IDotNetAssembly*)assembly;
    }
    public static unsafe IDotNetAssembly* LoadAssembly2(CDotNetLoader* loader, ushort* pszFileName, CXError* pclErreur)
    {
        ErrorReset(pclErreur);
        CDotNetAssembly* assembly = DoLoadAssembly2(loader, pszFileName, pclErreur);
        return (IDotNetAssembly*)assembly;
    }
    public static unsafe IDotNetAssembly* LoadAssembly3(CDotNetLoader* loader, ushort* pszFileName, CXError* pclErreur)
    {
        ErrorReset(pclErreur);
        CDotNetAssembly* assembly = DoLoadAssembly3(loader, pszFileName, pclErreur);
        return (IDotNetAssembly*)assembly;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe CDotNetLoader.STNomAssemblage* AssemblyNameConstruct(CDotNetLoader.STNomAssemblage* name)
    {
        StringConstruct((CTString*)name);
        return name;
    }
    public static unsafe int LoaderFindPath(CDotNetLoader* loader, ushort* pszFullPath)
    {
        int result = 0;
        return result;
    }
    public static unsafe IDotNetAssembly* LoaderFindAssembly(CDotNetLoader* loader, ushort* pszFileName)
    {
        IDotNetAssembly* result = null;
        return result;
    }
    public static unsafe void AssemblyArrayAdd(AssemblyArray* array, CDotNetAssembly** Element)
    {
        BufferArrayAdd((CTableauDeBuffer*)array, (void*)Element);
    }
    public static unsafe CDotNetAssembly** AssemblyArrayAt(AssemblyArray* array, int nIndice)
    {
        int address = *(int*)((nint)array + 24) + nIndice * 4;
        return (CDotNetAssembly**)address;
    }
    public static unsafe void AssemblyNameArrayAdd(AssemblyNameArray* array, CDotNetLoader.STNomAssemblage** Element)
    {
        BufferArrayAdd((CTableauDeBuffer*)array, (void*)Element);
    }
    public static unsafe CDotNetLoader.STNomAssemblage** AssemblyNameArrayAt(AssemblyNameArray* array, int nIndice)
    {
        int address = *(int*)((nint)array + 24) + nIndice * 4;
        return (CDotNetLoader.STNomAssemblage**)address;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe TypeRoot* TypeRootConstruct(TypeRoot* root, System.Type value)
    {
        System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc((object)value);
        System.IntPtr pointer = (nint)handle;
        *(int*)root = pointer.ToInt32();
        return root;
    }
    public static unsafe void TypeRootDestruct(TypeRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        handle.Free();
        *(int*)root = 0;
    }
    public static unsafe System.Type TypeRootGet(TypeRoot* root)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)root);
        object target = handle.Target;
        return (System.Type)target;
    }
    public static unsafe int GetLoaderAssemblyCount(CDotNetLoader* loader)
    {
        int count = BufferArrayCount((CTableauDeBuffer*)((nint)loader + 4));
        return count;
    }
    public static unsafe IDotNetAssembly* GetLoaderAssembly(CDotNetLoader* loader, int nIndex)
    {
        IDotNetAssembly* assembly = (IDotNetAssembly*)*AssemblyArrayAt((AssemblyArray*)((nint)loader + 4), nIndex);
        return assembly;
    }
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
    public static unsafe ushort* GetMethodKey(CDotNetMethod* method)
    {
        ushort* result = StringGet((CTString*)((nint)method + 20));
        return result;
    }
    public static unsafe ushort* GetConstructorKey(CDotNetConstructor* constructor)
    {
        ushort* result = StringGet((CTString*)((nint)constructor + 8));
        return result;
    }
    public static unsafe void AssemblyArrayAddRange(AssemblyArray* array, CDotNetAssembly** Element, int nNombreElement)
    {
        BufferArrayAddRange((CTableauDeBuffer*)array, (void*)Element, nNombreElement);
    }
    public static unsafe void AssemblyNameArrayAddRange(AssemblyNameArray* array, CDotNetLoader.STNomAssemblage** Element, int nNombreElement)
    {
        BufferArrayAddRange((CTableauDeBuffer*)array, (void*)Element, nNombreElement);
    }
    public static unsafe void DeleteMethod(CDotNetMethod* method)
    {
        if (method != null)
        {
            DestroyMethod(method, 1u);
        }
    }
    public static unsafe void* DestroyMethod(CDotNetMethod* method, uint flags)
    {
        MethodDestructor(method);
        if ((flags & 1u) != 0u)
        {
            delete((void*)method);
        }

        return (void*)method;
    }
    public static unsafe void SetMethodKey(CDotNetMethod* method, ushort* pszKey)
    {
        StringSet((CTString*)((nint)method + 20), pszKey);
        int position = StringFind((CTString*)((nint)method + 20), 40);
        *(int*)((nint)method + 24) = (int)((nint)StringBuffer((CTString*)((nint)method + 20)) + (position + 1) * 2);
    }
    public static unsafe ushort* GetMethodName(CDotNetMethod* method)
    {
        if (StringIsEmpty((CTString*)((nint)method + 8)) != 0)
        {
            ushort* text;
            nint toFree; nint buffer; nint allocated = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(MethodRootGet((MethodInfoRoot*)((nint)method + 4)).Name);
            buffer = allocated;
            text = (ushort*)((System.IntPtr)buffer).ToPointer();
            StringAssign((CTString*)((nint)method + 8), text);
            toFree = new System.IntPtr(text);
            System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)toFree);
        }

        ushort* result = StringGet((CTString*)((nint)method + 8));
        return result;
    }
    public static unsafe ushort* GetMethodReturnTypeName(CDotNetMethod* method)
    {
        if (StringIsEmpty((CTString*)((nint)method + 12)) != 0)
        {
            ushort* text;
            nint toFree; nint buffer; nint allocated = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(MethodRootGet((MethodInfoRoot*)((nint)method + 4)).ReturnType.Name);
            buffer = allocated;
            text = (ushort*)((System.IntPtr)buffer).ToPointer();
            StringAssign((CTString*)((nint)method + 12), text);
            toFree = new System.IntPtr(text);
            System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)toFree);
        }

        ushort* result = StringGet((CTString*)((nint)method + 12));
        return result;
    }
}
