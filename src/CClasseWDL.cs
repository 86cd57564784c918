/*
 * Wraps one process-wide VM handle, Module1.gpclAccesVM, which nRunWDL sets and every other member
 * reads. A call runs in a fixed order. PrepareAppel clears the parameter list, AddParam pushes
 * converted arguments, and AppelMethodeStatique or a CWDDelegateWL call runs the code.
 * pGetReturnedValue then converts the result and TermineAppel clears the parameters again. Any VM
 * call that reports zero becomes a managed exception carrying the VM's error text.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace WL
{
    public partial class CClasseWDL
    {
        /// <summary>
        /// Pointer to the VM-side instance from VMAllocateInstance; it is zero until AlloueInstance
        /// succeeds, and AlloueInstance throws if it stays zero.
        /// </summary>
        private long m_pClassInstance;

        private int m_nContext;

        /// <summary>
        /// Touching CModuleInit makes its static constructor, which clears the VM pointer, run
        /// before any member of this class can reach the VM.
        /// </summary>
        static CClasseWDL()
        {
            CModuleInit.CheckInit();
        }

        public CClasseWDL()
        {
            m_nContext = 0;
        }

        /// <summary>
        /// Reads the VM's current error text and hands it to Module1.ThrowError, which always
        /// throws, so this method never returns normally.
        /// </summary>
        public static unsafe void xThrowVMError()
        {
            ushort* pszErrorMsg = Module1.VMErrorMessage(Module1.gpclAccesVM);
            Module1.ThrowError(pszErrorMsg);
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

        /// <summary>
        /// A non-null psWDP goes to nRunWDL directly; otherwise nInitWDL calls nRunWDL with null,
        /// so both paths end in the same VMStart call.
        /// </summary>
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
            Module1.VMStop(Module1.gpclAccesVM);
        }

        public static unsafe void PrepareAppel()
        {
            Module1.VMClearParameters(Module1.gpclAccesVM);
        }

        public static unsafe void TermineAppel()
        {
            Module1.VMClearParameters(Module1.gpclAccesVM);
        }

        public void AlloueInstance(string psClasse)
        {
            AlloueInstance(0, psClasse);
        }

        public long nGetInstance()
        {
            return m_pClassInstance;
        }

        /// <summary>
        /// The arguments must already have been pushed with AddParam after PrepareAppel; a zero
        /// result from VMCallProcedure throws the VM error text.
        /// </summary>
        public static unsafe void AppelMethodeStatique(int nContext, ulong qwIdObjet, uint dwIdCode, int nOptions)
        {
            if (Module1.VMCallProcedure(Module1.gpclAccesVM, (uint)nContext, qwIdObjet, dwIdCode, nOptions) == 0)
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

        public static unsafe int nInitWDL(string psVM, string psWDL, int nFlags, int nLanguage)
        {
            return nRunWDL(psVM, psWDL, nFlags, nLanguage, null);
        }

        public static unsafe int nRunWDL(string psVM, string psWDL, int nFlags, int nLanguage, string psWDP)
        {
            IVMExterne* piVM;
            // The pointer is stored globally before the result is checked, because xThrowVMError
            // reads the error message through gpclAccesVM.
            int nResult = Module1.VMStart(&piVM, psVM, psWDL, psWDP);
            Module1.gpclAccesVM = piVM;
            if (nResult == 0)
            {
                xThrowVMError();
            }
            return nResult;
        }

        public unsafe void AlloueInstance(int nContext, string psClasse)
        {
            m_nContext = nContext;
            m_pClassInstance = Module1.VMAllocateInstance(Module1.gpclAccesVM, nContext, psClasse);
            if (m_pClassInstance == 0)
            {
                xThrowVMError();
            }
        }

        public static unsafe void AddParam(object oVal)
        {
            // VMAddParameter appends a slot that ConvertObjectToLevel fills in place; a null value
            // is described as typeof(object) so the conversion reaches its null branch instead of
            // returning the no-type code 72.
            CSLevel* pclNiveau = Module1.VMAddParameter(Module1.gpclAccesVM);
            ushort nType = Module1.ConvertObjectToLevel(oVal, oVal == null ? typeof(object) : oVal.GetType(), Module1.gpclAccesVM, Module1.VMError(Module1.gpclAccesVM), pclNiveau, &pclNiveau->m_bSpecial);
            Module1.SetCommonType(&pclNiveau->m_clTypeCommun, nType);
        }

        public static unsafe object pGetReturnedValue(Type pType)
        {
            object oVal = null;
            STOperationDotNet stOperation = new STOperationDotNet { m_piVM = (int)Module1.gpclAccesVM, m_pclErreur = (int)Module1.VMError(Module1.gpclAccesVM) };
            // Zero from ExtractArgument throws the VM error; otherwise the value converted to
            // pType, possibly null, is returned.
            if (Module1.ExtractArgument(ref oVal, Module1.VMReturnedValue(Module1.gpclAccesVM), pType, &stOperation) == 0)
            {
                xThrowVMError();
            }
            return oVal;
        }

        /// <summary>
        /// nContext is not passed on; the final 0 asks VMMember for a read, and the Set variants
        /// pass 1 for a write.
        /// </summary>
        public static void GetMembreStatique(int nContext, string sClasse, string sMembre)
        {
            xMembre(sClasse, sMembre, 0);
        }

        public static void SetMembreStatique(int nContext, string sClasse, string sMembre)
        {
            xMembre(sClasse, sMembre, 1);
        }

        public static void GetVariableCollection(int nContext, string sCollection, string sVariable)
        {
            xMembre(sCollection, sVariable, 0);
        }

        public static void SetVariableCollection(int nContext, string sCollection, string sVariable)
        {
            xMembre(sCollection, sVariable, 1);
        }

        private static unsafe void xMembre(string sClasse, string sMembre, int bSet)
        {
            if (Module1.VMMember(Module1.gpclAccesVM, sClasse, sMembre, bSet) == 0)
            {
                xThrowVMError();
            }
        }
    }
}
