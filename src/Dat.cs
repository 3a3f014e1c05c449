/*
 * Holds a channel ID and an IO flag; Init sets the flag and clears strParam.
 */
namespace XConsole
{
    public class Dat : CtlBase
    {
        public int nChID;
        public bool bIO;
        public void Init(bool _bIO)
        {
            bIO = _bIO;
            strParam.Clear();
        }
        DatInfo datInfo = new DatInfo();
    }
}
