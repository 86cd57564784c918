using System;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// what the tests play of the VM: native objects, a WL thread with its operation, and stacks of levels
static unsafe class Support
{
    /// <summary>
    /// Raw native memory of the struct's size.
    /// </summary>
    public static T* New<T>() where T : unmanaged => (T*)Module1.@new((uint)sizeof(T));

    public static string Str(ushort* psz) => Module1.ToManagedString(psz);

    public static CDotNetType* TypeOf(Type type) => Module1.TypeConstruct(New<CDotNetType>(), type);

    public static STOperationDotNet* Operation()
    {
        CThreadVM* thread = New<CThreadVM>();
        STOperationDotNet* operation = New<STOperationDotNet>();
        // The error points into the thread, so Error reads what the call recorded for that thread.
        operation->m_pclThreadAssociee = (int)thread;
        operation->m_pclErreur = (int)&thread->m_clErreur;
        return operation;
    }

    public static string Error(STOperationDotNet* operation) => Module1.ErrorMessage((CXError*)operation->m_pclErreur);

    // the levels of the values (kind, value), and the stack pointer past them, with one level more for a returned value
    public static CSLevel* Stack(params (ushort kind, object value)[] values)
    {
        // values.Length + 1 levels; the returned pointer addresses the spare last one.
        CSLevel* levels = (CSLevel*)Module1.@new((uint)(sizeof(CSLevel) * (values.Length + 1)));
        for (int n = 0; n < values.Length; n++)
            Module1.LevelSet(levels + n, values[n].kind, values[n].value);
        return levels + values.Length;
    }
}

/// <summary>
/// Each member backs a test: the constructors, Add's ref and out, the Pick overloads, the throwing
/// Fail and the static arrays.
/// </summary>
public class Sample
{
    public int X;
    public static int[] Grid = { 10, 20, 30 };
    public static string[,] Names = { { "a", "b" }, { "c", "d" } };
    public Sample() { }
    public Sample(int x) { X = x; }
    public string Name { get; set; }
    public int Add(int a, ref int b, out string c) { b = b * 2; c = "done"; return X + a; }
    public static string Pick(long value) => "long";
    public static string Pick(int value) => "int";
    public static string Pick(string value) => "string";
    public static int Fail(int a) => throw new InvalidOperationException("boom " + a);
}
