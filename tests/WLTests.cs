/*
 * drives the bridge between .NET and the WL VM. Each test gets a fresh instance, whose constructor
 * declares the class Calcul and procedures 7:1 and 7:2, backed by the static callbacks below, and
 * then starts the VM on a temporary library file. Dispose stops the VM, so every test starts from
 * a new one. A call runs in a fixed order: PrepareAppel, AddParam for each argument, the call
 * itself, reading the returned value, then TermineAppel. The VM is static shared state, which is
 * why the tests run one at a time.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using WL;
using Xunit;

public unsafe class WLTests : IDisposable
{
    class Calcul : CClasseWDL { }

    class Handler : CWDDelegateWL
    {
        /// <summary>
        /// ExecuteDelegateEvents hands the event's sender and arguments on to the attached
        /// procedure.
        /// </summary>
        public override object GetDelegate() => new EventHandler(ExecuteDelegateEvents);
    }

    /// <summary>
    /// static because the callbacks are static; it holds the arguments of the last run of procedure
    /// 7:2.
    /// </summary>
    static object[] received;

    static void Sum(CSLevel* parameters, int count, CSLevel* result)
    {
        // each parameter is converted to long and summed into the result level with kind 9; for
        // example 2 and 3L give 5L.
        Module1.LevelSet(result, 9, Enumerable.Range(0, count).Sum(n => Convert.ToInt64(Module1.LevelGet(parameters + n))));
    }

    static void Receive(CSLevel* parameters, int count, CSLevel* result)
    {
        // a level of kind 65024 carries an instance id and is turned back into its .NET object;
        // any other level is read as a plain value.
        received = Enumerable.Range(0, count).Select(n => Module1.LevelGetType(parameters + n) == 65024 ? Module1.GetInstanceObject((CDotNetInstance*)parameters[n].mIdInstObjet) : Module1.LevelGet(parameters + n)).ToArray();
    }

    /// <summary>
    /// GetTempFileName creates the file, so the library path exists but is empty.
    /// </summary>
    readonly string library = Path.GetTempFileName();

    public WLTests()
    {
        Module1.VMDeclareClass("Calcul");
        Module1.VMDeclareProcedure(7, 1, Sum);
        Module1.VMDeclareProcedure(7, 2, Receive);
        // the class and procedures are declared before the VM starts.
        CClasseWDL.nInitVM("wd180vm", library, 0, 0, null);
    }

    public void Dispose() => CClasseWDL.TermVM();

    [Fact]
    public void CallsAWLProcedureWithParametersAndAReturnedValue()
    {
        Calcul calcul = new Calcul();
        calcul.AlloueInstance("Calcul");
        CClasseWDL.PrepareAppel();
        CClasseWDL.AddParam(2);
        CClasseWDL.AddParam(3L);
        // this runs Sum on 2 and 3L, so the returned value is 5L, or "5" when a string is asked
        // for.
        CClasseWDL.AppelMethodeStatique(7, 1, 0);

        Assert.NotEqual(0, calcul.nGetInstance());
        Assert.Equal(5L, CClasseWDL.pGetReturnedValue(null));
        Assert.Equal("5", CClasseWDL.pGetReturnedValue(typeof(string)));
        CClasseWDL.TermineAppel();
    }

    [Fact]
    public void AnEventRunsTheAttachedProcedureWithTheSenderAndTheArguments()
    {
        Component component = new Component();
        Handler handler = new Handler();
        handler.AttachWL((IntPtr)7, (IntPtr)2);
        handler.AddHandlerToEvent(component, "Disposed");

        // disposing raises Disposed, which runs procedure 7:2 through Receive with the component
        // and EventArgs.Empty.
        component.Dispose();

        Assert.Same(component, received[0]);
        Assert.Same(EventArgs.Empty, received[1]);
    }

    [Fact]
    public void VMErrorsAreRaisedWithTheVMsMessage()
    {
        Assert.Equal("unknown procedure 7:99 in " + library, Assert.Throws<Exception>(() => CClasseWDL.AppelMethodeStatique(7, 99, 0)).Message);
        Assert.Equal("unknown class Nothing", Assert.Throws<Exception>(() => new Calcul().AlloueInstance("Nothing")).Message);
        Assert.Equal("unknown member Calcul.Unset", Assert.Throws<Exception>(() => CClasseWDL.GetMembreStatique("Calcul", "Unset")).Message);
    }

    [Fact]
    public void AMissingLibraryFileIsAVMError()
    {
        // the VM is stopped before the failing restart, and Dispose still stops it again after the
        // test.
        CClasseWDL.TermVM();
        string missing = library + ".missing";

        Assert.Equal("wd180vm: cannot open " + missing, Assert.Throws<Exception>(() => CClasseWDL.nInitVM("wd180vm", missing, 0, 0, null)).Message);
    }

    [Fact]
    public void StaticMembersAndCollectionVariablesKeepTheirValues()
    {
        // both values are set inside one call and read back after TermineAppel, which shows that
        // they outlive the call.
        CClasseWDL.PrepareAppel();
        CClasseWDL.AddParam("kept");
        CClasseWDL.SetMembreStatique("Calcul", "Member");
        CClasseWDL.AddParam(4.5);
        CClasseWDL.SetVariableCollection("Calcul", "Variable");
        CClasseWDL.TermineAppel();

        CClasseWDL.GetMembreStatique("Calcul", "Member");
        Assert.Equal("kept", CClasseWDL.pGetReturnedValue(null));
        CClasseWDL.GetVariableCollection("Calcul", "Variable");
        Assert.Equal(4.5, CClasseWDL.pGetReturnedValue(null));
    }

    [Fact]
    public void WDObjetRaisesUnsupportedOperationsAndComparesOnlyItsOwnType()
    {
        Assert.Contains("200019", Assert.Throws<Exception>(() => new WDObjet().getString()).Message);
        Assert.False(new WDClasse().Equals(new WDObjet()));
        Assert.False(new WDClasse().Equals(null));
        Assert.Null(new WDClasse().pclGetClone());
    }
}
