// The host's part: plays the WL VM for the VM -> .NET jobs, and a .NET application for the .NET -> VM job.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using WL;

static unsafe class Program
{
    /// <summary>
    /// Numbers and dates are parsed and printed with the invariant culture, so "1.5" means one and
    /// a half on any machine and Show prints a dot, never a comma.
    /// </summary>
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    /// <summary>
    /// Used for the reflection listings of constructors, fields and properties, so non-public and
    /// static members appear too; FlattenHierarchy adds the public and protected static members of
    /// base types.
    /// </summary>
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
    /// <summary>
    /// An operator's index here is the number written to m_nOperateur, so the order matters: "+" is
    /// 0, "&lt;=" is 9, "neg" is 11, and reordering changes what every op command sends.
    /// </summary>
    static readonly string[] Operators = { "+", "-", "*", "/", "%", "=", "<>", "<", ">", "<=", ">=", "neg", "++", "--" };
    /// <summary>
    /// Created once in Main before the command runs and shared by all commands, including the error
    /// object inside thread that Error() reads.
    /// </summary>
    static CDotNetLoader* loader;
    static CThreadVM* thread;
    static STOperationDotNet* operation;

    static int Main(string[] args)
    {
        // Only the loader gets a construct call; thread and operation get none, and only the two
        // operation fields set below are written here.
        loader = Module1.LoaderConstruct(New<CDotNetLoader>());
        thread = New<CThreadVM>();
        operation = New<STOperationDotNet>();
        // A pointer stored as an int keeps only its low 32 bits, so these casts need addresses
        // below 2 GiB.
        operation->m_pclThreadAssociee = (int)thread;
        // Points at the error object inside thread, so an error recorded through operation is the
        // one Error() later reads.
        operation->m_pclErreur = (int)&thread->m_clErreur;
        try
        {
            // No arguments select the empty string and so the usage line; a command given too few
            // arguments throws IndexOutOfRangeException, which the catch turns into exit code 1.
            switch (args.Length == 0 ? "" : args[0])
            {
                case "load": return LoadCommand(args);
                case "find": return Find(args[1]);
                case "type": return TypeCommand(args[1], args[2]);
                case "new": return NewCommand(args);
                case "call": return Call(args);
                case "array": return ArrayCommand(args);
                case "op": return Op(args);
                case "stream": return StreamCommand(args);
                case "wl": return Wl(args);
            }
            // An unknown or missing command gives exit code 2, kept apart from the 1 of a failed
            // command.
            Console.WriteLine("usage: load|find|type|new|call|array|op|stream|wl ... (see README.md)");
            return 2;
        }
        catch (Exception ex)
        {
            Console.WriteLine("error: " + ex.Message);
            return 1;
        }
    }

    /// <summary>
    /// Allocates sizeof(T) bytes: the declared Size for the explicit layouts (28 for
    /// CDotNetAssembly), otherwise the 4-byte slots added up (24 for CDotNetType). The block is raw
    /// memory that a following Module1 construct call, where there is one, sets up.
    /// </summary>
    static T* New<T>() where T : unmanaged => (T*)Module1.@new((uint)sizeof(T));

    static string Str(ushort* psz) => Module1.ToManagedString(psz);

    /// <summary>
    /// Create checks the length of this message because it can be empty when nothing was recorded.
    /// </summary>
    static string Error() => Module1.ErrorMessage(&thread->m_clErreur);

    /// <summary>
    /// how picks the entry point: 1 gives LoadAssembly1, 2 gives LoadAssembly2, and any other
    /// number, such as 0 or 3, gives LoadAssembly3.
    /// </summary>
    static CDotNetAssembly* Load(string name, int how, CXError* error)
    {
        // The pinned pointer to name is valid only inside this block, for the duration of the
        // call.
        fixed (char* psz = name)
        {
            IDotNetAssembly* assembly = how == 1 ? Module1.LoadAssembly1(loader, (ushort*)psz, error)
                : how == 2 ? Module1.LoadAssembly2(loader, (ushort*)psz, error) : Module1.LoadAssembly3(loader, (ushort*)psz, error);
            return (CDotNetAssembly*)assembly;
        }
    }

    static int LoadCommand(string[] args)
    {
        int how = 1, failed = 0, option;
        // Options are found by position: a match must lie past index 0, the command word, and its
        // value is the next argument, so a trailing --type with no value throws.
        string typeName = (option = Array.IndexOf(args, "--type")) > 0 ? args[option + 1] : null;
        // --how applies to every assembly of the command, because it is read before the loop
        // starts.
        if ((option = Array.IndexOf(args, "--how")) > 0)
            how = int.Parse(args[option + 1]);
        for (int n = 1; n < args.Length; n++)
        {
            // Skips an option together with its value: for load a.dll --how 2 b.dll the loop loads
            // a.dll and b.dll, both with how 2.
            if (args[n].StartsWith("--")) { n++; continue; }
            CDotNetAssembly* assembly = Load(args[n], how, &thread->m_clErreur);
            // A failed load is reported with the thread's error and counted, and the loop goes on
            // with the next name.
            if (assembly == null)
            {
                Console.WriteLine($"{args[n]}: load failed: {Error()}");
                failed++;
                continue;
            }
            Console.WriteLine($"{args[n]}:\n  full name: {Str(Module1.GetAssemblyFullName(assembly))}\n  runtime: {Str(Module1.GetAssemblyRuntimeVersion(assembly))}\n  location: {Str(Module1.GetAssemblyLocation(assembly))}\n  stored name: {Str(Module1.GetAssemblyStoredName(assembly))}");
            if (typeName != null)
                fixed (char* psz = typeName)
                    Console.WriteLine($"  has {typeName}: {(Module1.AssemblyHasType(assembly, (ushort*)psz) != 0 ? "yes" : "no")}");
            // Compares pointers: the lookup by name must give back the very object just loaded,
            // while the lookup by location only has to return nonzero.
            fixed (char* psz = args[n])
                Console.WriteLine($"  found again by its name: {(Module1.LoaderFindAssembly(loader, (ushort*)psz) == (IDotNetAssembly*)assembly ? "yes" : "no")}, by its location: {(Module1.LoaderFindPath(loader, Module1.GetAssemblyLocation(assembly)) != 0 ? "yes" : "no")}");
        }
        Console.WriteLine($"{Module1.GetLoaderAssemblyCount(loader)} assembly(ies) loaded");
        // The loader is cleared only after its count is printed; the assembly pointers from the
        // loop are not used after this.
        Module1.ClearLoader(loader);
        // Exit code 1 when at least one name failed, even if the others loaded.
        return failed == 0 ? 0 : 1;
    }

    static int Find(string directory)
    {
        CDotNetFinder* finder = Module1.FinderConstruct(New<CDotNetFinder>());
        fixed (char* psz = directory)
            Module1.FinderAddDirectory(finder, (ushort*)psz);
        // The count is asked again on each pass; each line shows name, path and the four version
        // numbers joined by dots, such as 4.0.0.0.
        for (int n = 0; n < Module1.GetFinderAssemblyCount(finder); n++)
            Console.WriteLine($"{Str(Module1.GetFinderAssemblyName(finder, n))}  {Str(Module1.GetFinderAssemblyPath(finder, n))}  "
                + string.Join(".", Enumerable.Range(0, 4).Select(v => Module1.GetFinderAssemblyVersion(finder, n, v))));
        Module1.ClearFinder(finder);
        return 0;
    }

    static CDotNetType* LoadType(string assemblyName, string typeName)
    {
        // A path that exists on disk goes to entry point 1; anything else, such as a bare assembly
        // name, goes to entry point 3. The assembly stays with the shared loader.
        CDotNetAssembly* assembly = Load(assemblyName, File.Exists(assemblyName) ? 1 : 3, &thread->m_clErreur);
        if (assembly == null)
            throw new Exception(Error());
        Type type;
        fixed (char* psz = typeName)
            type = Module1.GetAssemblyType(assembly, (ushort*)psz);
        // A missing type becomes an exception, which Main reports with exit code 1.
        if (type == null)
            throw new Exception($"no type {typeName} in {assemblyName}");
        // Wraps the System.Type in a newly allocated CDotNetType, the block that the later type
        // queries read.
        return Module1.TypeConstruct(New<CDotNetType>(), type);
    }

    static string YesNo(int value) => value != 0 ? "yes" : "no";

    static int TypeCommand(string assemblyName, string typeName)
    {
        CDotNetType* type = LoadType(assemblyName, typeName);
        // Two string blocks that GetTypeAssemblyNames fills with the assembly's name and full
        // name.
        CWideString* name = New<CWideString>(), fullName = New<CWideString>();
        Module1.GetTypeAssemblyNames(type, name, fullName);
        Console.WriteLine($"type {Str(Module1.GetTypeFullName(type))}\n  namespace: {Str(Module1.GetTypeNamespace(type))}\n  assembly: {Str(Module1.WideStringGet(name))} ({Str(Module1.WideStringGet(fullName))})\n  public: {YesNo(Module1.IsTypePublic(type))}");
        Console.WriteLine($"  methods: {Module1.GetTypeMethodCount(type)}, fields: {Module1.GetTypeFieldCount(type)}, properties: {Module1.GetTypePropertyCount(type)}, constructors: {Module1.GetTypeConstructorCount(type)}, nested types: {Module1.GetTypeNestedTypeCount(type)}");
        // For a generic name such as Dictionary`2[System.String,System.Int32], the text between
        // the first '[' and the last ']' is split into its type arguments.
        if (typeName.Contains('['))
        {
            string list = typeName.Substring(typeName.IndexOf('[') + 1, typeName.LastIndexOf(']') - typeName.IndexOf('[') - 1);
            // With a separator of 13 for "System.String,System.Int32", System.String is printed
            // and System.Int32 is left; a separator equal to the list's length empties the list
            // and ends the loop.
            while (list.Length > 0)
            {
                int separator;
                fixed (char* psz = list)
                    separator = Module1.GetTypeSeparatorIndex((ushort*)psz);
                Console.WriteLine($"  type argument: {list.Substring(0, separator)}");
                list = separator < list.Length ? list.Substring(separator + 1) : "";
            }
        }
        // Methods come through the bridge, but their parameters below come straight from
        // reflection. Each wrapper is deleted after printing, the parameters before their method.
        foreach (MethodInfo info in Module1.GetTypeMethods(type))
        {
            CDotNetMethod* method = Module1.MethodConstruct(New<CDotNetMethod>(), info);
            Console.WriteLine($"  method {Str(Module1.GetMethodName(method))}: returns {Str(Module1.GetMethodReturnTypeName(method))} ({Str(Module1.GetMethodReturnTypeFullName(method))}), {Module1.GetMethodParameterCount(method)} parameter(s), static {YesNo(Module1.IsMethodStatic(method))}, virtual {YesNo(Module1.IsMethodVirtual(method))}, public {YesNo(Module1.IsMethodPublic(method))}, private {YesNo(Module1.IsMethodPrivate(method))}, key {Str(Module1.GetMethodKey(method))}");
            foreach (ParameterInfo parameterInfo in info.GetParameters())
            {
                CDotNetParameter* parameter = Module1.ParameterConstruct(New<CDotNetParameter>(), parameterInfo);
                Console.WriteLine($"    parameter {Str(Module1.GetParameterName(parameter))}: {Str(Module1.GetParameterTypeName(parameter))} ({Str(Module1.GetParameterTypeFullName(parameter))})");
                Module1.DeleteParameter(parameter);
            }
            Module1.DeleteMethod(method);
        }
        // Constructors, fields and properties are listed by reflection on the System.Type
        // recovered from the handle at m_ptTypeEncapsule, with All, so non-public ones appear as
        // well.
        foreach (ConstructorInfo info in Module1.TypeFromHandle(&type->m_ptTypeEncapsule).GetConstructors(All))
        {
            CDotNetConstructor* constructor = Module1.ConstructorConstruct(New<CDotNetConstructor>(), info);
            Console.WriteLine($"  constructor: {Module1.GetConstructorParameterCount(constructor)} parameter(s), static {YesNo(Module1.IsConstructorStatic(constructor))}, public {YesNo(Module1.IsConstructorPublic(constructor))}, private {YesNo(Module1.IsConstructorPrivate(constructor))}, key {Str(Module1.GetConstructorKey(constructor))}");
            Module1.DeleteConstructor(constructor);
        }
        foreach (FieldInfo info in Module1.TypeFromHandle(&type->m_ptTypeEncapsule).GetFields(All))
        {
            CDotNetField* field = Module1.FieldConstruct(New<CDotNetField>(), info);
            Console.WriteLine($"  field {Str(Module1.GetFieldName(field))}: {Str(Module1.GetFieldTypeName(field))} ({Str(Module1.GetFieldTypeFullName(field))}), static {YesNo(Module1.IsFieldStatic(field))}, public {YesNo(Module1.IsFieldPublic(field))}, private {YesNo(Module1.IsFieldPrivate(field))}");
            Module1.DeleteField(field);
        }
        foreach (PropertyInfo info in Module1.TypeFromHandle(&type->m_ptTypeEncapsule).GetProperties(All))
        {
            CDotNetProperty* property = Module1.PropertyConstruct(New<CDotNetProperty>(), info);
            Console.WriteLine($"  property {Str(Module1.GetPropertyName(property))}: {Str(Module1.GetPropertyTypeName(property))} ({Str(Module1.GetPropertyTypeFullName(property))}), read {YesNo(Module1.CanReadProperty(property))}, write {YesNo(Module1.CanWriteProperty(property))}");
            Module1.DeleteProperty(property);
        }
        CDotNetModule* module = Module1.ModuleConstruct(New<CDotNetModule>(), Module1.TypeFromHandle(&type->m_ptTypeEncapsule).Module);
        Console.WriteLine($"  module: {Str(Module1.GetModuleName(module))}");
        Module1.DeleteModule(module);
        return 0;
    }

    // a WL value written i:42, r:1.5, m:12.34, s:text, b:true, c:x, d:2024-05-01T10:20:30, n or a:i:1,2,3
    static ushort Kind(char kind) => kind switch { 'i' => 8, 'r' => 12, 'm' => 13, 's' => 110, 'b' => 1, 'c' => 81, 'd' => 24, _ => throw new Exception($"unknown value kind {kind}") };

    /// <summary>
    /// Converts the text after the colon: b accepts only true or false (any case), c keeps the
    /// first character and throws on empty text, and s, like any other letter, stays as the text
    /// itself.
    /// </summary>
    static object Parse(char kind, string text) => kind switch
    {
        'i' => int.Parse(text, Inv), 'r' => double.Parse(text, Inv), 'm' => decimal.Parse(text, Inv), 'b' => bool.Parse(text),
        'c' => text[0], 'd' => DateTime.Parse(text, Inv), _ => (object)text
    };

    /// <summary>
    /// Writes one argument into a level. "n" is a WL null, a leading 'a' an array, and anything
    /// else a single value whose letter Kind maps to a type code before Parse runs, so an unknown
    /// letter throws first. For a:i:1,2,3, value[2] is 'i' and the text from index 4 is "1,2,3", so
    /// the level gets a WL array of kind 8 holding 1, 2 and 3. An empty list such as a:i: throws
    /// when the empty item is parsed.
    /// </summary>
    static void SetLevel(CSLevel* level, string value)
    {
        if (value == "n")
            Module1.LevelSet(level, Module1.TypeNullWL, null);
        else if (value[0] == 'a')
            Module1.LevelSet(level, Module1.TypeTableauWL, (IntPtr)Module1.CommunArrayNew(Kind(value[2]), value.Substring(4).Split(',').Select(item => Parse(value[2], item)).ToArray()));
        else
            Module1.LevelSet(level, Kind(value[0]), Parse(value[0], value.Substring(2)));
    }

    // the levels of the values, and the stack pointer past them (one more level for a returned value)
    static CSLevel* Stack(string[] values)
    {
        // Allocates one level more than the values. With three values, levels 0 to 2 hold them and
        // the returned pointer is levels + 3, the slot that receives a result. Value n then lies
        // at stack - values.Length + n.
        CSLevel* levels = (CSLevel*)Module1.@new((uint)(sizeof(CSLevel) * (values.Length + 1)));
        for (int n = 0; n < values.Length; n++)
            SetLevel(levels + n, values[n]);
        return levels + values.Length;
    }

    static string Show(CSLevel* level)
    {
        ushort kind = Module1.LevelGetType(level);
        // Kind 65024 marks a .NET object: the level's mIdInstObjet is taken as a CDotNetInstance
        // and its object is fetched.
        object value = kind == 65024 ? Module1.GetInstanceObject((CDotNetInstance*)level->mIdInstObjet) : Module1.LevelGet(level);
        // Kind 1 prints True or False from the int held, and kind 27 reads a tick count as a
        // TimeSpan (15000000 gives 00:00:01.5000000). Dates print to the millisecond; everything
        // else goes through the invariant culture.
        string text = kind == Module1.TypeNullWL ? "Null" : kind == 1 ? ((int)value != 0).ToString() : kind == 27 ? new TimeSpan((long)value).ToString()
            : value is DateTime date ? date.ToString("yyyy-MM-ddTHH:mm:ss.fff", Inv) : Convert.ToString(value, Inv);
        return kind == 65024 ? $"65024 (.NET instance {value.GetType()}) {text}" : $"{kind} {text}";
    }

    static object Create(CDotNetType* type, string[] values)
    {
        // The constructor arguments travel as a stack, like method arguments; a null result means
        // no constructor took them.
        object instance = Module1.CreateInstance(type, Stack(values), values.Length, operation);
        if (instance == null)
            throw new Exception("no constructor fits " + string.Join(" ", values) + (Error().Length > 0 ? ": " + Error() : ""));
        return instance;
    }

    static int NewCommand(string[] args)
    {
        object instance = Create(LoadType(args[1], args[2]), args.Skip(3).ToArray());
        Console.WriteLine($"{instance.GetType()}: {instance}");
        return 0;
    }

    static int Call(string[] args)
    {
        CDotNetType* type = LoadType(args[1], args[2]);
        string[] values = args.Skip(4).ToArray();
        CSLevel* stack = Stack(values);
        MethodInfo info;
        // The method is chosen by its name and by the values already on the stack, so overloads
        // are resolved against the kinds of the arguments.
        fixed (char* psz = args[3])
            info = Module1.FindMethodFromStack(type, (ushort*)psz, stack, values.Length, operation);
        if (info == null)
            throw new Exception($"no method {args[3]} fits {string.Join(" ", values)}");
        // An instance method runs on a fresh object built with no arguments; Create throws if no
        // constructor fits.
        object instance = info.IsStatic ? null : Create(type, new string[0]);
        CDotNetMethod* method = Module1.MethodConstruct(New<CDotNetMethod>(), info);
        // The third argument is the int at offset 24 of the method block, read as a string
        // pointer. The slots at 0 to 20 hold the vtable, the handle and four strings, so 24 is
        // m_pszParametres.
        int done = Module1.InvokeMethod(Module1.GetTypeFullName(type), Module1.GetMethodName(method), (ushort*)*(int*)((nint)method + 24), info, instance, stack, values.Length, 1, operation);
        // A zero result means the call failed; the thread then holds the message and possibly the
        // exception block read below.
        if (done == 0)
        {
            CDotNetException* exception = (CDotNetException*)thread->m_pclExceptionDotNet;
            Console.WriteLine($"exception: {Error()}");
            if (exception != null)
                Console.WriteLine($"exception instance: {Module1.GetInstanceObject((CDotNetInstance*)Module1.GetExceptionInstance(exception)).GetType()}, inner: {Module1.GetInstanceObject((CDotNetInstance*)Module1.GetExceptionInnerInstance(exception)).GetType()}");
            return 1;
        }
        // The result lies in the extra level at stack, the slot that Stack reserved.
        Console.WriteLine($"{Str(Module1.GetMethodKey(method))} returned {Show(stack)}");
        ParameterInfo[] parameters = info.GetParameters();
        // By-ref parameters are shown again from their own slots, which the call may have changed:
        // with two values, parameter 1 is read at stack - 2 + 1.
        for (int n = 0; n < parameters.Length; n++)
            if (parameters[n].ParameterType.IsByRef)
                Console.WriteLine($"  {parameters[n].Name} = {Show(stack - values.Length + n)}");
        return 0;
    }

    static int ArrayCommand(string[] args)
    {
        CDotNetType* type = LoadType(args[1], args[2]);
        // For array lib.dll T Tab 1 2 = i:5, "=" is at index 6, the indices are args 4 and 5 (1
        // and 2), and i:5 is the value to write.
        int set = Array.IndexOf(args, "=");
        int[] indices = args.Skip(4).Take((set < 0 ? args.Length : set) - 4).Select(int.Parse).ToArray();
        CSLevel* level = New<CSLevel>();
        // With no indices, C# gives a null pointer for the empty array, and the count passed is 0.
        fixed (char* name = args[3])
        fixed (int* dimensions = indices)
        {
            // The test is set > 0 because index 0 is the command word. The element is written
            // first and then read back, so the printed value is what the field holds afterwards.
            if (set > 0)
            {
                SetLevel(level, args[set + 1]);
                if (Module1.StaticArraySet(type, (ushort*)name, level, indices.Length, dimensions, operation) == 0)
                    throw new Exception(Error());
            }
            if (Module1.StaticArrayGet(type, (ushort*)name, level, indices.Length, dimensions, operation) == 0)
                throw new Exception(Error());
        }
        Console.WriteLine($"{args[3]}[{string.Join(",", indices)}] = {Show(level)}");
        return 0;
    }

    /// <summary>
    /// A null instance means the operation failed; its message comes from the thread's error.
    /// </summary>
    static string ShowInstance(IDotNetInstance* instance) => instance == null ? "failed: " + Error() : $"{Module1.GetInstanceObject((CDotNetInstance*)instance)}";

    static int Op(string[] args)
    {
        CDotNetType* type = LoadType(args[1], args[2]);
        // An unknown symbol gives -1 and stops the command with the list of valid operators.
        operation->m_nOperateur = Array.IndexOf(Operators, args[3]);
        if (operation->m_nOperateur < 0)
            throw new Exception("operators: " + string.Join(" ", Operators));
        CDotNetExecution* execution = Module1.ExecutionConstruct(New<CDotNetExecution>());
        string[] values = args.Skip(4).ToArray();
        IDotNetInstance*[] instances = new IDotNetInstance*[values.Length];
        // Each value becomes an instance of the loaded type through a one-argument constructor, so
        // the operands are objects of that type, not raw values.
        for (int n = 0; n < values.Length; n++)
            instances[n] = Module1.InstanceConstruct(Create(type, new[] { values[n] }));
        // Two values get a comparison and the binary operation. One value, or three or more, get
        // the unary operation on the first; no value at all throws on instances[0].
        if (instances.Length == 2)
        {
            int order = Module1.CompareInstances(execution, instances[0], instances[1]);
            Console.WriteLine($"compare: {order} (the first is {(order < 0 ? "smaller" : order == 0 ? "equal" : "greater")})");
            Console.WriteLine($"{args[3]}: {ShowInstance(Module1.BinaryOperation1(execution, instances[0], instances[1], operation))}");
        }
        else
            Console.WriteLine($"{args[3]}: {ShowInstance(Module1.UnaryOperation(execution, instances[0], operation))}");
        // The integer operand is the last argument when it is written i:n, else 1. For op lib.dll
        // T + i:3 i:4 it is 4, the same value that built the second instance.
        int operand = args.Last().StartsWith("i:") ? int.Parse(args.Last().Substring(2)) : 1, integer = operand;
        // integer starts at the operand and is passed by address; its value after the call is
        // printed when the call returns nonzero.
        Console.WriteLine($"{args[3]} {operand}: " + (Module1.IntegerOperation(execution, instances[0], &integer, operation) != 0 ? integer.ToString() : "failed: " + Error()));
        CSLevel* level = New<CSLevel>();
        Console.WriteLine("value: " + (Module1.PushInstanceValue(execution, instances[0], level, operation) != 0 ? Show(level) : "none"));
        return 0;
    }

    static int StreamCommand(string[] args)
    {
        // The 20 bytes match the Size of CDotNetStream; the file is opened for reading and handed
        // over with its path as the name.
        CDotNetStream* stream = Module1.StreamConstruct((CDotNetStream*)Module1.@new(20), File.OpenRead(args[1]), args[1]);
        // One 16-byte stack buffer serves both reads; read gives how many of its bytes are valid.
        byte* buffer = stackalloc byte[16];
        uint read;
        Console.WriteLine($"stream {Str(Module1.GetStreamName(stream))}, length {Module1.GetStreamLength(stream)}");
        Module1.StreamRead(stream, buffer, 16, &read);
        Console.WriteLine($"first {read} byte(s): {Bytes(buffer, read)}");
        long offset = args.Length > 2 ? long.Parse(args[2]) : 0;
        // A negative offset goes with origin 2 and any other with origin 0, the numbers SeekOrigin
        // gives End and Begin, so -16 aims at the last 16 bytes.
        Module1.StreamSeek(stream, offset, offset < 0 ? 2 : 0);
        Console.WriteLine($"position {Module1.GetStreamPosition(stream)}");
        Module1.StreamRead(stream, buffer, 16, &read);
        Console.WriteLine($"next {read} byte(s): {Bytes(buffer, read)}");
        Module1.StreamDestructor(stream);
        return 0;
    }

    /// <summary>
    /// Lower-case two-digit hex separated by spaces: bytes 10 and 255 print as 0a ff.
    /// </summary>
    static string Bytes(byte* buffer, uint count) => string.Join(" ", Enumerable.Range(0, (int)count).Select(n => buffer[n].ToString("x2")));

    static int Wl(string[] args) => WlApplication.Run(args);
}
