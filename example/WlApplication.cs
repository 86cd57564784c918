// The .NET application's part of the wl job: its classes derive from CClasseWDL and CWDDelegateWL, as a
// generated class would, and the procedures of the WL library are declared to the VM stand-in.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using WL;

// the WL class Calcul: its procedure 1 computes from its parameters
class Calcul : CClasseWDL
{
    /// <summary>
    /// Parameters are pushed between PrepareAppel and TermineAppel. The first two arguments of
    /// AppelMethodeStatique match the pair under which Run declares Compute, and the result is read
    /// both as returned and converted to a string.
    /// </summary>
    public object Compute(params object[] values)
    {
        PrepareAppel();
        foreach (object value in values)
            AddParam(value);
        AppelMethodeStatique(1, 1, 0);
        object result = pGetReturnedValue(null);
        Console.WriteLine($"returned: {result} ({result?.GetType()}), as a string: {pGetReturnedValue(typeof(string))}");
        TermineAppel();
        return result;
    }
}

class EventDelegate : CWDDelegateWL
{
    public override object GetDelegate() => new EventHandler(ExecuteDelegateEvents);
}

static unsafe class WlApplication
{
    // procedure 1 of Calcul: the sum of numbers, or the text of all the values joined
    static void Compute(CSLevel* parameters, int count, CSLevel* result)
    {
        // Any string among the values makes the result their concatenation with kind 110, so 1 and
        // "a" give "1a"; otherwise the result is the sum as a double with kind 12, so 1 and 2.5
        // give 3.5.
        object[] values = Enumerable.Range(0, count).Select(n => Module1.LevelGet(parameters + n)).ToArray();
        if (values.Any(value => value is string))
            Module1.LevelSet(result, 110, string.Concat(values));
        else
            Module1.LevelSet(result, 12, values.Sum(value => Convert.ToDouble(value, CultureInfo.InvariantCulture)));
    }

    // procedure 2 of Calcul: attached to an event, it tells what it received
    static void Received(CSLevel* parameters, int count, CSLevel* result)
    {
        // A .NET object is shown by its type name, any other value as its text.
        string[] received = Enumerable.Range(0, count).Select(n => Module1.LevelGetType(parameters + n) == 65024
            ? Module1.GetInstanceObject((CDotNetInstance*)parameters[n].mIdInstObjet).GetType().ToString() : Convert.ToString(Module1.LevelGet(parameters + n))).ToArray();
        Console.WriteLine($"event procedure received: {string.Join(", ", received)}");
    }

    public static int Run(string[] args)
    {
        int project = Array.IndexOf(args, "--project");
        // args[1] goes to nInitVM and the values start at args[2]. n + 2 turns the Where index
        // back into an args index, so --project and its value drop out: wl x i:1 --project p r:2.5
        // gives 1 and 2.5.
        object[] values = args.Skip(2).Where((arg, n) => project < 0 || (n + 2 != project && n + 2 != project + 1))
            .Select(arg => arg[0] == 'i' ? (object)int.Parse(arg.Substring(2)) : arg[0] == 'r' ? double.Parse(arg.Substring(2), CultureInfo.InvariantCulture) : arg.Substring(2)).ToArray();
        // The classes and procedures are declared before nInitVM and before any call uses them.
        Module1.VMDeclareClass("Calcul");
        Module1.VMDeclareClass("COL_Outils");
        Module1.VMDeclareProcedure(1, 1, Compute);
        Module1.VMDeclareProcedure(1, 2, Received);
        CClasseWDL.nInitVM("wd180vm", args[1], 0, 0, project < 0 ? null : args[project + 1]);
        try
        {
            Calcul calcul = new Calcul();
            calcul.AlloueInstance("Calcul");
            Console.WriteLine($"instance of Calcul: {calcul.nGetInstance()}");
            calcul.Compute(values);

            // The first value, or null when there is none, is set into the static member and the
            // collection variable within one PrepareAppel/TermineAppel pair; each get below leaves
            // its value to pGetReturnedValue.
            CClasseWDL.PrepareAppel();
            CClasseWDL.AddParam(values.FirstOrDefault());
            CClasseWDL.SetMembreStatique("Calcul", "Dernier");
            CClasseWDL.SetVariableCollection("COL_Outils", "gValeur");
            CClasseWDL.TermineAppel();
            CClasseWDL.GetMembreStatique("Calcul", "Dernier");
            Console.WriteLine($"static member Calcul.Dernier: {CClasseWDL.pGetReturnedValue(null)}");
            CClasseWDL.GetVariableCollection("COL_Outils", "gValeur");
            Console.WriteLine($"collection variable COL_Outils.gValeur: {CClasseWDL.pGetReturnedValue(null)}");

            Component component = new Component();
            EventDelegate handler = new EventDelegate();
            handler.AttachWL((IntPtr)1, (IntPtr)2);
            handler.AddHandlerToEvent(component, "Disposed");
            // Dispose raises Component.Disposed, which runs the attached handler.
            component.Dispose();

            try { new WDObjet().getInt(); }
            catch (Exception ex) { Console.WriteLine($"WDObjet.getInt: {ex.Message}"); }
            // Only procedures 1 and 2 are declared, so this call takes the error path and its
            // message is printed.
            try { CClasseWDL.AppelMethodeStatique(1, 99, 0); }
            catch (Exception ex) { Console.WriteLine($"undeclared procedure: {ex.Message}"); }
        }
        finally
        {
            // TermVM runs in finally, so the VM is shut down even when a step above throws.
            CClasseWDL.TermVM();
        }
        return 0;
    }
}
