/*
 * checks how reflection objects are wrapped as native objects and described back as UTF-16
 * strings, counts and flags. Each wrapper is built by a Module1 construct call on memory from New,
 * queried, then released by its matching delete call, in that order. Returned names are ushort
 * pointers read back through Str. One test compares pointers to show that names are computed once
 * and then cached. Another locates the comma that ends a type name while skipping commas inside
 * generic brackets.
 */
using System.Linq;
using System.Reflection;
using Xunit;
using static Support;

public unsafe class TypeTests
{
    [Fact]
    public void DescribesATypeAndItsMembers()
    {
        CDotNetType* type = TypeOf(typeof(Sample));
        CWideString* assemblyName = New<CWideString>(), assemblyFullName = New<CWideString>();
        // both wide strings are filled by the call, but only the short assembly name is checked;
        // the namespace of Sample is empty because it is declared outside any namespace.
        Module1.GetTypeAssemblyNames(type, assemblyName, assemblyFullName);
        Assert.Equal(("Sample", "", "tests"), (Str(Module1.GetTypeFullName(type)), Str(Module1.GetTypeNamespace(type)), Str(Module1.WideStringGet(assemblyName))));

        CDotNetMethod* method = Module1.MethodConstruct(New<CDotNetMethod>(), typeof(Sample).GetMethod("Add"));
        // the key is the method name plus the full names of its parameters, with ref and out
        // parameters written with a trailing &, so overloads get distinct keys.
        Assert.Equal(("Add", "Int32", "System.Int32", 3, "Add(System.Int32,System.Int32&,System.String&)"),
            (Str(Module1.GetMethodName(method)), Str(Module1.GetMethodReturnTypeName(method)), Str(Module1.GetMethodReturnTypeFullName(method)), Module1.GetMethodParameterCount(method), Str(Module1.GetMethodKey(method))));
        // the pointer held at byte offset 24 of the method object reads as the key's text after
        // "Add(".
        Assert.Equal("System.Int32,System.Int32&,System.String&)", Str((ushort*)*(int*)((nint)method + 24)));
        Module1.DeleteMethod(method);

        CDotNetParameter* parameter = Module1.ParameterConstruct(New<CDotNetParameter>(), typeof(Sample).GetMethod("Add").GetParameters()[1]);
        Assert.Equal(("b", "Int32&", "System.Int32&"), (Str(Module1.GetParameterName(parameter)), Str(Module1.GetParameterTypeName(parameter)), Str(Module1.GetParameterTypeFullName(parameter))));
        Module1.DeleteParameter(parameter);

        CDotNetConstructor* constructor = Module1.ConstructorConstruct(New<CDotNetConstructor>(), typeof(Sample).GetConstructor(new[] { typeof(int) }));
        // flags come back as ints, where 1 means true.
        Assert.Equal((1, 1, ".ctor(System.Int32)"), (Module1.GetConstructorParameterCount(constructor), Module1.IsConstructorPublic(constructor), Str(Module1.GetConstructorKey(constructor))));
        Module1.DeleteConstructor(constructor);

        CDotNetField* field = Module1.FieldConstruct(New<CDotNetField>(), typeof(Sample).GetField("Grid"));
        Assert.Equal(("Grid", "Int32[]", "System.Int32[]", 1), (Str(Module1.GetFieldName(field)), Str(Module1.GetFieldTypeName(field)), Str(Module1.GetFieldTypeFullName(field)), Module1.IsFieldStatic(field)));
        Module1.DeleteField(field);

        CDotNetProperty* property = Module1.PropertyConstruct(New<CDotNetProperty>(), typeof(Sample).GetProperty("Name"));
        Assert.Equal(("Name", "String", 1, 1), (Str(Module1.GetPropertyName(property)), Str(Module1.GetPropertyTypeName(property)), Module1.CanReadProperty(property), Module1.CanWriteProperty(property)));
        Module1.DeleteProperty(property);

        CDotNetModule* module = Module1.ModuleConstruct(New<CDotNetModule>(), typeof(Sample).Module);
        Assert.Equal("tests.dll", Str(Module1.GetModuleName(module)));
        Module1.DeleteModule(module);
    }

    [Fact]
    public void FillsTheLazyNamesOnce()
    {
        // a generic type is used so that the full name carries bracketed type arguments.
        CDotNetType* type = TypeOf(typeof(System.Collections.Generic.List<int>));
        CDotNetField* field = Module1.FieldConstruct(New<CDotNetField>(), typeof(Sample).GetField("X"));

        ushort* fullName = Module1.GetTypeFullName(type);
        ushort* fieldName = Module1.GetFieldName(field);
        // pointers are compared, not strings: a second call must return the same buffer, which
        // shows the name was filled once and reused.
        Assert.True(fullName == Module1.GetTypeFullName(type));
        Assert.True(fieldName == Module1.GetFieldName(field));
        Assert.Equal(typeof(System.Collections.Generic.List<int>).FullName, Str(fullName));
        Assert.Equal("System.Collections.Generic", Str(Module1.GetTypeNamespace(type)));
    }

    [Fact]
    public void FindsTheSeparatorOutsideTheBrackets()
    {
        // the commas inside brackets separate generic arguments, so the expected index is the last
        // comma, the one before System.String.
        string name = "System.Collections.Generic.List`1[System.Collections.Generic.Dictionary`2[System.String,System.Int32]],System.String";
        fixed (char* psz = name)
            Assert.Equal(name.LastIndexOf(','), Module1.GetTypeSeparatorIndex((ushort*)psz));
        // with no comma at all the result is 13, the length of "System.Int32" plus one, i.e. the
        // index just past the end.
        fixed (char* psz = "System.String")
            Assert.Equal(13, Module1.GetTypeSeparatorIndex((ushort*)psz));
    }
}
