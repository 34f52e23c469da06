namespace Alrizo.Brand.Plugins
{
    /// <summary>
    /// Field values depend on whoever fills them in; the constructor sets nothing.
    /// </summary>
    public class RMItemModifier
    {
        public int ModifierRefNo;
        public bool IsPreSelected;

        public RMItemModifier()
        {
        }
    }
}
