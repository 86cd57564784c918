/*
 * Links a WL virtual machine to .NET reflection. Native structs keep .NET objects (types, methods,
 * properties, parameters, modules, exceptions, method arrays) reachable through integer GCHandle
 * values in their m_nHandle fields, and the functions here create, read, retarget and free those
 * handles. Accessors on the wrapper structs fetch reflection data on demand and cache names in
 * native strings the first time they are asked for. A call starts in FindMethod or
 * FindConstructor, which read argument types off the VM stack and score the overloads.
 * ExtractArguments then converts each stack level to its parameter's .NET type, and Invoke and
 * PushCallResults write the return value and by-ref parameters back to the stack. Failures go to
 * the operation's error string, or, when InvokeMethod catches an exception, to the WL thread as a
 * reference-counted CDotNetException.
 */
using System.Reflection;
using System.Runtime.InteropServices;

unsafe partial class Module1
{
    /// <summary>
    /// Level type code for a stack level that holds a .NET instance. ExtractArgument and
    /// GetStackType test for it and then read the level's mIdInstObjet instead of its value fields.
    /// </summary>
    private const ushort DotNetElementClassId = 65024;

    /* 
     *  Pour faire la correspondance [ cle <=> objet .NET ],
     *  on utilise un handle pour cibler une variable dans GCHandleTable
     */
    #region Handle MethodInfo
    public static MethodInfoHandle* InitMethodHandle(MethodInfoHandle* par_this)
    {
        // Allocates a normal, unpinned handle with no target yet. SetMethodHandle fills it later,
        // so Init must run before Set, Get or Free on the same struct.
        GCHandle pcsObjetFromHandle = GCHandle.Alloc(null);

        // The handle is kept as a 32-bit integer. Each accessor in this region rebuilds the
        // GCHandle from it with FromIntPtr, and the .NET object stays reachable through it until
        // Free.
        par_this->m_nHandle = GCHandle.ToIntPtr(pcsObjetFromHandle).ToInt32();
        return par_this;
    }

    public static void FreeMethodHandle(MethodInfoHandle* par_this)
    {
        // After Free, m_nHandle is zero. GCHandle.FromIntPtr throws on zero, so a later Get, Set
        // or Free on this struct fails instead of reaching a freed slot.
        GCHandle pcsObjetFromHandle = GCHandle.FromIntPtr(new System.IntPtr(par_this->m_nHandle));
        pcsObjetFromHandle.Free();
        par_this->m_nHandle = 0;
    }

    public static MethodInfoHandle* SetMethodHandle(MethodInfoHandle* par_this, MethodInfo par_pobj)
    {
        GCHandle pcsObjetFromHandle = GCHandle.FromIntPtr(new System.IntPtr(par_this->m_nHandle));
        // Retargets the existing handle instead of allocating a new one, so m_nHandle keeps its
        // value and a second Set replaces the object.
        pcsObjetFromHandle.Target = par_pobj;

        return par_this;
    }

    public static MethodInfo GetHandledMethod(MethodInfoHandle* par_this)
    {
        GCHandle pcsObjetFromHandle = GCHandle.FromIntPtr(new System.IntPtr(par_this->m_nHandle));
        object pObjet = pcsObjetFromHandle.Target;

        // Reads back whatever Set stored. The result is null if nothing was set, because Init
        // allocates with a null target.
        return (MethodInfo)pObjet;
    }

    /// <summary>
    /// Same lookup as GetHandledMethod. The method accessors further down call this one.
    /// </summary>
    public static MethodInfo MethodFromHandle(MethodInfoHandle* par_this)
    {
        GCHandle pcsObjetFromHandle = GCHandle.FromIntPtr(new System.IntPtr(par_this->m_nHandle));
        object pObjet = pcsObjetFromHandle.Target;

        return (MethodInfo)pObjet;
    }
    #endregion

    #region Handle Exception
    public static ExceptionHandle* InitExceptionHandle(ExceptionHandle* par_this)
    {
        // Same scheme as the method handles: a null target at init, then SetExceptionHandle from
        // ExceptionConstruct, and FreeExceptionHandle in the release action.
        GCHandle pcsObjetFromHandle = GCHandle.Alloc(null);
        par_this->m_nHandle = GCHandle.ToIntPtr(pcsObjetFromHandle).ToInt32();
        return par_this;
    }

    public static void FreeExceptionHandle(ExceptionHandle* par_this)
    {
        GCHandle pcsObjetFromHandle = GCHandle.FromIntPtr(new System.IntPtr(par_this->m_nHandle));
        pcsObjetFromHandle.Free();
        par_this->m_nHandle = 0;
    }

    public static ExceptionHandle* SetExceptionHandle(ExceptionHandle* par_this, System.Exception par_pobj)
    {
        GCHandle pcsObjetFromHandle = GCHandle.FromIntPtr(new System.IntPtr(par_this->m_nHandle));
        pcsObjetFromHandle.Target = par_pobj;

        return par_this;
    }

    public static System.Exception GetHandledException(ExceptionHandle* par_this)
    {
        GCHandle pcsObjetFromHandle = GCHandle.FromIntPtr(new System.IntPtr(par_this->m_nHandle));
        object pObjet = pcsObjetFromHandle.Target;

        return (System.Exception)pObjet;
    }

    public static System.Exception ExceptionFromHandle(ExceptionHandle* par_this)
    {
        GCHandle pcsObjetFromHandle = GCHandle.FromIntPtr(new System.IntPtr(par_this->m_nHandle));
        object pObjet = pcsObjetFromHandle.Target;

        return (System.Exception)pObjet;
    }
    #endregion

    #region Handle Module
    public static ModuleHandle* InitModuleHandle(ModuleHandle* par_this)
    {
        // Filled by ModuleConstruct and freed by ModuleDestructor.
        GCHandle pcsObjetFromHandle = GCHandle.Alloc(null);

        par_this->m_nHandle = GCHandle.ToIntPtr(pcsObjetFromHandle).ToInt32();
        return par_this;
    }

    public static void FreeModuleHandle(ModuleHandle* par_this)
    {
        GCHandle pcsObjetFromHandle = GCHandle.FromIntPtr(new System.IntPtr(par_this->m_nHandle));
        pcsObjetFromHandle.Free();
        par_this->m_nHandle = 0;
    }

    public static ModuleHandle* SetModuleHandle(ModuleHandle* par_this, Module par_pobj)
    {
        GCHandle pcsObjetFromHandle = GCHandle.FromIntPtr(new System.IntPtr(par_this->m_nHandle));
        pcsObjetFromHandle.Target = par_pobj;

        return par_this;
    }

    public static Module ModuleFromHandle(ModuleHandle* par_this)
    {
        GCHandle pcsObjetFromHandle = GCHandle.FromIntPtr(new System.IntPtr(par_this->m_nHandle));
        object pObjet = pcsObjetFromHandle.Target;

        return (Module)pObjet;
    }
    #endregion

    #region Handle ParameterInfo
    public static ParameterInfoHandle* InitParameterHandle(ParameterInfoHandle* par_this)
    {
        // Filled by ParameterConstruct and freed by ParameterDestructor.
        GCHandle pcsObjetFromHandle = GCHandle.Alloc(null);

        par_this->m_nHandle = GCHandle.ToIntPtr(pcsObjetFromHandle).ToInt32();
        return par_this;
    }

    public static void FreeParameterHandle(ParameterInfoHandle* par_this)
    {
        GCHandle pcsObjetFromHandle = GCHandle.FromIntPtr(new System.IntPtr(par_this->m_nHandle));
        pcsObjetFromHandle.Free();
        par_this->m_nHandle = 0;
    }

    public static ParameterInfoHandle* SetParameterHandle(ParameterInfoHandle* par_this, ParameterInfo par_pobj)
    {
        GCHandle pcsObjetFromHandle = GCHandle.FromIntPtr(new System.IntPtr(par_this->m_nHandle));
        pcsObjetFromHandle.Target = par_pobj;

        return par_this;
    }

    public static ParameterInfo ParameterFromHandle(ParameterInfoHandle* par_this)
    {
        GCHandle pcsObjetFromHandle = GCHandle.FromIntPtr(new System.IntPtr(par_this->m_nHandle));
        object pObjet = pcsObjetFromHandle.Target;

        return (ParameterInfo)pObjet;
    }
    #endregion

    #region Handle PropertyInfo
    public static PropertyInfoHandle* InitPropertyHandle(PropertyInfoHandle* par_this)
    {
        // Filled by PropertyConstruct and freed by PropertyDestructor.
        GCHandle pcsObjetFromHandle = GCHandle.Alloc(null);

        par_this->m_nHandle = GCHandle.ToIntPtr(pcsObjetFromHandle).ToInt32();
        return par_this;
    }

    public static void FreePropertyHandle(PropertyInfoHandle* par_this)
    {
        GCHandle pcsObjetFromHandle = GCHandle.FromIntPtr(new System.IntPtr(par_this->m_nHandle));
        pcsObjetFromHandle.Free();
        par_this->m_nHandle = 0;
    }

    public static PropertyInfoHandle* SetPropertyHandle(PropertyInfoHandle* par_this, PropertyInfo par_pobj)
    {
        GCHandle pcsObjetFromHandle = GCHandle.FromIntPtr(new System.IntPtr(par_this->m_nHandle));
        pcsObjetFromHandle.Target = par_pobj;

        return par_this;
    }

    public static PropertyInfo PropertyFromHandle(PropertyInfoHandle* par_this)
    {
        GCHandle pcsObjetFromHandle = GCHandle.FromIntPtr(new System.IntPtr(par_this->m_nHandle));
        object pObjet = pcsObjetFromHandle.Target;

        return (PropertyInfo)pObjet;
    }
    #endregion

    #region Handle Type
    public static TypeHandle* InitTypeHandle(TypeHandle* par_this)
    {
        // Filled with the wrapped System.Type by TypeConstruct.
        GCHandle pcsObjetFromHandle = GCHandle.Alloc(null);

        par_this->m_nHandle = GCHandle.ToIntPtr(pcsObjetFromHandle).ToInt32();
        return par_this;
    }

    public static TypeHandle* SetTypeHandle(TypeHandle* par_this, System.Type par_pobj)
    {
        GCHandle pcsObjetFromHandle = GCHandle.FromIntPtr(new System.IntPtr(par_this->m_nHandle));
        pcsObjetFromHandle.Target = par_pobj;

        return par_this;
    }

    public static System.Type TypeFromHandle(TypeHandle* par_this)
    {
        GCHandle pcsObjetFromHandle = GCHandle.FromIntPtr(new System.IntPtr(par_this->m_nHandle));
        object pObjet = pcsObjetFromHandle.Target;

        return (System.Type)pObjet;
    }
    #endregion

    #region Handle MethodInfo[]
    /// <summary>
    /// Unlike the other Init functions, this one takes its target at allocation. TypeConstruct
    /// passes null, and GetTypeMethods reads null as "methods not fetched yet".
    /// </summary>
    public static MethodArrayHandle* InitMethodArrayHandle(MethodArrayHandle* par_this, MethodInfo[] par_pobj)
    {
        GCHandle pcsObjetFromHandle = GCHandle.Alloc(par_pobj);
        par_this->m_nHandle = GCHandle.ToIntPtr(pcsObjetFromHandle).ToInt32();
        return par_this;
    }

    public static void FreeMethodArrayHandle(MethodArrayHandle* par_this)
    {
        GCHandle pcsObjetFromHandle = GCHandle.FromIntPtr(new System.IntPtr(par_this->m_nHandle));
        pcsObjetFromHandle.Free();
        par_this->m_nHandle = 0;
    }
    #endregion

    public static ushort* GetMethodReturnTypeFullName(CDotNetMethod* i)
    {
        ushort* ret;

        // The name is fetched from reflection only while the cached string is empty, and later
        // calls return the cached native string. A fetched name that leaves the string empty is
        // looked up again on the next call.
        if (StringIsEmpty((CTString*)&i->m_cnameChgtFoncName) != 0)
        {
            {
                //  on doit changer szName 
                StringSetManaged((CTString*)&i->m_cnameChgtFoncName, MethodFromHandle((MethodInfoHandle*)&i->m_phMethode).ReturnType.FullName);
            }

        }
        ret = StringGet((CTString*)&i->m_cnameChgtFoncName);
        return ret;
    }

    public static int GetMethodParameterCount(CDotNetMethod* i)
    {
        // Calls GetParameters on every call; nothing is cached for the count.
        int v = MethodFromHandle((MethodInfoHandle*)&i->m_phMethode).GetParameters().Length;
        return v;
    }

    public static int IsMethodVirtual(CDotNetMethod* i)
    {
        bool v = MethodFromHandle((MethodInfoHandle*)&i->m_phMethode).IsVirtual;
        // Reflection flags are returned to the native caller as 1 or 0, as in the neighbouring Is
        // functions.
        return v ? 1 : 0;
    }

    public static int IsMethodStatic(CDotNetMethod* i)
    {
        bool v = MethodFromHandle((MethodInfoHandle*)&i->m_phMethode).IsStatic;
        return v ? 1 : 0;
    }

    public static int IsMethodPrivate(CDotNetMethod* i)
    {
        bool v = MethodFromHandle((MethodInfoHandle*)&i->m_phMethode).IsPrivate;
        return v ? 1 : 0;
    }

    public static int IsMethodPublic(CDotNetMethod* i)
    {
        bool v = MethodFromHandle((MethodInfoHandle*)&i->m_phMethode).IsPublic;
        return v ? 1 : 0;
    }

    public static int InvokeMethod(ushort* pszTypeName, ushort* pszMethodName, ushort* pszParameters, MethodInfo gcMethod, object gcObj, CSLevel* pclPile, int nNbParamPile, int bValeurRetour, STOperationDotNet* pstOperation)
    {
        // Runs one method call for the VM. gcObj is the target, and MethodBase.Invoke ignores it
        // for a static method. The nNbParamPile arguments sit just below pclPile. The function
        // returns 1 on success and 0 on failure.
        System.Exception ex = null;
        object retApp = null;
        object[] args = null;
        System.Reflection.ParameterInfo[] tabParam = null;

        /* Recup des infos sur la fonction
         */
        tabParam = gcMethod.GetParameters();
        /* -----------------------------------------------*/
        /* Phase 1 :                                     */
        /*     Exctractions des arguments de la pile */
        /* -----------------------------------------------*/
        args = null;
        try
        {
            // With nNbParamPile of zero, ExtractArguments returns an empty array, so the null test
            // only fires when an argument failed to convert. ConvertArgument has then already
            // written the message to the operation's error, which is why this path returns without
            // RecordException.
            args = ExtractArguments(pclPile, nNbParamPile, tabParam, pstOperation);
            if ((nNbParamPile > 0) && (args == null))
            {
                return 0;
            }
        }
        catch (System.Exception exItem)
        {
            ex = exItem;
            // Conversion code that throws instead of returning 0 lands here. The thread pointer is
            // read from the operation as an int, and the exception becomes that thread's current
            // .NET exception.
            RecordException(*(int*)&pstOperation->m_pclThreadAssociee, ex, pszTypeName, pszMethodName, pszParameters);
            return 0;
        }

        /* -----------------------------------------------*/
        /* Phase 2 :                                     */
        /*     Appel de la fonction */
        /* -----------------------------------------------*/
        try
        {
            // invocation de la methode
            retApp = (gcMethod.Invoke(gcObj, args));
        }
        catch (System.Exception ex2)
        {
            // Invoke wraps an exception thrown by the called method in a
            // TargetInvocationException. RecordException stores that wrapper but takes the message
            // from its inner exception.
            ex = ex2;

            RecordException(*(int*)&pstOperation->m_pclThreadAssociee, ex, pszTypeName, pszMethodName, pszParameters);
            return 0;
        }

        /* -----------------------------------------------*/
        /*                                      */
        /* Phase 3 :                                                */
        /*                                                       */
        /* Mise en forme de la valeur de retour    */
        /*                                                       */
        /* -----------------------------------------------*/
        return PushCallResults(pszTypeName, pszMethodName, pszParameters, pstOperation, pclPile, nNbParamPile, bValeurRetour, retApp, args, tabParam);
    }

    public static void ExceptionAddRef(CDotNetException* i)
    {
        // ExceptionConstruct places the CAddRefRelease at block +4 and i at block +12, so i - 8
        // reaches the counter. ExceptionRelease uses the same offset, so both only fit pointers
        // made by ExceptionConstruct.
        AddRefReleaseAddRef((CAddRefRelease*)(((byte*)(i)) - 8));
    }

    public static void ExceptionRelease(CDotNetException* i)
    {
        // The release action given in ExceptionConstruct frees the exception's GCHandle and
        // deletes the block starting at i - 12.
        AddRefReleaseRelease((CAddRefRelease*)(((byte*)(i)) - 8));
    }

    public static void* ExceptionAsObject(CDotNetException* i)
    {
        // The block starts at i - 12, so the result is block +8, four bytes before i. The null
        // test compares the block start, not i.
        return ((((byte*)(i)) - 12 == null) ? null : (void*)(((byte*)(i)) - 12 + 8));
    }

    public static IDotNetInstance* GetExceptionInnerInstance(CDotNetException* i)
    {
        System.Exception ex;
        // Prefers the inner exception. A TargetInvocationException stored by RecordException
        // therefore yields the exception the called method threw, and an exception with no inner
        // one is wrapped as it is.
        if ((ExceptionFromHandle((ExceptionHandle*)&i->m_hException)).InnerException != null)
            ex = (ExceptionFromHandle((ExceptionHandle*)&i->m_hException)).InnerException;
        else
            ex = GetHandledException((ExceptionHandle*)&i->m_hException);
        // Each call allocates a new reference-counted IDotNetInstance through InstanceConstruct.
        IDotNetInstance* pclInstance = (InstanceConstruct(ex));
        return pclInstance;
    }

    public static IDotNetInstance* GetExceptionInstance(CDotNetException* i)
    {
        // Wraps the stored exception itself, including any TargetInvocationException wrapper, in a
        // new IDotNetInstance on each call.
        IDotNetInstance* pclInstance = (InstanceConstruct(GetHandledException((ExceptionHandle*)&i->m_hException)));
        return pclInstance;
    }

    public static void DeleteModule(CDotNetModule* i)
    {
        CDotNetModule* pt;

        pt = (i);
        // A null pointer is ignored. Otherwise the module is destroyed and its memory deleted,
        // because the flag passed has bit 0 set.
        if (pt != null)
            ReleaseModule(pt, 1);
    }

    public static void* ReleaseModule(CDotNetModule* i, uint delete_flags)
    {
        // The destructor runs first and frees the GCHandle and the cached name. Bit 0 of
        // delete_flags then decides whether the memory is deleted too; when it is set, the
        // returned pointer no longer refers to live memory.
        ModuleDestructor(i);
        if ((delete_flags & 1) != 0) delete((void*)i);
        return i;
    }

    public static ushort* GetModuleName(CDotNetModule* i)
    {
        ushort* ret;

        // Same lazy cache as GetMethodReturnTypeFullName, filled from Module.Name.
        if (StringIsEmpty((CTString*)&i->m_cnameChgtName) != 0)
        {
            //  on doit changer szName 
            StringSetManaged((CTString*)&i->m_cnameChgtName, ModuleFromHandle((ModuleHandle*)&i->m_phModule).Name);
        }
        ret = (StringGet((CTString*)&i->m_cnameChgtName));
        return ret;
    }

    public static void DeleteParameter(CDotNetParameter* i)
    {
        CDotNetParameter* pt;

        pt = (i);
        // Same pattern as DeleteModule: skips null, then destructs and deletes.
        if (pt != null)
            ReleaseParameter(pt, 1);
    }

    public static void* ReleaseParameter(CDotNetParameter* i, uint delete_flags)
    {
        // ParameterDestructor frees the handle and the three cached strings; bit 0 of delete_flags
        // adds the delete.
        ParameterDestructor(i);
        if ((delete_flags & 1) != 0) delete((void*)i);
        return i;
    }

    public static ushort* GetParameterName(CDotNetParameter* i)
    {
        ushort* ret;

        // The parameter name is cached in m_cnameChgtName on first use.
        if (StringIsEmpty((CTString*)&i->m_cnameChgtName) != 0)
        {
            {
                //  on doit changer szName 
                StringSetManaged((CTString*)&i->m_cnameChgtName, ParameterFromHandle((ParameterInfoHandle*)&i->m_pDotNetParameter).Name);
            }

        }
        ret = (StringGet((CTString*)&i->m_cnameChgtName));
        return ret;
    }

    public static ushort* GetParameterTypeName(CDotNetParameter* i)
    {
        ushort* ret;

        if (StringIsEmpty((CTString*)&i->m_cnameChgtType) != 0)
        {
            {
                // Type.Name gives the short name, such as Int32 for System.Int32, and a by-ref
                // parameter's name ends in '&'. It is cached apart from the full name.
                System.Type pgcType = ParameterFromHandle((ParameterInfoHandle*)&i->m_pDotNetParameter).ParameterType;
                //  on doit changer szName 
                StringSetManaged((CTString*)&i->m_cnameChgtType, pgcType.Name);
            }

        }
        ret = (StringGet((CTString*)&i->m_cnameChgtType));
        return ret;
    }

    public static ushort* GetParameterTypeFullName(CDotNetParameter* i)
    {
        ushort* ret;

        if (StringIsEmpty((CTString*)&i->m_cnameChgtTypeFullName) != 0)
        {
            {
                // FullName, such as System.Int32, kept in its own cache string so the short and
                // full names never overwrite each other.
                System.Type pgcType = ParameterFromHandle((ParameterInfoHandle*)&i->m_pDotNetParameter).ParameterType;
                //  on doit changer szName 
                StringSetManaged((CTString*)&i->m_cnameChgtTypeFullName, pgcType.FullName);
            }

        }
        ret = (StringGet((CTString*)&i->m_cnameChgtTypeFullName));
        return ret;
    }

    public static void DeleteProperty(CDotNetProperty* i)
    {
        CDotNetProperty* pt;

        pt = (i);
        // Same pattern as DeleteModule: skips null, then destructs and deletes.
        if (pt != null)
            ReleaseProperty(pt, 1);
    }

    public static void* ReleaseProperty(CDotNetProperty* i, uint delete_flags)
    {
        PropertyDestructor(i);
        if ((delete_flags & 1) != 0) delete((void*)i);
        return i;
    }

    public static ushort* GetPropertyName(CDotNetProperty* i)
    {
        ushort* ret;

        // The property name is cached in m_cnameChgtName on first use.
        if (StringIsEmpty((CTString*)&i->m_cnameChgtName) != 0)
        {
            //  on doit changer szName 
            StringSetManaged((CTString*)&i->m_cnameChgtName, PropertyFromHandle((PropertyInfoHandle*)&i->m_phPropertyInfo).Name);
        }
        ret = (StringGet((CTString*)&i->m_cnameChgtName));
        return ret;
    }

    public static ushort* GetPropertyTypeName(CDotNetProperty* i)
    {
        ushort* ret;

        // Short name of the property's type, cached in m_cnameChgtType.
        if (StringIsEmpty((CTString*)&i->m_cnameChgtType) != 0)
        {
            //  on doit changer szName 
            StringSetManaged((CTString*)&i->m_cnameChgtType, PropertyFromHandle((PropertyInfoHandle*)&i->m_phPropertyInfo).PropertyType.Name);
        }
        ret = (StringGet((CTString*)&i->m_cnameChgtType));
        return ret;
    }

    public static ushort* GetPropertyTypeFullName(CDotNetProperty* i)
    {
        ushort* ret;

        // Namespace-qualified name of the property's type, cached in m_cnameChgtTypeFullName.
        if (StringIsEmpty((CTString*)&i->m_cnameChgtTypeFullName) != 0)
        {
            //  on doit changer szName 
            StringSetManaged((CTString*)&i->m_cnameChgtTypeFullName, PropertyFromHandle((PropertyInfoHandle*)&i->m_phPropertyInfo).PropertyType.FullName);
        }
        ret = (StringGet((CTString*)&i->m_cnameChgtTypeFullName));
        return ret;
    }

    public static int CanReadProperty(CDotNetProperty* i)
    {
        // CanRead and CanWrite reflect whether the property has a get or set accessor, returned as
        // 1 or 0.
        bool v = PropertyFromHandle((PropertyInfoHandle*)&i->m_phPropertyInfo).CanRead;
        return v ? 1 : 0;
    }

    public static int CanWriteProperty(CDotNetProperty* i)
    {
        bool v = PropertyFromHandle((PropertyInfoHandle*)&i->m_phPropertyInfo).CanWrite;
        return v ? 1 : 0;
    }

    public static ConstructorInfo GetConstructorInfo(CDotNetConstructor* i)
    {
        return ConstructorFromHandle((ConstructorInfoHandle*)&i->m_pphConstructor);
    }

    public static ushort* GetTypeFullName(CDotNetType* i)
    {
        ushort* ret;

        // Unlike the other caches, this one is a CWideString tested with WideStringIsEmpty and
        // read with WideStringGet.
        if (WideStringIsEmpty((CWideString*)&i->m_csChgtFullName) != 0)
        {
            //  on doit changer szName 
            StringSetManaged((CWideString*)&i->m_csChgtFullName, TypeFromHandle((TypeHandle*)&i->m_ptTypeEncapsule).FullName);
        }
        ret = (WideStringGet((CWideString*)&i->m_csChgtFullName));
        return ret;
    }

    public static ushort* GetTypeNamespace(CDotNetType* i)
    {
        ushort* ret;

        // The namespace uses a validity flag instead of an emptiness test, so a type with no
        // namespace is looked up only once. TypeConstruct clears the flag.
        if ((*(int*)&i->m_bNamespaceValide) == 0)
        {
            StringSetManaged((CTString*)&i->m_cnameChgtNamespace, TypeFromHandle((TypeHandle*)&i->m_ptTypeEncapsule).Namespace);

            (*(int*)&i->m_bNamespaceValide) = 1;
        }
        ret = (StringGet((CTString*)&i->m_cnameChgtNamespace));
        return ret;
    }

    public static int GetTypeAssemblyNames(CDotNetType* i, CWideString* pcsAssemblyName, CWideString* pcsAssemblyFullName)
    {
        Assembly pgcAssemB;
        AssemblyName pgcAssemN;

        // Both strings come from the type's defining assembly. Name is the simple name, and
        // FullName is the display name with version, culture and public key token. The function
        // returns 1 with no failure path of its own.
        pgcAssemB = (TypeFromHandle((TypeHandle*)&i->m_ptTypeEncapsule)).Assembly;
        pgcAssemN = pgcAssemB.GetName();

        StringSetManaged(pcsAssemblyName, pgcAssemN.Name);
        StringSetManaged(pcsAssemblyFullName, pgcAssemB.FullName);

        return 1;
    }

    public static MethodInfo[] GetTypeMethods(CDotNetType* i)
    {
        // The method array is fetched once per CDotNetType and kept in m_tabMethode. TypeConstruct
        // initialises that handle with null, so the first call fills it. FlattenHierarchy adds the
        // public and protected static methods of base types.
        if (MethodArrayFromHandle((MethodArrayHandle*)&i->m_tabMethode) == null)
        {
            SetMethodArrayHandle((MethodArrayHandle*)&i->m_tabMethode,
                TypeFromHandle((TypeHandle*)&i->m_ptTypeEncapsule).GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy));
        }
        // Later calls, including those from FindBestMethod and GetTypeMethodCount, get this same
        // cached array.
        MethodInfo[] ret = (MethodArrayFromHandle((MethodArrayHandle*)&i->m_tabMethode));
        return ret;
    }

    public static int GetTypeFieldCount(CDotNetType* i)
    {
        // Field, property and constructor counts are taken fresh on each call with the same broad
        // flags; only methods are cached.
        int v = TypeFromHandle((TypeHandle*)&i->m_ptTypeEncapsule).GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy).Length;
        return v;
    }

    public static int GetTypePropertyCount(CDotNetType* i)
    {
        int v = TypeFromHandle((TypeHandle*)&i->m_ptTypeEncapsule).GetProperties(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy).Length;
        return v;
    }

    public static int GetTypeMethodCount(CDotNetType* i)
    {
        int nNbMethodes; MethodInfo[] pgcMethodeTab = null;
        pgcMethodeTab = GetTypeMethods(i);
        nNbMethodes = (pgcMethodeTab).Length;

        return nNbMethodes;
    }

    public static int GetTypeConstructorCount(CDotNetType* i)
    {
        // These flags count constructors of every access level, static ones included.
        // FindConstructor instead chooses among GetConstructors() with default flags, which
        // returns public instance constructors.
        int v = TypeFromHandle((TypeHandle*)&i->m_ptTypeEncapsule).GetConstructors(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy).Length;
        return v;
    }

    public static int IsTypePublic(CDotNetType* i)
    {
        bool v = TypeFromHandle((TypeHandle*)&i->m_ptTypeEncapsule).IsPublic;
        return v ? 1 : 0;
    }

    public static int GetTypeNestedTypeCount(CDotNetType* i)
    {
        // GetNestedTypes without flags returns only public nested types.
        int v = TypeFromHandle((TypeHandle*)&i->m_ptTypeEncapsule).GetNestedTypes().Length;
        return v;
    }

    public static MethodInfo FindMethod(CDotNetType* i, STMethodeDotNet* pstMethode, System.Type[] tabTypeParametre, STOperationDotNet* pstOperation)
    {
        MethodInfo pgcMethodeInfo = null;
        // An exact match by name and parameter types is tried first.
        pgcMethodeInfo = FindMethodExact(i, pstMethode, tabTypeParametre, pstOperation);

        MethodInfo ret;
        // When there is no exact match, or the types were unknown and passed as null, FindMethod
        // falls back to the best-scoring method with the same name and m_nNbParam parameters.
        if (pgcMethodeInfo != null)
            ret = (pgcMethodeInfo);
        else
            ret = (FindBestMethod(i, (pstMethode->m_pszNomMethode), tabTypeParametre, *(int*)&pstMethode->m_nNbParam, pstOperation));

        return ret;
    }

    /// <summary>
    /// Returns the index of the first comma outside square brackets in a zero-terminated type name,
    /// or the name's length when there is none. For "A[B,C],D" the comma at 3 is at depth 1 and
    /// skipped, so 6 is returned; for "Int32" the result is 5.
    /// </summary>
    public static int GetTypeSeparatorIndex(ushort* pszType)
    {
        int ind; int num;
        num = 0;

        for (ind = 0; *(pszType + ind) != 0; ind++)
        {
            switch ((*(pszType + ind)))
            {
                case '[':

                    // Depth of square brackets seen so far. A comma counts only at depth zero.
                    num++;

                    break;

                case ']':

                    num--;

                    break;

                case ',':

                    if (num == 0) return ind;
                    break;
            }

        }

        return (ind);
    }

    public static MethodInfo FindMethodFromStack(CDotNetType* i, ushort* pszNomMethode, CSLevel* pclPile, int nNbParamPile, STOperationDotNet* pstOperation)
    {
        System.Type[] pgcTypeTab; MethodInfo pgcMethodeEncapsule = null;
        // Stack types come first. They are null when any argument's type could not be found, and
        // FindBestMethod then matches on name and count alone.
        pgcTypeTab = GetStackTypes(i, pclPile, nNbParamPile, pstOperation);

        pgcMethodeEncapsule = FindBestMethod(i, pszNomMethode, pgcTypeTab, nNbParamPile, pstOperation);

        return pgcMethodeEncapsule;
    }

    public static object CreateInstance(CDotNetType* i, ConstructorInfo pclConstructorInfo, CSLevel* pclPile, int nNbParamPile, STOperationDotNet* pstOperation)
    {
        object[] args;
        object ret = null;
        System.Reflection.ParameterInfo[] tabParam;

        // Arguments are converted to the constructor's parameter types. Nothing here catches
        // exceptions, so a throwing conversion or constructor propagates to the caller.
        tabParam = pclConstructorInfo.GetParameters();

        args = ExtractArguments(pclPile, nNbParamPile, tabParam, pstOperation);

        // Null args with arguments expected means a conversion failed, and its message is already
        // in the operation's error. The result is then null, as it is when no constructor fits.
        if ((nNbParamPile > 0) && (args == null))
        {
            ret = null;
        }
        else
        {

            ret = pclConstructorInfo.Invoke(args);
        }

        return ret;
    }

    public static object CreateInstance(CDotNetType* i, CSLevel* pclPile, int nNbParamPile, STOperationDotNet* pstOperation)
    {
        object ret = null;
        ConstructorInfo pclConstructorInfo = null;

        // The constructor is chosen by scoring the stack types against the type's public instance
        // constructors.
        pclConstructorInfo = FindConstructor(i, pclPile, nNbParamPile, pstOperation);

        if (pclConstructorInfo == null)
            ret = null;
        else
            ret = CreateInstance(i, pclConstructorInfo, pclPile, nNbParamPile, pstOperation);

        return ret;
    }

    public static int StaticArrayGet(CDotNetType* i, ushort* pszNom, CSLevel* pclPile, int nDimension, int* pnTabDimension, STOperationDotNet* pstOperation)
    {
        // A null target object makes GetMemberArray read the field or property as a static member.
        return ArrayElementGet(i, null, pszNom, pclPile, nDimension, pnTabDimension, pstOperation);
    }

    public static int StaticArraySet(CDotNetType* i, ushort* pszNom, CSLevel* pclPile, int nDimension, int* pnTabDimension, STOperationDotNet* pstOperation)
    {
        // Same null target as StaticArrayGet. The value to store is taken from the level at
        // pclPile.
        return ArrayElementSet(i, null, pszNom, pclPile, nDimension, pnTabDimension, pstOperation);
    }

    public static object[] ExtractArguments(CSLevel* pclPile, int nNbVar, System.Reflection.ParameterInfo[] gcTabTypes, STOperationDotNet* pstOperation)
    {
        object[] gcTabObjetOUT = null;
        object pgcTemp = null;

        // on alloue le tableau d'objets destine a recevoir les parametres 
        gcTabObjetOUT = new object[nNbVar];

        // Without parameter info, each argument keeps the .NET form ExtractArgument gives it,
        // because ConvertArgument leaves values alone when no type is wanted.
        if (gcTabTypes != null)
        {
            // Argument i lies at pclPile - (nNbVar - i). With three arguments, the first is at
            // pclPile - 3 and the last at pclPile - 1, so they sit in call order just below
            // pclPile.
            for (int i = 0; i < nNbVar; i++)
            {
                pgcTemp = null;
                if (ExtractArgument(ref pgcTemp,
                        (pclPile - ((nNbVar - i - 1) + 1)),
                        // recuperer le bon type a l'arrive
                        gcTabTypes[i].ParameterType,
                        pstOperation) == 0)
                {
                    // One failed conversion aborts the whole list. The partly filled array is
                    // dropped and null returned.
                    return null;
                }

                // on ajoute le nouvel argument a la liste des arguments
                gcTabObjetOUT[i] = pgcTemp;
            }
        }
        else
        {
            for (int i = 0; i < nNbVar; i++)
            {
                pgcTemp = null;
                if (ExtractArgument(ref pgcTemp,
                        (pclPile - ((nNbVar - i - 1) + 1)), null, pstOperation) == 0)
                {
                    return null;
                }

                // on ajoute le nouvel argument a la liste des arguments
                gcTabObjetOUT[i] = pgcTemp;

            }
        }


        return gcTabObjetOUT;
    }

    public static int ExtractArgument(ref object ppObjectOUT,
                            CSLevel* pclNiveauPile,
                            System.Type pgcTypeVoulu,
                            STOperationDotNet* pstOperation)
    {
        int bRetColl;

        // Si le type  JavaScript est d'un type commun :
        if (CommonTypeIsNull((CTypeCommun*)&pclNiveauPile->m_clTypeCommun) != 0)
        {
            // A WL null becomes a .NET null whatever the wanted type, and counts as success.
            ppObjectOUT = null;
            bRetColl = 1;
        }
        else
        {
            if (LevelGetType(pclNiveauPile) == DotNetElementClassId)
            {

                // The level carries an instance id instead of a value. The .NET object is taken
                // from that instance and then converted to the wanted type.
                bRetColl = ExtractInstanceArgument(
                        ref ppObjectOUT,
                        pclNiveauPile->mIdInstObjet,
                        pgcTypeVoulu,
                        pstOperation);
            }
            else
            {

                // Every other level is read from its value fields according to its type code.
                bRetColl = ExtractValueArgument(ref ppObjectOUT, pclNiveauPile, pgcTypeVoulu, pstOperation);
            }

        }

        return bRetColl;

    }

    public static System.Type[] GetStackTypes(CDotNetType* i, CSLevel* pclPile, int nNbVar, STOperationDotNet* pstOperation)
    {
        int nbi; System.Type pgcType = null;

        System.Type[] pgcTypeTabOUT;
        pgcTypeTabOUT = new System.Type[nNbVar];

        System.Type[] ret;
        for (nbi = 0; nbi < nNbVar; nbi++)
        {

            // Uses the same stack addressing as ExtractArguments, so the types line up with the
            // arguments extracted later.
            pgcType = GetStackType(i,
                (pclPile - ((nNbVar - nbi - 1) + 1)), pstOperation);

            if (pgcType == null)
            {
                // One unknown type makes the whole array null.
                ret = null;
                return ret;
            }

            pgcTypeTabOUT[nbi] = pgcType;
        }

        ret = pgcTypeTabOUT;
        return ret;
    }

    public static System.Type GetStackType(CDotNetType* i, CSLevel* pclPile, STOperationDotNet* pstOperation)
    {
        object gcObj = null;
        System.Type ret;
        if (CommonTypeIsNull((CTypeCommun*)&pclPile->m_clTypeCommun) != 0)
        {
            // A WL null is typed as object. ChooseBestMethod scores that 3 against an object
            // parameter and 1 against any other.
            ret = typeof(object);
        }
        else
        {
            ushort nIdPile = (LevelGetType(pclPile));

            if (nIdPile == DotNetElementClassId)
            {
                gcObj = null;
                // The instance is read with no wanted type, so the object keeps its own runtime
                // type.
                if (ExtractInstanceArgument(ref gcObj, pclPile->mIdInstObjet, null /* type inconnu*/, pstOperation) == 0)
                {
                    ret = null;
                }
                else
                {
                    if (gcObj == null)
                    {
                        // An instance holding null gives no type, which makes the whole array null
                        // in GetStackTypes.
                        ret = null;
                    }
                    else
                    {
                        ret = (gcObj).GetType();
                    }
                }
            }
            else
            {
                // Value levels map their WL type code to a .NET type through GetNetType.
                ret = GetNetType(nIdPile);
            }
        }

        return ret;
    }

    #region Construction
    /// <summary>
    /// The type handle is initialised and then targeted in one chain. The method array handle
    /// starts as null for the lazy fill in GetTypeMethods, and the namespace flag starts at 0.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static CDotNetType* TypeConstruct(CDotNetType* i, System.Type pgcType)
    {
        SetTypeHandle(InitTypeHandle((TypeHandle*)&i->m_ptTypeEncapsule), pgcType);
        InitMethodArrayHandle((MethodArrayHandle*)&i->m_tabMethode, null);
        StringConstruct((CTString*)&i->m_csChgtFullName);
        StringConstruct((CTString*)&i->m_cnameChgtNamespace);
        *(int*)&i->m_bNamespaceValide = 0;
        return i;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static CDotNetProperty* PropertyConstruct(CDotNetProperty* i, PropertyInfo pgcProperty)
    {
        // The handle is initialised and targeted at the property, and the three name caches start
        // out constructed and empty.
        SetPropertyHandle(InitPropertyHandle((PropertyInfoHandle*)&i->m_phPropertyInfo), pgcProperty);
        StringConstruct((CTString*)&i->m_cnameChgtName);
        StringConstruct((CTString*)&i->m_cnameChgtType);
        StringConstruct((CTString*)&i->m_cnameChgtTypeFullName);
        return i;
    }

    public static void PropertyDestructor(CDotNetProperty* i)
    {
        // Frees the handle and the three strings built by PropertyConstruct. Afterwards
        // m_phPropertyInfo is zero, so the property accessors no longer work on this struct.
        FreePropertyHandle((PropertyInfoHandle*)&i->m_phPropertyInfo);
        StringDestruct((CTString*)&i->m_cnameChgtName);
        StringDestruct((CTString*)&i->m_cnameChgtType);
        StringDestruct((CTString*)&i->m_cnameChgtTypeFullName);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static CDotNetParameter* ParameterConstruct(CDotNetParameter* i, ParameterInfo pgcParameter)
    {
        // Same construction as PropertyConstruct, for a parameter.
        SetParameterHandle(InitParameterHandle((ParameterInfoHandle*)&i->m_pDotNetParameter), pgcParameter);
        StringConstruct((CTString*)&i->m_cnameChgtName);
        StringConstruct((CTString*)&i->m_cnameChgtType);
        StringConstruct((CTString*)&i->m_cnameChgtTypeFullName);
        return i;
    }

    public static void ParameterDestructor(CDotNetParameter* i)
    {
        // Afterwards m_pDotNetParameter is zero, so the parameter accessors no longer work on this
        // struct.
        FreeParameterHandle((ParameterInfoHandle*)&i->m_pDotNetParameter);
        StringDestruct((CTString*)&i->m_cnameChgtName);
        StringDestruct((CTString*)&i->m_cnameChgtType);
        StringDestruct((CTString*)&i->m_cnameChgtTypeFullName);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static CDotNetModule* ModuleConstruct(CDotNetModule* i, Module pgcModule)
    {
        // One handle and one name cache. ModuleDestructor undoes both.
        SetModuleHandle(InitModuleHandle((ModuleHandle*)&i->m_phModule), pgcModule);
        StringConstruct((CTString*)&i->m_cnameChgtName);
        return i;
    }

    public static void ModuleDestructor(CDotNetModule* i)
    {
        FreeModuleHandle((ModuleHandle*)&i->m_phModule);
        StringDestruct((CTString*)&i->m_cnameChgtName);
    }

    // the object: +4 its CAddRefRelease, +12 the CDotNetException that the VM sees
    [System.Runtime.CompilerServices.SpecialName]
    public static CDotNetException* ExceptionConstruct(System.Exception ex)
    {
        // The block is 12 bytes larger than a CDotNetException. Its first 12 bytes hold the
        // counter at +4, and i points just past them.
        byte* pObjet = (byte*)@new((uint)(12 + sizeof(CDotNetException)));
        CDotNetException* i = (CDotNetException*)(pObjet + 12);
        SetExceptionHandle(InitExceptionHandle((ExceptionHandle*)&i->m_hException), ex);
        // The release action recovers both the exception handle and the block start, i - 12, from
        // this one captured address.
        nint nException = (nint)i;
        AddRefReleaseConstruct((CAddRefRelease*)(pObjet + 4), () =>
        {
            FreeExceptionHandle((ExceptionHandle*)&((CDotNetException*)nException)->m_hException);
            delete((void*)(nException - 12));
        });
        return i;
    }

    // a .NET object as a reference counted CDotNetInstance: +4 its CAddRefRelease, +12 the object
    public static IDotNetInstance* InstanceConstruct(object pgcObjet)
    {
        // Unlike ExceptionConstruct, the allocation is exactly sizeof(CDotNetInstance) and the
        // returned pointer is the block start. The ObjectRoot that holds the .NET object sits at
        // +12.
        CDotNetInstance* pclInstance = (CDotNetInstance*)@new((uint)sizeof(CDotNetInstance));
        ObjectRootAssign(ObjectRootConstruct((ObjectRoot*)((byte*)pclInstance + 12)), pgcObjet);
        nint nInstance = (nint)pclInstance;
        // The release action destructs the ObjectRoot before deleting the block, so the .NET
        // object is let go before its memory is freed.
        AddRefReleaseConstruct((CAddRefRelease*)((byte*)pclInstance + 4), () =>
        {
            ObjectRootDestruct((ObjectRoot*)(nInstance + 12));
            delete((void*)nInstance);
        });
        return (IDotNetInstance*)pclInstance;
    }
    #endregion

    #region Resolution
    // exact: the name and the parameter types
    public static MethodInfo FindMethodExact(CDotNetType* i, STMethodeDotNet* pstMethode, System.Type[] tabTypeParametre, STOperationDotNet* pstOperation)
    {
        // A null type array means some argument's type was unknown. The exact lookup is then
        // skipped, and FindMethod goes on to FindBestMethod.
        if (tabTypeParametre == null)
            return null;
        // The search covers every access level, static and instance members, and static members of
        // base types, with parameter types taken from tabTypeParametre in order.
        return TypeFromHandle((TypeHandle*)&i->m_ptTypeEncapsule).GetMethod(ToManagedString(pstMethode->m_pszNomMethode),
            BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy, null, tabTypeParametre, null);
    }

    // by name and parameter count: the method whose parameters the arguments fit best
    public static MethodInfo FindBestMethod(CDotNetType* i, ushort* pszNomMethode, System.Type[] tabTypeParametre, int nNbParam, STOperationDotNet* pstOperation)
    {
        string sNom = ToManagedString(pszNomMethode);
        // Methods with open generic parameters are dropped, since they cannot be invoked without
        // type arguments. The candidates come from the cached array of GetTypeMethods.
        MethodBase[] tabMethode = System.Array.FindAll(GetTypeMethods(i), m => m.Name == sNom && !m.ContainsGenericParameters);
        // ChooseBestMethod returns one of its inputs or null, and here the inputs are MethodInfo.
        return (MethodInfo)ChooseBestMethod(tabMethode, tabTypeParametre, nNbParam);
    }

    // the constructor that fits the stack's types
    public static ConstructorInfo FindConstructor(CDotNetType* i, CSLevel* pclPile, int nNbParamPile, STOperationDotNet* pstOperation)
    {
        System.Type[] tabType = GetStackTypes(i, pclPile, nNbParamPile, pstOperation);
        // The result is null when the stack types are unknown and no public instance constructor
        // has nNbParamPile parameters.
        return (ConstructorInfo)ChooseBestMethod(TypeFromHandle((TypeHandle*)&i->m_ptTypeEncapsule).GetConstructors(), tabType, nNbParamPile);
    }

    // among tabMethode, the first of those with nNbParam parameters whose types fit tabType best:
    // 3 the same type, 2 a type it is assigned to, 1 a type it converts to (or any, for an unknown argument)
    public static MethodBase ChooseBestMethod(MethodBase[] tabMethode, System.Type[] tabType, int nNbParam)
    {
        MethodBase pgcMeilleure = null;
        // Starts at -1, so a method scoring 0 (no parameters, or no known types) can still be
        // chosen, while one marked -1 by a mismatch never is.
        int nMeilleur = -1;
        foreach (MethodBase pgcMethode in tabMethode)
        {
            ParameterInfo[] tabParam = pgcMethode.GetParameters();
            // Candidates with a different parameter count are skipped before any scoring.
            if (tabParam.Length != nNbParam)
                continue;
            int nScore = 0;
            // With tabType null, the loop does not run, each method with the right count scores 0,
            // and the first one is kept. The loop also stops as soon as a mismatch sets the score
            // to -1.
            for (int n = 0; n < nNbParam && nScore >= 0 && tabType != null; n++)
            {
                // A by-ref parameter is compared by its element type, so ref int matches an Int32
                // argument exactly.
                System.Type pgcParam = tabParam[n].ParameterType.IsByRef ? tabParam[n].ParameterType.GetElementType() : tabParam[n].ParameterType;
                if (pgcParam == tabType[n])
                    nScore += 3;
                else if (pgcParam.IsAssignableFrom(tabType[n]))
                    nScore += 2;
                else if (tabType[n] == typeof(object) || (typeof(System.IConvertible).IsAssignableFrom(pgcParam) && typeof(System.IConvertible).IsAssignableFrom(tabType[n])))
                    nScore += 1;
                else
                    nScore = -1;
            }
            // Strict greater-than keeps the earliest method on a tie. Arguments (Int32, String)
            // score 1 + 3 = 4 against M(Int64, String) and 2 + 3 = 5 against M(Object, String), so
            // the second wins.
            if (nScore > nMeilleur)
            {
                pgcMeilleure = pgcMethode;
                nMeilleur = nScore;
            }
        }
        return pgcMeilleure;
    }
    #endregion

    #region Conversion WL -> .NET
    // a level that holds a .NET instance
    public static int ExtractInstanceArgument(ref object ppObjectOUT, int nIdInstance, System.Type pgcTypeVoulu, STOperationDotNet* pstOperation)
    {
        // The instance id is the address of a CDotNetInstance. Its object is then converted like
        // any other argument.
        ppObjectOUT = GetInstanceObject((CDotNetInstance*)nIdInstance);
        return ConvertArgument(ref ppObjectOUT, pgcTypeVoulu, pstOperation);
    }

    // a WL value of any kind of GetNetType, then converted to the wanted type when there is one
    public static int ExtractValueArgument(ref object ppObjectOUT, CSLevel* pclNiveau, System.Type pgcTypeVoulu, STOperationDotNet* pstOperation)
    {
        // A by-ref wanted type is reduced to its element type, so conversion targets the value
        // type itself.
        if (pgcTypeVoulu != null && pgcTypeVoulu.IsByRef)
            pgcTypeVoulu = pgcTypeVoulu.GetElementType();
        // Each type code reads the level field named in its case and boxes it as that case's .NET
        // type. Codes not listed box m_nValeur unchanged.
        switch (LevelGetType(pclNiveau))
        {
            case 1: ppObjectOUT = pclNiveau->m_nValeur != 0; break;
            case 2: ppObjectOUT = (byte)pclNiveau->m_nValeur; break;
            case 3: ppObjectOUT = (ushort)pclNiveau->m_nValeur; break;
            case 4: case 14: ppObjectOUT = (uint)pclNiveau->m_nValeur; break;
            case 5: ppObjectOUT = (ulong)pclNiveau->m_llValeur; break;
            case 6: ppObjectOUT = (sbyte)pclNiveau->m_nValeur; break;
            case 7: ppObjectOUT = (short)pclNiveau->m_nValeur; break;
            case 9: ppObjectOUT = pclNiveau->m_llValeur; break;
            case 10: ppObjectOUT = pclNiveau->m_cyValeur; break;
            case 11: ppObjectOUT = pclNiveau->m_fValeur; break;
            case 12: ppObjectOUT = pclNiveau->m_dValeur; break;
            // For this code, m_nValeur holds a pointer to an IDecimal, whose m_dValeur is copied.
            case 13: ppObjectOUT = ((IDecimal*)pclNiveau->m_nValeur)->m_dValeur; break;
            case 15: ppObjectOUT = new System.IntPtr(pclNiveau->m_nValeur); break;
            case 17: case 81: ppObjectOUT = (char)pclNiveau->m_nValeur; break;
            // These codes share one string path: StringGet on m_sValeur, then a managed copy.
            case 16: case 18: case 19: case 21: case 22: case 23: case 110: ppObjectOUT = ToManagedString(StringGet(&pclNiveau->m_sValeur)); break;
            case 24: case 25: case 26: case 128: case 129: ppObjectOUT = DateTimeFromWL(&pclNiveau->m_clDateHeure); break;
            case 27: ppObjectOUT = new System.TimeSpan(pclNiveau->m_llValeur); break;
            case TypeTableauWL:
                // The WL array is converted with the wanted array's element type, or with null
                // when the wanted type is not an array.
                ppObjectOUT = ArrayFromWL(pclNiveau->m_pclTableau, (IVMExterne*)pstOperation->m_piVM, (CXError*)pstOperation->m_pclErreur,
                    pgcTypeVoulu != null && pgcTypeVoulu.IsArray ? pgcTypeVoulu.GetElementType() : null);
                break;
            default: ppObjectOUT = pclNiveau->m_nValeur; break;
        }
        // Whatever its code, each value still goes through ConvertArgument. A value boxed as
        // UInt32 for an Int32 parameter is changed there by Convert.ChangeType.
        return ConvertArgument(ref ppObjectOUT, pgcTypeVoulu, pstOperation);
    }

    // the value converted to the wanted type: 0 and the message in the operation's error when it does not convert
    public static int ConvertArgument(ref object ppObjectOUT, System.Type pgcTypeVoulu, STOperationDotNet* pstOperation)
    {
        if (pgcTypeVoulu != null && pgcTypeVoulu.IsByRef)
            pgcTypeVoulu = pgcTypeVoulu.GetElementType();
        // Nothing is converted when there is no wanted type, the value is null, or it already
        // fits. A null for a value-type parameter therefore reaches Invoke as null.
        if (pgcTypeVoulu == null || ppObjectOUT == null || pgcTypeVoulu.IsInstanceOfType(ppObjectOUT))
            return 1;
        try
        {
            // Enums go through Enum.ToObject, so a UInt32 of 2 becomes the member with value 2.
            // Other targets go through Convert.ChangeType, which throws on overflow, for example a
            // UInt32 of 4000000000 to Int32.
            ppObjectOUT = pgcTypeVoulu.IsEnum ? System.Enum.ToObject(pgcTypeVoulu, ppObjectOUT) : System.Convert.ChangeType(ppObjectOUT, pgcTypeVoulu);
            return 1;
        }
        catch (System.Exception ex)
        {
            // A thrown conversion becomes a message in the operation's error and a 0 result, the
            // failure that ExtractArguments and its callers test for.
            GetExceptionMessage((CTString*)pstOperation->m_pclErreur, ex);
            return 0;
        }
    }
    #endregion

    #region Results
    // the return value on the stack when one is asked for, and the by-ref parameters written back to their levels
    public static int PushCallResults(ushort* pszTypeName, ushort* pszMethodName, ushort* pszParameters, STOperationDotNet* pstOperation, CSLevel* pclPile, int nNbParamPile, int bValeurRetour, object retApp, object[] args, ParameterInfo[] tabParam)
    {
        IVMExterne* piVM = (IVMExterne*)pstOperation->m_piVM;
        CXError* pclErreur = (CXError*)pstOperation->m_pclErreur;
        // Bounded by both counts, so extra stack levels or extra parameters are ignored.
        for (int n = 0; n < nNbParamPile && n < tabParam.Length; n++)
        {
            if (tabParam[n].ParameterType.IsByRef)
            {
                // Same slot as ExtractArguments used for argument n. Invoke writes by-ref outputs
                // back into args, so args[n] holds the value after the call.
                CSLevel* pclNiveau = pclPile - (nNbParamPile - n);
                // The level's type code is set from whatever ConvertObjectToLevel reports for the
                // new value.
                SetCommonType(&pclNiveau->m_clTypeCommun, ConvertObjectToLevel(args[n], tabParam[n].ParameterType.GetElementType(), piVM, pclErreur, pclNiveau, &pclNiveau->m_bSpecial));
            }
        }
        if (bValeurRetour != 0)
        {
            // The return value goes to pclPile itself, above the arguments. A null return is
            // converted as object.
            ushort nType = ConvertObjectToLevel(retApp, retApp == null ? typeof(object) : retApp.GetType(), piVM, pclErreur, pclPile, &pclPile->m_bSpecial);
            SetCommonType(&pclPile->m_clTypeCommun, nType);
            // When ConvertObjectToLevel reports code 72, the call returns 0, after the by-ref
            // parameters have already been written.
            if (nType == 72)
                return 0;
        }
        return 1;
    }

    // the exception recorded for the WL thread, with the message "Type.Method(parameters): message" in its error
    // (pszParameters is the parameter part of the method's key, its ')' included)
    public static void RecordException(int nThread, System.Exception ex, ushort* pszTypeName, ushort* pszMethodName, ushort* pszParameters)
    {
        CThreadVM* pclThread = (CThreadVM*)nThread;
        // Only the message uses the unwrapped cause. The exception stored below is ex itself.
        System.Exception exCause = (ex is TargetInvocationException && ex.InnerException != null) ? ex.InnerException : ex;
        // The previous exception is released before it is replaced, so the thread holds a
        // reference to one exception at a time.
        if (pclThread->m_pclExceptionDotNet != 0)
            ExceptionRelease((CDotNetException*)pclThread->m_pclExceptionDotNet);
        // Because the wrapper is stored, GetExceptionInnerInstance is what reaches the called
        // method's own exception.
        pclThread->m_pclExceptionDotNet = (int)ExceptionConstruct(ex);
        // Type Calc, method Div, parameters "Int32,Int32)" and a DivideByZeroException give
        // "Calc.Div(Int32,Int32): Attempted to divide by zero.".
        StringSetManaged((CTString*)&pclThread->m_clErreur, ToManagedString(pszTypeName) + "." + ToManagedString(pszMethodName) + "(" + ToManagedString(pszParameters) + ": " + exCause.Message);
    }
    #endregion

    #region Static arrays
    // one element of the static array field or property pszNom, at the WL indices (from 1) of pnTabDimension, to the level
    public static int ArrayElementGet(CDotNetType* i, object gcObj, ushort* pszNom, CSLevel* pclPile, int nDimension, int* pnTabDimension, STOperationDotNet* pstOperation)
    {
        int[] tabIndice;
        System.Array gcTableau = GetMemberArray(i, gcObj, pszNom, nDimension, pnTabDimension, pstOperation, out tabIndice);
        // GetMemberArray has already written the message when it returns null.
        if (gcTableau == null)
            return 0;
        object gcValeur;
        try
        {
            // GetValue throws for an index outside the array's bounds; the message goes to the
            // operation's error and 0 is returned.
            gcValeur = gcTableau.GetValue(tabIndice);
        }
        catch (System.Exception ex)
        {
            GetExceptionMessage((CTString*)pstOperation->m_pclErreur, ex);
            return 0;
        }
        // The element is converted with the array's declared element type, not its runtime type.
        // The result goes to the level at pclPile.
        ushort nType = ConvertObjectToLevel(gcValeur, gcTableau.GetType().GetElementType(), (IVMExterne*)pstOperation->m_piVM, (CXError*)pstOperation->m_pclErreur, pclPile, &pclPile->m_bSpecial);
        SetCommonType(&pclPile->m_clTypeCommun, nType);
        return 1;
    }

    // the level's value to one element of the static array field or property pszNom
    public static int ArrayElementSet(CDotNetType* i, object gcObj, ushort* pszNom, CSLevel* pclPile, int nDimension, int* pnTabDimension, STOperationDotNet* pstOperation)
    {
        int[] tabIndice;
        System.Array gcTableau = GetMemberArray(i, gcObj, pszNom, nDimension, pnTabDimension, pstOperation, out tabIndice);
        object gcValeur = null;
        // The value is read from the level at pclPile itself, not below it, and converted to the
        // element type. On a failure the array is not touched.
        if (gcTableau == null || ExtractArgument(ref gcValeur, pclPile, gcTableau.GetType().GetElementType(), pstOperation) == 0)
            return 0;
        try
        {
            // Bounds errors and values the array cannot hold are caught the same way as in
            // ArrayElementGet.
            gcTableau.SetValue(gcValeur, tabIndice);
        }
        catch (System.Exception ex)
        {
            GetExceptionMessage((CTString*)pstOperation->m_pclErreur, ex);
            return 0;
        }
        return 1;
    }

    // the array held by the field or property pszNom, and the .NET indices of the WL ones
    public static System.Array GetMemberArray(CDotNetType* i, object gcObj, ushort* pszNom, int nDimension, int* pnTabDimension, STOperationDotNet* pstOperation, out int[] tabIndice)
    {
        System.Type pgcType = TypeFromHandle((TypeHandle*)&i->m_ptTypeEncapsule);
        string sNom = ToManagedString(pszNom);
        BindingFlags eFlags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
        // A field wins over a property with the same name; the property is looked up only when no
        // field exists.
        FieldInfo pgcField = pgcType.GetField(sNom, eFlags);
        PropertyInfo pgcProperty = pgcField == null ? pgcType.GetProperty(sNom, eFlags) : null;
        // A missing member, or a value that is not an array, gives null.
        System.Array gcTableau = (pgcField != null ? pgcField.GetValue(gcObj) : pgcProperty?.GetValue(gcObj, null)) as System.Array;
        // Allocated before the test, so the out parameter is set on every return path.
        tabIndice = new int[nDimension];
        if (gcTableau == null || gcTableau.Rank != nDimension)
        {
            // For a missing member Grid on NS.T with two indices, the message reads "NS.T.Grid is
            // not an array of 2 dimension(s)".
            StringSetManaged((CTString*)pstOperation->m_pclErreur, pgcType.FullName + "." + sNom + " is not an array of " + nDimension + " dimension(s)");
            return null;
        }
        for (int n = 0; n < nDimension; n++)
            tabIndice[n] = pnTabDimension[n] - 1 + gcTableau.GetLowerBound(n);
        return gcTableau;
    }
    #endregion
}
