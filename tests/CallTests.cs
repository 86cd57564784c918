/*
 * Exercises the bridge's path from WL stack levels to .NET members: choosing an overload from the
 * levels, constructing objects, invoking methods, converting each WL kind both ways, writing
 * by-ref results back, recording exceptions and accessing static arrays. The tests treat the
 * pointer from Stack as lying just past the last level pushed. The arguments therefore sit below
 * that pointer, and a returned value is expected at it. Each check gets its own operation record,
 * and every 0 result is checked together with the error text that record holds.
 */
using System;
using System.Reflection;
using Xunit;
using static Support;

public unsafe class CallTests
{
    /// <summary>
    /// Resolves the overload from the levels, wraps the MethodInfo in a method object, and invokes
    /// it with the type's full name and the method's name. The result is 1 on success and 0 on
    /// failure.
    /// </summary>
    static int Invoke(CDotNetType* type, string name, object instance, CSLevel* stack, int count, STOperationDotNet* operation)
    {
        MethodInfo info;
        fixed (char* psz = name)
            info = Module1.FindMethodFromStack(type, (ushort*)psz, stack, count, operation);
        CDotNetMethod* method = Module1.MethodConstruct(New<CDotNetMethod>(), info);
        return Module1.InvokeMethod(Module1.GetTypeFullName(type), Module1.GetMethodName(method), (ushort*)*(int*)((nint)method + 24), info, instance, stack, count, 1, operation);
    }

    [Fact]
    public void CreatesAnObjectWithTheConstructorThatFits()
    {
        // A single int level holding 5 must select the Sample constructor that takes it, and the
        // new object must carry 5 in X.
        object created = Module1.CreateInstance(TypeOf(typeof(Sample)), Stack((8, 5)), 1, Operation());

        Assert.Equal(5, Assert.IsType<Sample>(created).X);
    }

    [Fact]
    public void CallsAMethodAndPushesTheReturnedValue()
    {
        CSLevel* stack = Stack((8, 3), (8, 7));

        Assert.Equal(1, Invoke(TypeOf(typeof(Math)), "Max", null, stack, 2, Operation()));
        // Math.Max(3, 7) writes 7 as an int (kind 8) at the level just past the two arguments.
        Assert.Equal((8, (object)7), (Module1.LevelGetType(stack), Module1.LevelGet(stack)));

        CSLevel* big = Stack((110, "4000000000"));
        // The string "4000000000" is converted to the uint that ToUInt32 returns. The result comes
        // back as kind 4, whose LevelGet casts the stored int back to uint, so the value survives
        // above int.MaxValue.
        Assert.Equal(1, Invoke(TypeOf(typeof(Convert)), "ToUInt32", null, big, 1, Operation()));
        Assert.Equal((4, (object)4000000000u), (Module1.LevelGetType(big), Module1.LevelGet(big)));
    }

    [Theory]
    [InlineData(1, 1, typeof(bool), 1)]
    [InlineData(2, 200, typeof(byte), 2)]
    [InlineData(3, 60000, typeof(ushort), 3)]
    [InlineData(4, -1, typeof(uint), 4)]
    [InlineData(4, 4000000000u, typeof(uint), 4)]
    [InlineData(5, 1L << 40, typeof(ulong), 5)]
    [InlineData(6, -5, typeof(sbyte), 6)]
    [InlineData(7, -300, typeof(short), 7)]
    [InlineData(8, 42, typeof(int), 8)]
    [InlineData(9, 1L << 40, typeof(long), 9)]
    [InlineData(10, 12.25, typeof(decimal), 13)]
    [InlineData(11, 1.5f, typeof(float), 11)]
    [InlineData(12, 2.5, typeof(double), 12)]
    [InlineData(13, 12.34, typeof(decimal), 13)]
    [InlineData(81, 'x', typeof(char), 81)]
    [InlineData(110, "text", typeof(string), 110)]
    [InlineData(24, "2024-05-01T10:20:30.250", typeof(DateTime), 24)]
    [InlineData(27, 900000000L, typeof(TimeSpan), 27)]
    public void ConvertsEachWLKindInAndOut(int kind, object value, Type netType, int kindBack)
    {
        // A DateTime cannot be an attribute argument, so kind 24 arrives as text and is parsed
        // here. Subtracting 1 from the stack pointer gives the single level pushed.
        CSLevel* level = Stack(((ushort)kind, kind == 24 ? DateTime.Parse((string)value) : value)) - 1;
        CSLevel* back = New<CSLevel>();
        object converted = null;

        Assert.Equal(1, Module1.ExtractValueArgument(ref converted, level, null, Operation()));
        Assert.IsType(netType, converted);
        // ConvertObjectToLevel returns the kind but does not set it, so the test stores the kind
        // in the level itself.
        Module1.SetCommonType(&back->m_clTypeCommun, Module1.ConvertObjectToLevel(converted, null, null, back, &back->m_bSpecial));
        Assert.Equal(kindBack, Module1.LevelGetType(back));
        // Values are compared as text because the kinds may differ on the way back. For example,
        // kind 10 leaves as a decimal and returns as kind 13. Kind 4 with -1 is stored as int -1
        // and read back as uint 4294967295 on both sides.
        Assert.Equal(Convert.ToString(Module1.LevelGet(level)), Convert.ToString(Module1.LevelGet(back)));
    }

    [Fact]
    public void ConvertsArraysNullsAndWantedTypes()
    {
        // Three levels: a WL array of the strings "1", "2" and "3", a Null, and the string "12".
        // The tests reach them at stack - 3, stack - 2 and stack - 1.
        CSLevel* stack = Stack((Module1.TypeTableauWL, (IntPtr)Module1.CommunArrayNew(110, new object[] { "1", "2", "3" })), (Module1.TypeNullWL, null), (110, "12"));
        object array = null, nothing = 0, number = null;

        Assert.Equal(1, Module1.ExtractArgument(ref array, stack - 3, typeof(int[]), Operation()));
        // The variable starts at 0, so the assertion below proves that the Null level overwrote it
        // with null.
        Assert.Equal(1, Module1.ExtractArgument(ref nothing, stack - 2, typeof(string), Operation()));
        Assert.Equal(1, Module1.ExtractArgument(ref number, stack - 1, typeof(long), Operation()));
        Assert.Equal(new[] { 1, 2, 3 }, array);
        Assert.Equal((null, (object)12L), (nothing, number));

        Sample sample = new Sample();
        object samples = null;
        // Each element of kind 65024 holds the id that InstanceConstruct returned, and the
        // converted Sample[] must hold that same object, not a copy.
        Assert.Equal(1, Module1.ExtractArgument(ref samples, Stack((Module1.TypeTableauWL, (IntPtr)Module1.CommunArrayNew(65024, new object[] { (int)Module1.InstanceConstruct(sample) }))) - 1, typeof(Sample[]), Operation()));
        Assert.Same(sample, ((Sample[])samples)[0]);

        STOperationDotNet* operation = Operation();
        // The text "abc" cannot become an int, so extraction returns 0 and leaves a message in the
        // operation.
        Assert.Equal(0, Module1.ExtractArgument(ref number, Stack((110, "abc")) - 1, typeof(int), operation));
        Assert.NotEqual("", Error(operation));

        STOperationDotNet* failed = Operation();
        // The element "x" cannot become a byte. The failure is reported with the method's
        // signature in front of its message.
        CSLevel* bytes = Stack((Module1.TypeTableauWL, (IntPtr)Module1.CommunArrayNew(110, new object[] { "1", "x", "3", "4" })), (8, 0));
        Assert.Equal(0, Invoke(TypeOf(typeof(BitConverter)), "ToInt32", null, bytes, 2, failed));
        Assert.StartsWith("System.BitConverter.ToInt32(System.Byte[],System.Int32): ", Error(failed));

        CSLevel* back = New<CSLevel>();
        // null with a wanted type of string gives the Null kind. Without a wanted type it gives
        // kind 72, and an object gives kind 65024 with its instance id in the level.
        Assert.Equal(Module1.TypeNullWL, Module1.ConvertObjectToLevel(null, typeof(string), null, null, back, &back->m_bSpecial));
        Assert.Equal(72, Module1.ConvertObjectToLevel(null, null, null, back, &back->m_bSpecial));
        Assert.Equal(65024, Module1.ConvertObjectToLevel(new Sample(), null, null, back, &back->m_bSpecial));
        Assert.IsType<Sample>(Module1.GetInstanceObject((CDotNetInstance*)back->mIdInstObjet));
    }

    [Fact]
    public void WritesByRefParametersBackToTheirLevels()
    {
        CSLevel* stack = Stack((8, 1), (8, 4), (110, ""));

        Assert.Equal(1, Invoke(TypeOf(typeof(Sample)), "Add", new Sample(10), stack, 3, Operation()));
        // After Sample(10).Add, the returned 11 sits at the level just past the arguments. The
        // second and third arguments have been rewritten in place to 8 and "done".
        Assert.Equal(((object)11, (object)8, (object)"done"), (Module1.LevelGet(stack), Module1.LevelGet(stack - 2), Module1.LevelGet(stack - 1)));
    }

    [Fact]
    public void ChoosesTheOverloadThatFitsBest()
    {
        CDotNetType* type = TypeOf(typeof(Sample));
        fixed (char* psz = "Pick")
        {
            // Given the argument type alone, FindBestMethod chooses Pick(int) for int and
            // Pick(long) for long. It returns null when no overload accepts a Sample.
            Assert.Equal(typeof(int), Module1.FindBestMethod(type, (ushort*)psz, new[] { typeof(int) }, 1, Operation()).GetParameters()[0].ParameterType);
            Assert.Equal(typeof(long), Module1.FindBestMethod(type, (ushort*)psz, new[] { typeof(long) }, 1, Operation()).GetParameters()[0].ParameterType);
            Assert.Null(Module1.FindBestMethod(type, (ushort*)psz, new[] { typeof(Sample) }, 1, Operation()));
        }
    }

    [Fact]
    public void RecordsAnExceptionOfTheCalledMethodForTheThread()
    {
        STOperationDotNet* operation = Operation();

        Assert.Equal(0, Invoke(TypeOf(typeof(Sample)), "Fail", null, Stack((8, 3)), 1, operation));
        // The message is the method's signature followed by the inner exception's text, not the
        // wrapper's.
        Assert.Equal("Sample.Fail(System.Int32): boom 3", Error(operation));
        // The exception is stored on the VM thread attached to the operation. Reflection wraps it
        // in a TargetInvocationException, and the original exception is kept as the inner one.
        CDotNetException* exception = (CDotNetException*)((CThreadVM*)operation->m_pclThreadAssociee)->m_pclExceptionDotNet;
        Assert.IsType<TargetInvocationException>(Module1.GetInstanceObject((CDotNetInstance*)Module1.GetExceptionInstance(exception)));
        Assert.IsType<InvalidOperationException>(Module1.GetInstanceObject((CDotNetInstance*)Module1.GetExceptionInnerInstance(exception)));
    }

    [Fact]
    public void ReadsAndWritesAnElementOfAStaticArray()
    {
        CDotNetType* type = TypeOf(typeof(Sample));
        CSLevel* level = New<CSLevel>();
        // The test expects indices {2, 1} to reach Names[1, 0], so each index given is one more
        // than the .NET index. With one dimension only the 2 is used, and it reads 20 from Grid.
        int* indices = stackalloc int[] { 2, 1 };

        fixed (char* grid = "Grid")
            Assert.Equal(1, Module1.StaticArrayGet(type, (ushort*)grid, level, 1, indices, Operation()));
        Assert.Equal(20, Module1.LevelGet(level));

        Module1.LevelSet(level, 110, "z");
        fixed (char* names = "Names")
            Assert.Equal(1, Module1.StaticArraySet(type, (ushort*)names, level, 2, indices, Operation()));
        Assert.Equal("z", Sample.Names[1, 0]);

        STOperationDotNet* operation = Operation();
        fixed (char* grid = "Grid")
            Assert.Equal(0, Module1.StaticArrayGet(type, (ushort*)grid, level, 2, indices, operation));
        Assert.Equal("Sample.Grid is not an array of 2 dimension(s)", Error(operation));
    }
}
