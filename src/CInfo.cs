/*
 * Declares an empty CtlBase subclass whose constructor adds no setup.
 */
using System.Windows.Forms;

namespace XConsole
{
    public class CInfo : CtlBase
    {

        public CInfo()
        {
        }

    }
}
