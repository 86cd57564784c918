// Stand-in for the WL virtual machine that hosts wd180net1: its stack levels (CSLevel), common type,
// decimals (IDecimal), external interface (IVMExterne) and the calls that the bridge makes into it.
// WL code cannot run here: the VM calls the procedures that its caller declares to it.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Explicit, Size = 8)]
struct CTypeCommun { [FieldOffset(0)] public ushort m_nType; }

// +0 the value (20 bytes), +20 its common type, +28 the flag that ConvertObjectToLevel sets
[StructLayout(LayoutKind.Explicit, Size = 32)]
unsafe struct CSLevel
{
    [FieldOffset(0)] public int mIdInstObjet;
    [FieldOffset(0)] public int m_nValeur;
    [FieldOffset(0)] public long m_llValeur;
    [FieldOffset(0)] public float m_fValeur;
    [FieldOffset(0)] public double m_dValeur;
    [FieldOffset(0)] public decimal m_cyValeur;
    [FieldOffset(0)] public CTString m_sValeur;
    [FieldOffset(0)] public CDateTime m_clDateHeure;
    [FieldOffset(0)] public CWLCommunArray* m_pclTableau;
    [FieldOffset(20)] public CTypeCommun m_clTypeCommun;
    [FieldOffset(28)] public int m_bSpecial;
}

// a WL thread: its error, and the .NET exception that the bridge recorded for it (a CDotNetException*)
struct CThreadVM { public CXError m_clErreur; public int m_pclExceptionDotNet; }

struct IDecimal { public int m_pVtbl; public decimal m_dValeur; }
struct IVMExterne { public int m_hEtat; }
public struct CAny { public int m_pVtbl; }

// a procedure that the VM's caller declares to it: its parameters and its returned value are levels
unsafe delegate void ProcedureWL(CSLevel* pclParametre, int nNbParametre, CSLevel* pclRetour);

// the state of a started VM: its library, its error, the parameters of the next call, the returned value,
// and the values of the static members and collection variables, by "class.member"
unsafe class CVMEtat
{
    public string m_sBibliotheque;
    public CXError* m_pclErreur = (CXError*)Module1.@new((uint)sizeof(CXError));
    public List<IntPtr> m_tabParametre = new List<IntPtr>();
    public CSLevel* m_pclRetour = (CSLevel*)Module1.@new((uint)sizeof(CSLevel));
    public Dictionary<string, IntPtr> m_tabMembre = new Dictionary<string, IntPtr>();
}

unsafe partial class Module1
{
    // the VM's kinds that GetNetType does not list: the Null and the WL array (a CWLCommunArray* in the level)
    public const ushort TypeNullWL = 0;
    public const ushort TypeTableauWL = 34;

    public static IVMExterne* gpclAccesVM;

    public static ushort LevelGetType(CSLevel* pclNiveau) => pclNiveau->m_clTypeCommun.m_nType;

    public static int CommonTypeIsNull(CTypeCommun* pclType) => pclType->m_nType == TypeNullWL ? 1 : 0;

    public static void SetCommonType(CTypeCommun* pclType, ushort nType) => pclType->m_nType = nType;

    public static IDecimal* VMNewDecimal(decimal stDecimal, IVMExterne* piVM)
    {
        IDecimal* pclDecimal = (IDecimal*)@new((uint)sizeof(IDecimal));
        pclDecimal->m_dValeur = stDecimal;
        return pclDecimal;
    }

    // the VM's own storage of a value of kind nType in a level
    public static void LevelSet(CSLevel* pclNiveau, ushort nType, object oValeur)
    {
        switch (nType)
        {
            case 5: pclNiveau->m_llValeur = unchecked((long)Convert.ToUInt64(oValeur)); break;
            case 9: case 27: pclNiveau->m_llValeur = Convert.ToInt64(oValeur); break;
            case 4: case 14: pclNiveau->m_nValeur = unchecked((int)Convert.ToInt64(oValeur)); break;
            case 11: pclNiveau->m_fValeur = Convert.ToSingle(oValeur); break;
            case 12: pclNiveau->m_dValeur = Convert.ToDouble(oValeur); break;
            case 10: pclNiveau->m_cyValeur = Convert.ToDecimal(oValeur); break;
            case 13: pclNiveau->m_nValeur = (int)VMNewDecimal(Convert.ToDecimal(oValeur), gpclAccesVM); break;
            case 16: case 18: case 19: case 21: case 22: case 23: case 110:
                StringConstruct(&pclNiveau->m_sValeur);
                StringSetManaged(&pclNiveau->m_sValeur, (string)oValeur);
                break;
            case 24: case 25: case 26: case 128: case 129:
                DateTime dt = (DateTime)oValeur;
                DateTimeToWL(&pclNiveau->m_clDateHeure, ref dt);
                break;
            case TypeTableauWL: pclNiveau->m_pclTableau = (CWLCommunArray*)(IntPtr)oValeur; break;
            case TypeNullWL: break;
            default: pclNiveau->m_nValeur = Convert.ToInt32(oValeur); break;
        }
        SetCommonType(&pclNiveau->m_clTypeCommun, nType);
    }

    public static object LevelGet(CSLevel* pclNiveau)
    {
        switch (LevelGetType(pclNiveau))
        {
            case 5: return (ulong)pclNiveau->m_llValeur;
            case 9: case 27: return pclNiveau->m_llValeur;
            case 4: case 14: return (uint)pclNiveau->m_nValeur;
            case 11: return pclNiveau->m_fValeur;
            case 12: return pclNiveau->m_dValeur;
            case 10: return pclNiveau->m_cyValeur;
            case 13: return ((IDecimal*)pclNiveau->m_nValeur)->m_dValeur;
            case 16: case 18: case 19: case 21: case 22: case 23: case 110: return ToManagedString(StringGet(&pclNiveau->m_sValeur));
            case 24: case 25: case 26: case 128: case 129: return DateTimeFromWL(&pclNiveau->m_clDateHeure);
            case TypeTableauWL: return (IntPtr)pclNiveau->m_pclTableau;
            case TypeNullWL: return null;
            default: return pclNiveau->m_nValeur;
        }
    }

    // a WL array of one dimension whose elements are of kind nType
    public static CWLCommunArray* CommunArrayNew(ushort nType, object[] tabValeur)
    {
        CWLCommunArray* pclTableau = (CWLCommunArray*)@new((uint)sizeof(CWLCommunArray));
        pclTableau->m_nNbDimension = 1;
        pclTableau->m_tabDimension[0] = tabValeur.Length;
        CSLevel* pclElement = (CSLevel*)@new((uint)(sizeof(CSLevel) * Math.Max(1, tabValeur.Length)));
        for (int i = 0; i < tabValeur.Length; i++) LevelSet(pclElement + i, nType, tabValeur[i]);
        pclTableau->m_pclElement = (int)pclElement;
        return pclTableau;
    }

    static readonly Dictionary<(ulong, uint), ProcedureWL> s_tabProcedure = new Dictionary<(ulong, uint), ProcedureWL>();
    static readonly HashSet<string> s_tabClasse = new HashSet<string>();
    static long s_nDerniereInstance;

    // what the caller declares: a procedure by object id and code id (0, 0: the project's start), a class or a collection of procedures
    public static void VMDeclareProcedure(ulong qwIdObjet, uint dwIdCode, ProcedureWL pfnProcedure) => s_tabProcedure[(qwIdObjet, dwIdCode)] = pfnProcedure;

    public static void VMDeclareClass(string sClasse) => s_tabClasse.Add(sClasse);

    static CVMEtat VMEtat(IVMExterne* piVM) => (CVMEtat)GCHandle.FromIntPtr(new IntPtr(piVM->m_hEtat)).Target;

    static int VMErreur(IVMExterne* piVM, string sMessage)
    {
        StringSetManaged(&VMEtat(piVM).m_pclErreur->m_sMessage, sMessage);
        return 0;
    }

    public static CXError* VMError(IVMExterne* piVM) => VMEtat(piVM).m_pclErreur;

    // starts a VM on the library (and runs the project's start when there is a project); 0 and the VM's error when a file is missing
    public static int VMStart(IVMExterne** ppiVM, string sVM, string sBibliotheque, string sProjet)
    {
        IVMExterne* piVM = (IVMExterne*)@new((uint)sizeof(IVMExterne));
        piVM->m_hEtat = GCHandle.ToIntPtr(GCHandle.Alloc(new CVMEtat { m_sBibliotheque = sBibliotheque })).ToInt32();
        *ppiVM = piVM;
        foreach (string sFichier in new[] { sBibliotheque, sProjet })
            if (sFichier != null && !System.IO.File.Exists(sFichier))
                return VMErreur(piVM, sVM + ": cannot open " + sFichier);
        return sProjet == null || !s_tabProcedure.ContainsKey((0, 0)) ? 1 : VMCallProcedure(piVM, 0, 0, 0, 0);
    }

    public static void VMStop(IVMExterne* piVM)
    {
        GCHandle.FromIntPtr(new IntPtr(piVM->m_hEtat)).Free();
        delete(piVM);
    }

    public static ushort* VMErrorMessage(IVMExterne* piVM) => StringGet(&VMError(piVM)->m_sMessage);

    public static void VMClearParameters(IVMExterne* piVM)
    {
        foreach (IntPtr pclParametre in VMEtat(piVM).m_tabParametre) delete((void*)pclParametre);
        VMEtat(piVM).m_tabParametre.Clear();
    }

    public static CSLevel* VMAddParameter(IVMExterne* piVM)
    {
        CSLevel* pclParametre = (CSLevel*)@new((uint)sizeof(CSLevel));
        VMEtat(piVM).m_tabParametre.Add((IntPtr)pclParametre);
        return pclParametre;
    }

    public static CSLevel* VMReturnedValue(IVMExterne* piVM) => VMEtat(piVM).m_pclRetour;

    // runs the declared procedure on the parameters pushed since the last VMClearParameters
    public static int VMCallProcedure(IVMExterne* piVM, uint nContext, ulong qwIdObjet, uint dwIdCode, int nOptions)
    {
        CVMEtat clEtat = VMEtat(piVM);
        if (!s_tabProcedure.TryGetValue((qwIdObjet, dwIdCode), out ProcedureWL pfnProcedure))
            return VMErreur(piVM, "unknown procedure " + qwIdObjet + ":" + dwIdCode + " in " + clEtat.m_sBibliotheque);
        int nNbParametre = clEtat.m_tabParametre.Count;
        CSLevel* pclParametre = (CSLevel*)@new((uint)(sizeof(CSLevel) * Math.Max(1, nNbParametre)));
        for (int i = 0; i < nNbParametre; i++) pclParametre[i] = *(CSLevel*)clEtat.m_tabParametre[i];
        *clEtat.m_pclRetour = default;
        try
        {
            pfnProcedure(pclParametre, nNbParametre, clEtat.m_pclRetour);
            return 1;
        }
        catch (Exception ex)
        {
            return VMErreur(piVM, ex.Message);
        }
        finally
        {
            delete(pclParametre);
        }
    }

    public static int VMCallMethod(IVMExterne* piVM, uint nIdObjet, uint nIdMethode) => VMCallProcedure(piVM, 0, nIdObjet, nIdMethode, 0);

    public static long VMAllocateInstance(IVMExterne* piVM, int nContext, string sClasse)
    {
        if (!s_tabClasse.Contains(sClasse)) return VMErreur(piVM, "unknown class " + sClasse);
        return ++s_nDerniereInstance;
    }

    // a static member (or a collection variable): a get makes it the returned value, a set takes the last parameter pushed
    public static int VMMember(IVMExterne* piVM, string sClasse, string sMembre, int bSet)
    {
        CVMEtat clEtat = VMEtat(piVM);
        string sCle = sClasse + "." + sMembre;
        if (!s_tabClasse.Contains(sClasse)) return VMErreur(piVM, "unknown class " + sClasse);
        if (bSet == 0)
        {
            if (!clEtat.m_tabMembre.TryGetValue(sCle, out IntPtr pclValeur)) return VMErreur(piVM, "unknown member " + sCle);
            LevelSet(clEtat.m_pclRetour, LevelGetType((CSLevel*)pclValeur), LevelGet((CSLevel*)pclValeur));
            return 1;
        }
        if (clEtat.m_tabParametre.Count == 0) return VMErreur(piVM, "no value for " + sCle);
        CSLevel* pclParametre = (CSLevel*)clEtat.m_tabParametre[clEtat.m_tabParametre.Count - 1];
        if (!clEtat.m_tabMembre.ContainsKey(sCle)) clEtat.m_tabMembre[sCle] = (IntPtr)@new((uint)sizeof(CSLevel));
        LevelSet((CSLevel*)clEtat.m_tabMembre[sCle], LevelGetType(pclParametre), LevelGet(pclParametre));
        return 1;
    }
}
