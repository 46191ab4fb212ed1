namespace BmuEdit
{
    public class Common
    {
        public enum eBmuCurveSel { eFixed, eVariable };

        public enum eDecPtType { eLiteral, eItem };

        // operating context, how a BmuItem interacts with the device
        // Operating context eNone must never really happen, since it 
        // is only as a basis for the case of systems where the item has not
        // be "plugged" into them
        public enum eItemContext { eNone, eOffline, eOnline, eEditor };

        // an item's security level.
        // if number is lower, higher, more encompassing security
        public enum eSecLevel
        {
            //originally in BMU
            N, O, T, oT, E, oE, F,
            //added later to communicate off BMU
            RO
        }

        // a switchable item's switch setting
        public enum eSwitchSetting { eNotReq, eSetToVariable, eSetToFixed };

        // Whitespace characters
        public char[] whiteSpace;
        public Common()
        {
            whiteSpace = new char[]{' ', '\t', '\r', '\n' };
        }
    }
}
