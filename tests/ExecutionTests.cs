/*
 * Runs operators, comparisons and value pushes on wrapped .NET instances, then reads from and
 * seeks in a wrapped MemoryStream. Each operator is chosen by its position in
 * Module1.InstanceOperators, stored in the operation, and a failed operation leaves its message
 * there.
 */
using System;
using System.IO;
using Xunit;
using static Support;

public unsafe class ExecutionTests
{
    static IDotNetInstance* Instance(object value) => Module1.InstanceConstruct(value);

    /// <summary>
    /// An unknown name gives index -1.
    /// </summary>
    static STOperationDotNet* Operator(string name)
    {
        STOperationDotNet* operation = Operation();
        operation->m_nOperateur = Array.IndexOf(Module1.InstanceOperators, name);
        return operation;
    }

    [Fact]
    public void AddsTwoInstances()
    {
        CDotNetExecution* execution = Module1.ExecutionConstruct(New<CDotNetExecution>());

        // One minute plus thirty seconds must produce a new instance holding ninety seconds.
        IDotNetInstance* sum = Module1.BinaryOperation1(execution, Instance(TimeSpan.FromMinutes(1)), Instance(TimeSpan.FromSeconds(30)), Operator("op_Addition"));

        Assert.Equal(TimeSpan.FromSeconds(90), Module1.GetInstanceObject((CDotNetInstance*)sum));
    }

    [Fact]
    public void TheThreeBinaryFormsAndTheIntegerForm()
    {
        CDotNetExecution* execution = Module1.ExecutionConstruct(New<CDotNetExecution>());
        IDotNetInstance* first = Instance(10m), second = Instance(4m);

        // BinaryOperation2 gives -6 from 10 and 4, which is the second operand minus the first.
        Assert.Equal(-6m, Module1.GetInstanceObject((CDotNetInstance*)Module1.BinaryOperation2(execution, first, second, Operator("op_Subtraction"))));
        // BinaryOperation3 returns the first instance itself with 10 - 4 = 6 stored in it. The
        // next call therefore starts from 6.
        Assert.True(Module1.BinaryOperation3(execution, first, second, Operator("op_Subtraction")) == first);
        Assert.Equal(6m, Module1.GetInstanceObject((CDotNetInstance*)first));
        int value = 5;
        // IntegerOperation multiplies the instance's 6 by the int at the pointer and writes 30
        // back through that pointer.
        Assert.Equal(1, Module1.IntegerOperation(execution, first, &value, Operator("op_Multiply")));
        Assert.Equal(30, value);
    }

    [Fact]
    public void PushesTheValueOfAnInstanceAndFailsWithoutOne()
    {
        CDotNetExecution* execution = Module1.ExecutionConstruct(New<CDotNetExecution>());
        IDotNetInstance* instance = Instance(TimeSpan.FromSeconds(2));
        CSLevel* level = New<CSLevel>();

        Assert.Equal(1, Module1.PushInstanceValue(execution, instance, level, Operation()));
        // A TimeSpan is pushed as kind 27 holding its ticks: 2 seconds gives 20,000,000.
        Assert.Equal((27, (object)TimeSpan.FromSeconds(2).Ticks), (Module1.LevelGetType(level), Module1.LevelGet(level)));

        Module1.ReleaseInstanceObject((CDotNetInstance*)instance, Operation());
        // Once the instance's object is released, the push fails and the level is left at kind 72.
        Assert.Equal(0, Module1.PushInstanceValue(execution, instance, level, Operation()));
        Assert.Equal(72, Module1.LevelGetType(level));
    }

    [Fact]
    public void ComparesInstances()
    {
        CDotNetExecution* execution = Module1.ExecutionConstruct(New<CDotNetExecution>());

        // Version 1.2 ranks below 1.10, which shows a numeric order rather than a text order. Uri
        // has no ordering, so different URIs compare as 1 and equal ones as 0, like 5 against "5".
        Assert.Equal(-1, Module1.CompareInstances(execution, Instance(new Version(1, 2)), Instance(new Version(1, 10))));
        Assert.Equal(0, Module1.CompareInstances(execution, Instance(new Version(1, 2)), Instance(new Version(1, 2))));
        Assert.Equal(1, Module1.CompareInstances(execution, Instance(new Uri("http://a/")), Instance(new Uri("http://b/"))));
        Assert.Equal(0, Module1.CompareInstances(execution, Instance(new Uri("http://a/")), Instance(new Uri("http://a/"))));
        Assert.Equal(1, Module1.CompareInstances(execution, Instance(5), Instance("5")));
    }

    [Fact]
    public void AnOperatorTheTypeLacksFailsWithAMessage()
    {
        CDotNetExecution* execution = Module1.ExecutionConstruct(New<CDotNetExecution>());
        STOperationDotNet* operation = Operator("op_Addition");

        // Version defines no addition, so the call returns null and the message lists both operand
        // types.
        Assert.True(Module1.BinaryOperation1(execution, Instance(new Version(1, 2)), Instance(new Version(1, 3)), operation) == null);
        Assert.Equal("op_Addition is not defined for (System.Version, System.Version)", Error(operation));
    }

    static CDotNetStream* Wrap(byte[] bytes) => Module1.StreamConstruct((CDotNetStream*)Module1.@new(20), new MemoryStream(bytes), "memory");

    [Fact]
    public void ReadsAStream()
    {
        CDotNetStream* stream = Wrap(new byte[] { 1, 2, 3, 4, 5 });
        byte* buffer = stackalloc byte[8];
        uint read;

        Assert.Equal(("memory", 5L), (Str(Module1.GetStreamName(stream)), Module1.GetStreamLength(stream)));
        Assert.Equal(1, Module1.StreamRead(stream, buffer, 3, &read));
        // Reading 3 of the 5 bytes fills buffer[0..2] with 1, 2 and 3 and moves the position to 3.
        Assert.Equal((3u, 1, 3, 3L), (read, (int)buffer[0], (int)buffer[2], Module1.GetStreamPosition(stream)));
        Module1.StreamDestructor(stream);
    }

    [Fact]
    public void SeeksFromTheEnd()
    {
        CDotNetStream* stream = Wrap(new byte[] { 1, 2, 3, 4, 5 });
        byte* buffer = stackalloc byte[8];
        uint read;

        // Origin 2 is SeekOrigin.End, so -2 lands at 5 - 2 = 3. The read of 8 then gets only the
        // last 2 bytes, 4 and 5.
        Module1.StreamSeek(stream, -2, 2);
        Assert.Equal(3L, Module1.GetStreamPosition(stream));
        Module1.StreamRead(stream, buffer, 8, &read);
        Assert.Equal((2u, 4, 5), (read, (int)buffer[0], (int)buffer[1]));
    }
}
