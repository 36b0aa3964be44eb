using System.Windows.Forms;
using GarvoVel.Properties;

namespace GarvoVel.UserControls
{
    class UserButton:Button
    {
        protected override bool ShowFocusCues
        {
            get
            {
                return false;
            }
        }
    }
}
