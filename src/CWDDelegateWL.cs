/*
 * Binds a VM object and method pair to .NET events. AttachWL stores the two ids, and
 * AddHandlerToEvent finds an event by name and attaches the delegate a subclass returns from
 * GetDelegate. When the event fires, ExecuteDelegateEvents pushes the sender and arguments and
 * runs the VM method through the shared CClasseWDL call sequence.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace WL
{
    public class CWDDelegateWL
    {
        private IntPtr m_nObjectID;

        private IntPtr m_nMethodID;

        public void AttachWL(IntPtr nObjectID, IntPtr nMethodID)
        {
            m_nObjectID = nObjectID;
            m_nMethodID = nMethodID;
        }

        public void AddHandlerToEvent(object EventSource, string sEvent)
        {
            EventInfo eventInfo = null;
            object obj = null;
            Type type = EventSource.GetType();
            if (type != null)
            {
                eventInfo = type.GetEvent(sEvent);
                if (eventInfo == null)
                {
                    return;
                }

                // The base GetDelegate returns null, so without an override nothing is attached
                // and the method returns silently, as it does for an unknown event name.
                obj = GetDelegate();
                if (obj == null)
                {
                    return;
                }
                eventInfo.AddEventHandler(EventSource, (Delegate)obj);
            }
        }

        public virtual object GetDelegate()
        {
            return null;
        }

        static CWDDelegateWL()
        {
            CModuleInit.CheckInit();
        }

        protected void PrepareAppel(int nNbrParam)
        {
            CClasseWDL.PrepareAppel();
        }

        protected void AddParam(object oVal)
        {
            CClasseWDL.AddParam(oVal);
        }

        protected unsafe object ExecuteDelegate(Type pType)
        {
            object result = null;
            // The stored ids are narrowed with ToInt32 and cast to uint; if the call fails, the
            // parameters stay pushed until the next PrepareAppel clears them.
            if (Module1.VMCallMethod(Module1.gpclAccesVM, (uint)m_nObjectID.ToInt32(), (uint)m_nMethodID.ToInt32()) == 0)
            {
                CClasseWDL.xThrowVMError();
            }
            result = CClasseWDL.pGetReturnedValue(pType);
            CClasseWDL.TermineAppel();
            return result;
        }

        protected void ExecuteDelegateEvents(object src, EventArgs args)
        {
            PrepareAppel(2);
            AddParam(src);
            AddParam(args);
            // A null Type is passed on to ExtractArgument, and the converted return value is
            // discarded.
            ExecuteDelegate(null);
        }
    }
}
