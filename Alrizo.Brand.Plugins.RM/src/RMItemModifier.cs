namespace Alrizo.Brand.Plugins
{
    /// <summary>
    /// Field values depend on whoever fills them in; the constructor sets nothing. The misspelled
    /// IsPreSeleted must stay as it is for any code that refers to it.
    /// </summary>
    public class RMItemModifier
    {
        public int ModifierRefNo;
        public bool IsPreSeleted;

        public RMItemModifier()
        {
        }
    }
}
