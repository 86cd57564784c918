// Stand-in for the native library that wd180net1 was linked with: its string classes (CTString, CWideString, CAnsiString),
// buffer array (CTableauDeBuffer), error (CXError), date-time (CDateTimeBase/CDateTime), reference
// count (CAddRefRelease) and WL array (CWLCommunArray). Memory comes from @new/delete (Memory.cs).
using System;
using System.Runtime.InteropServices;

struct CTString { public int m_pszBuffer; }
struct CWideString { public CTString m_sTexte; }
struct CAnsiString { public int m_pszBuffer; }
struct CXError { public CTString m_sMessage; }

[StructLayout(LayoutKind.Explicit, Size = 28)]
struct CTableauDeBuffer
{
    [FieldOffset(4)] public int m_nTailleElement;
    [FieldOffset(8)] public int m_nNbElement;
    [FieldOffset(12)] public int m_nNbAlloue;
    [FieldOffset(24)] public int m_pBuffer;
}

struct CDateTimeBase { public short m_nAnnee; public byte m_nMois, m_nJour, m_nHeure, m_nMinute, m_nSeconde; public short m_nMilliSeconde; }
struct CDateTime { public CDateTimeBase m_clBase; }
struct _SYSTEMTIME { public ushort wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds; }

// +0 the count, +4 the handle of what the last release runs (the object's destruction)
struct CAddRefRelease { public int m_nRef; public int m_hDetruit; }

// a WL array: its dimensions and its elements, one level each, the first dimension varying fastest
unsafe struct CWLCommunArray { public int m_nNbDimension; public fixed int m_tabDimension[10]; public int m_pclElement; }

unsafe partial class Module1
{
    static ushort* s_pszVide;

    [System.Runtime.CompilerServices.SpecialName]
    public static CTString* StringConstruct(CTString* s)
    {
        s->m_pszBuffer = 0;
        return s;
    }

    public static void StringDestruct(CTString* s)
    {
        delete((void*)s->m_pszBuffer);
        s->m_pszBuffer = 0;
    }

    public static ushort* StringGet(CTString* s)
    {
        if (s->m_pszBuffer != 0) return (ushort*)s->m_pszBuffer;
        if (s_pszVide == null) s_pszVide = (ushort*)@new(2);
        return s_pszVide;
    }

    public static ushort* StringBuffer(CTString* s) => (ushort*)s->m_pszBuffer;

    public static int StringIsEmpty(CTString* s) => (s->m_pszBuffer == 0 || *(ushort*)s->m_pszBuffer == 0) ? 1 : 0;

    public static void StringAssign(CTString* s, ushort* psz)
    {
        int nLongueur = 0;
        if (psz != null) while (psz[nLongueur] != 0) nLongueur++;
        ushort* pszNouveau = (ushort*)@new((uint)(nLongueur + 1) * 2);
        for (int i = 0; i < nLongueur; i++) pszNouveau[i] = psz[i];
        pszNouveau[nLongueur] = 0;
        delete((void*)s->m_pszBuffer);
        s->m_pszBuffer = (int)pszNouveau;
    }

    public static int StringFind(CTString* s, int nCaractere)
    {
        ushort* psz = StringGet(s);
        for (int i = 0; psz[i] != 0; i++)
            if (psz[i] == nCaractere) return i;
        return -1;
    }

    public static int WideStringAssign(CWideString* p0, ushort* p1)
    {
        StringAssign(&p0->m_sTexte, p1);
        return 1;
    }

    public static int WideStringIsEmpty(CWideString* p0) => StringIsEmpty(&p0->m_sTexte);

    public static ushort* WideStringGet(CWideString* p0) => StringGet(&p0->m_sTexte);

    [System.Runtime.CompilerServices.SpecialName]
    public static CTableauDeBuffer* BufferArrayConstruct(CTableauDeBuffer* tab, int nTailleElement)
    {
        *tab = default;
        tab->m_nTailleElement = nTailleElement;
        return tab;
    }

    public static int BufferArrayCount(CTableauDeBuffer* tab) => tab->m_nNbElement;

    public static void BufferArrayAdd(CTableauDeBuffer* tab, void* pElement) => BufferArrayAddRange(tab, pElement, 1);

    public static void BufferArrayAddRange(CTableauDeBuffer* tab, void* pElement, int nNombreElement)
    {
        if (tab->m_nNbElement + nNombreElement > tab->m_nNbAlloue)
        {
            int nNbAlloue = Math.Max(8, 2 * (tab->m_nNbElement + nNombreElement));
            byte* pBuffer = (byte*)@new((uint)(nNbAlloue * tab->m_nTailleElement));
            Buffer.MemoryCopy((void*)tab->m_pBuffer, pBuffer, tab->m_nNbElement * tab->m_nTailleElement, tab->m_nNbElement * tab->m_nTailleElement);
            delete((void*)tab->m_pBuffer);
            tab->m_pBuffer = (int)pBuffer;
            tab->m_nNbAlloue = nNbAlloue;
        }
        int nTaille = nNombreElement * tab->m_nTailleElement;
        Buffer.MemoryCopy(pElement, (byte*)tab->m_pBuffer + tab->m_nNbElement * tab->m_nTailleElement, nTaille, nTaille);
        tab->m_nNbElement += nNombreElement;
    }

    public static void BufferArrayRemoveAll(CTableauDeBuffer* tab) => tab->m_nNbElement = 0;

    public static void BufferArrayDestruct(CTableauDeBuffer* tab)
    {
        delete((void*)tab->m_pBuffer);
        *tab = default;
    }

    public static void ErrorReset(CXError* pclErreur) => StringDestruct(&pclErreur->m_sMessage);

    public static string ErrorMessage(CXError* pclErreur) => ToManagedString(StringGet(&pclErreur->m_sMessage));

    public static void DateTimeReset(CDateTimeBase* p0) => *p0 = default;
    public static int DateTimeSetYear(CDateTimeBase* p0, int p1) => p0->m_nAnnee = (short)p1;
    public static int DateTimeSetMonth(CDateTimeBase* p0, int p1) => p0->m_nMois = (byte)p1;
    public static int DateTimeSetDay(CDateTimeBase* p0, int p1) => p0->m_nJour = (byte)p1;
    public static int DateTimeSetHour(CDateTimeBase* p0, int p1) => p0->m_nHeure = (byte)p1;
    public static int DateTimeSetMinute(CDateTimeBase* p0, int p1) => p0->m_nMinute = (byte)p1;
    public static int DateTimeSetSecond(CDateTimeBase* p0, int p1) => p0->m_nSeconde = (byte)p1;
    public static int DateTimeSetMillisecond(CDateTimeBase* p0, int p1) => p0->m_nMilliSeconde = (short)p1;
    public static int DateTimeGetYear(CDateTimeBase* p0) => p0->m_nAnnee;
    public static int DateTimeGetMonth(CDateTimeBase* p0) => p0->m_nMois;
    public static int DateTimeGetDay(CDateTimeBase* p0) => p0->m_nJour;
    public static int DateTimeGetHour(CDateTimeBase* p0) => p0->m_nHeure;
    public static int DateTimeGetMinute(CDateTimeBase* p0) => p0->m_nMinute;
    public static int DateTimeGetSecond(CDateTimeBase* p0) => p0->m_nSeconde;
    public static int DateTimeGetMillisecond(CDateTimeBase* p0) => p0->m_nMilliSeconde;

    [System.Runtime.CompilerServices.SpecialName]
    public static CAddRefRelease* AddRefReleaseConstruct(CAddRefRelease* p, Action pfnDetruit)
    {
        p->m_nRef = 1;
        p->m_hDetruit = GCHandle.ToIntPtr(GCHandle.Alloc(pfnDetruit)).ToInt32();
        return p;
    }

    public static void AddRefReleaseAddRef(CAddRefRelease* p) => p->m_nRef++;

    public static int AddRefReleaseRelease(CAddRefRelease* p)
    {
        int nRef = --p->m_nRef;
        if (nRef == 0)
        {
            GCHandle handle = GCHandle.FromIntPtr(new IntPtr(p->m_hDetruit));
            Action pfnDetruit = (Action)handle.Target;
            handle.Free();
            pfnDetruit();
        }
        return nRef;
    }

    public static int CommunArrayDimensionCount(CWLCommunArray* p0) => p0->m_nNbDimension;

    public static int* CommunArrayDimensions(CWLCommunArray* p0) => p0->m_tabDimension;

    // the level at the 1-based position tabPos (one index a dimension)
    public static CSLevel* CommunArrayElement(CWLCommunArray* p0, int* tabPos)
    {
        int nIndice = 0;
        for (int nDim = p0->m_nNbDimension - 1; nDim >= 0; nDim--)
            nIndice = nIndice * p0->m_tabDimension[nDim] + tabPos[nDim] - 1;
        return (CSLevel*)p0->m_pclElement + nIndice;
    }
}
