using System;

namespace WL
{
    public class WDObjet
    {
        public virtual ushort eGetTypeWL()
        {
            return 37;
        }

        public virtual WDObjet pclGetClone()
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public override bool Equals(object pclObject)
        {
            Type type = GetType();
            Type type2 = pclObject?.GetType();
            if (type != type2)
            {
                return false;
            }
            WDObjet wDObjet = (WDObjet)pclObject;
            return opEgal(wDObjet);
        }

        public override string ToString()
        {
            string str = this.getString();
            return str;
        }

        public virtual void setValeur(DateTime dt)
        {
            Module1.ThrowError(200019u);
        }

        public virtual unsafe void setValeur(ushort* psz)
        {
            Module1.ThrowError(200019u);
        }

        public virtual void setValeur(double d)
        {
            Module1.ThrowError(200019u);
        }

        public virtual void setValeur(bool b)
        {
            Module1.ThrowError(200019u);
        }

        public virtual void setValeur(string s)
        {
            Module1.ThrowError(200019u);
        }

        public virtual void setValeur(long _I64)
        {
            Module1.ThrowError(200019u);
        }

        public virtual void setValeur(int i)
        {
            Module1.ThrowError(200019u);
        }

        public virtual void setValeur(WDObjet pclValeur)
        {
            Module1.ThrowError(200019u);
        }

        public virtual string getString()
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual int getInt()
        {
            Module1.ThrowError(200019u);
            return 0;
        }

        public virtual long getLong()
        {
            Module1.ThrowError(200019u);
            return 0L;
        }

        public virtual double getDouble()
        {
            Module1.ThrowError(200019u);
            return 0.0;
        }

        public virtual bool getBoolean()
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual WDObjet opPlus(string strText)
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual WDObjet opPlus(double d)
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual WDObjet opPlus(bool b)
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual WDObjet opPlus(long _I64)
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual WDObjet opPlus(int i)
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual WDObjet opPlus(WDObjet pclValeur)
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual WDObjet opMoins(string strText)
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual WDObjet opMoins(double d)
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual WDObjet opMoins(bool b)
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual WDObjet opMoins(long _I64)
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual WDObjet opMoins(int i)
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual WDObjet opMoins(WDObjet pclValeur)
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual WDObjet opMult(string strText)
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual WDObjet opMult(double d)
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual WDObjet opMult(bool b)
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual WDObjet opMult(long _I64)
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual WDObjet opMult(int i)
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual WDObjet opMult(WDObjet pclValeur)
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual WDObjet opDiv(double d)
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual WDObjet opDiv(bool b)
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual WDObjet opDiv(string strText)
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual WDObjet opDiv(long _I64)
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual WDObjet opDiv(int i)
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual WDObjet opDiv(WDObjet pclValeur)
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual bool opSup(double d)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opSup(bool b)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opSup(string strText)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opSup(long _I64)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opSup(int i)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opSup(WDObjet pclValeur)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opSupEgal(double d)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opSupEgal(bool b)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opSupEgal(string strText)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opSupEgal(long _I64)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opSupEgal(int i)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opSupEgal(WDObjet pclValeur)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opInf(double d)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opInf(bool b)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opInf(string strText)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opInf(long _I64)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opInf(int i)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opInf(WDObjet pclValeur)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opInfEgal(double d)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opInfEgal(bool b)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opInfEgal(string strText)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opInfEgal(long _I64)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opInfEgal(int i)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opInfEgal(WDObjet pclValeur)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opEgal(double d)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opEgal(bool b)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opEgal(string strText)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opEgal(long _I64)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opEgal(int i)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opEgal(WDObjet pclValeur)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opDiff(double d)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opDiff(bool b)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opDiff(string strText)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opDiff(long _I64)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opDiff(int i)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opDiff(WDObjet pclValeur)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual WDObjet opInc()
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual WDObjet opDec()
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual WDObjet opMoinsUnaire()
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual WDObjet opMod(double d)
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual WDObjet opMod(bool b)
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual WDObjet opMod(string strText)
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual WDObjet opMod(long _I64)
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual WDObjet opMod(int i)
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual WDObjet opMod(WDObjet pclValeur)
        {
            Module1.ThrowError(200019u);
            return null;
        }

        public virtual bool opCommencePar(double d)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opCommencePar(bool b)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opCommencePar(string strText)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opCommencePar(long _I64)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opCommencePar(int i)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opCommencePar(WDObjet pclValeur)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opEgalSouple(double d)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opEgalSouple(bool b)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opEgalSouple(string strText)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opEgalSouple(long _I64)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opEgalSouple(int i)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opEgalSouple(WDObjet pclValeur)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opEgalTresSouple(double d)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opEgalTresSouple(bool b)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opEgalTresSouple(string strText)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opEgalTresSouple(long _I64)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opEgalTresSouple(int i)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public virtual bool opEgalTresSouple(WDObjet pclValeur)
        {
            Module1.ThrowError(200019u);
            return false;
        }

        public unsafe virtual CAny* _pclGetInternalValue()
        {
            Module1.ThrowError(200019u);
            return null;
        }
    }
}
