/*
 * Builds a temporary folder holding two assemblies, a text file and a symbolic link to a missing
 * file, then points the finder at it. The finder must list only the two assemblies, with their
 * names, paths and versions. Creating the link runs the ln command, so these tests depend on it
 * being present.
 */
using System.IO;
using System.Linq;
using Xunit;
using static Support;

public unsafe class FinderTests
{
    static CDotNetFinder* Find(out string directory)
    {
        directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(directory);
        File.Copy(typeof(Sample).Assembly.Location, Path.Combine(directory, "tests.dll"));
        File.Copy(typeof(Xunit.FactAttribute).Assembly.Location, Path.Combine(directory, "xunit.core.dll"));
        File.WriteAllText(Path.Combine(directory, "notes.txt"), "not an assembly");
        // The link's target does not exist, so the finder must pass over a file entry that cannot
        // be opened.
        System.Diagnostics.Process.Start("ln", "-s " + Path.Combine(directory, "missing.dll") + " " + Path.Combine(directory, "link.dll")).WaitForExit();
        CDotNetFinder* finder = Module1.FinderConstruct(New<CDotNetFinder>());
        fixed (char* psz = directory)
            Module1.FinderAddDirectory(finder, (ushort*)psz);
        return finder;
    }

    [Fact]
    public void FindsTheAssembliesOfAFolderAndLeavesOutTheRest()
    {
        CDotNetFinder* finder = Find(out string directory);

        // The finder's order is not assumed: pairs are sorted before they are compared.
        var found = Enumerable.Range(0, Module1.GetFinderAssemblyCount(finder))
            .Select(n => (Str(Module1.GetFinderAssemblyName(finder, n)), Str(Module1.GetFinderAssemblyPath(finder, n)))).OrderBy(x => x).ToArray();
        Assert.Equal(new[] { ("tests", Path.Combine(directory, "tests.dll")), ("xunit.core", Path.Combine(directory, "xunit.core.dll")) }, found);

        Module1.ClearFinder(finder);
        Assert.Equal(0, Module1.GetFinderAssemblyCount(finder));
    }

    [Fact]
    public void ReadsTheFourVersionNumbers()
    {
        CDotNetFinder* finder = Find(out _);
        // The order is not fixed, so the index of xunit.core is worked out from the first entry.
        int index = Str(Module1.GetFinderAssemblyName(finder, 0)) == "xunit.core" ? 0 : 1;
        System.Version expected = typeof(Xunit.FactAttribute).Assembly.GetName().Version;

        // Index v from 0 to 3 must return major, minor, build and revision in that order.
        Assert.Equal(new[] { expected.Major, expected.Minor, expected.Build, expected.Revision },
            Enumerable.Range(0, 4).Select(v => Module1.GetFinderAssemblyVersion(finder, index, v)));
    }
}
