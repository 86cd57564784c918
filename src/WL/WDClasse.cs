namespace WL
{
    public class WDClasse : WDObjet
    {
        public override ushort eGetTypeWL()
        {
            return 37;
        }

        public override WDObjet pclGetClone()
        {
            return null;
        }
    }
}
