/*
 * Loads assemblies through the bridge's loader and checks their identity, how a failed load is
 * reported, and lookups by name and by location. Each test makes its own loader, so the counts and
 * lookups see only what that test loaded.
 */
using System.IO;
using Xunit;
using static Support;

public unsafe class LoaderTests
{
    static CDotNetAssembly* Load(CDotNetLoader* loader, string name, CXError* error)
    {
        fixed (char* psz = name)
            return (CDotNetAssembly*)Module1.LoadAssembly1(loader, (ushort*)psz, error);
    }

    [Fact]
    public void LoadsAnAssemblyAndReadsItsIdentity()
    {
        CDotNetLoader* loader = Module1.LoaderConstruct(New<CDotNetLoader>());
        string path = typeof(Sample).Assembly.Location;
        CDotNetAssembly* assembly = Load(loader, path, New<CXError>());

        Assert.Equal(typeof(Sample).Assembly.FullName, Str(Module1.GetAssemblyFullName(assembly)));
        Assert.Equal(path, Str(Module1.GetAssemblyLocation(assembly)));
        Assert.Equal(path, Str(Module1.GetAssemblyStoredName(assembly)));
        // The runtime version reported for the test assembly must start with "v4.".
        Assert.StartsWith("v4.", Str(Module1.GetAssemblyRuntimeVersion(assembly)));
        fixed (char* psz = "Sample")
            Assert.Equal(1, Module1.AssemblyHasType(assembly, (ushort*)psz));
        Assert.True(Module1.GetLoaderAssembly(loader, 0) == (IDotNetAssembly*)assembly);

        Module1.ClearLoader(loader);
        // Clearing twice must be harmless and leave no assemblies.
        Module1.ClearLoader(loader);
        Assert.Equal(0, Module1.GetLoaderAssemblyCount(loader));
    }

    [Fact]
    public void AFailedLoadPutsItsMessageInTheError()
    {
        CDotNetLoader* loader = Module1.LoaderConstruct(New<CDotNetLoader>());
        CXError* error = New<CXError>();
        string missing = Path.Combine(Path.GetTempPath(), "missing-assembly.dll");

        // The loader's message must match the one .NET itself gives for loading the same missing
        // path.
        System.Exception expected = Assert.ThrowsAny<System.Exception>(() => System.Reflection.Assembly.LoadFrom(missing));

        Assert.True(Load(loader, missing, error) == null);
        Assert.Equal(expected.Message, Module1.ErrorMessage(error));
        Assert.Equal(0, Module1.GetLoaderAssemblyCount(loader));
    }

    [Fact]
    public void FindsALoadedAssemblyByItsNameAndByItsLocation()
    {
        CDotNetLoader* loader = Module1.LoaderConstruct(New<CDotNetLoader>());
        Load(loader, typeof(Sample).Assembly.Location, New<CXError>());
        CDotNetAssembly* assembly;
        fixed (char* psz = "System.Xml")
        {
            // LoadAssembly3 takes a name. The loader finds the result by that name, but not as a
            // path, and it finds the result by its own location as a path.
            assembly = (CDotNetAssembly*)Module1.LoadAssembly3(loader, (ushort*)psz, New<CXError>());
            Assert.True(Module1.LoaderFindAssembly(loader, (ushort*)psz) == (IDotNetAssembly*)assembly);
            Assert.Equal(0, Module1.LoaderFindPath(loader, (ushort*)psz));
        }
        Assert.Equal(1, Module1.LoaderFindPath(loader, Module1.GetAssemblyLocation(assembly)));
        fixed (char* psz = "System.Data")
            Assert.True(Module1.LoaderFindAssembly(loader, (ushort*)psz) == null);
        // The xunit assert assembly was never loaded through this loader, so its location is not
        // found.
        fixed (char* psz = typeof(Assert).Assembly.Location)
            Assert.Equal(0, Module1.LoaderFindPath(loader, (ushort*)psz));
    }
}
