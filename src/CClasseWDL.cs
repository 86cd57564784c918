using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace WL
{
    public partial class CClasseWDL
    {
        private long m_pClassInstance;

        private int m_nContext;

        static CClasseWDL()
        {
            CModuleInit.CheckInit();
        }

        public CClasseWDL()
        {
            m_nContext = 0;
        }

        public static unsafe void xThrowVMError()
        {
            ushort* pszErrorMsg = Module1.bgc(Module1.gpclAccesVM);
            Module1.arf(pszErrorMsg);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool bInitDone()
        {
            return false;
        }

        public static void InitVM(string psVM, string psWDL, int nFlags, int nLanguage)
        {
            nInitVM(psVM, psWDL, nFlags, nLanguage, null);
        }

        public static int nInitVM(string psVM, string psWDL, int nFlags, int nLanguage, string psWDP)
        {
            if (psWDP != null)
            {
                return nRunWDL(psVM, psWDL, nFlags, nLanguage, psWDP);
            }
            return nInitWDL(psVM, psWDL, nFlags, nLanguage);
        }

        public static unsafe void TermVM()
        {
            Module1.baf(Module1.gpclAccesVM);
        }

        public static unsafe void PrepareAppel()
        {
            Module1.baq(Module1.gpclAccesVM);
        }

        public static unsafe void TermineAppel()
        {
            Module1.baq(Module1.gpclAccesVM);
        }

        public void AlloueInstance(string psClasse)
        {
            AlloueInstance(0, psClasse);
        }

        public long nGetInstance()
        {
            return m_pClassInstance;
        }

        public static unsafe void AppelMethodeStatique(int nContext, ulong qwIdObjet, uint dwIdCode, int nOptions)
        {
            if (Module1.bav(Module1.gpclAccesVM, (uint)nContext, qwIdObjet, dwIdCode, nOptions) == 0)
            {
                xThrowVMError();
            }
        }

        public static void AppelMethodeStatique(ulong qwIdObjet, uint dwIdCode, int nOptions)
        {
            AppelMethodeStatique(0, qwIdObjet, dwIdCode, nOptions);
        }

        public static void GetMembreStatique(string sClasse, string sMembre)
        {
            GetMembreStatique(0, sClasse, sMembre);
        }

        public static void SetMembreStatique(string sClasse, string sMembre)
        {
            SetMembreStatique(0, sClasse, sMembre);
        }

        public static void GetVariableCollection(string sClasse, string sMembre)
        {
            GetVariableCollection(0, sClasse, sMembre);
        }

        public static void SetVariableCollection(string sClasse, string sMembre)
        {
            SetVariableCollection(0, sClasse, sMembre);
        }

        public void __dtor()
        {
            GC.SuppressFinalize(this);
        }
    }
}
