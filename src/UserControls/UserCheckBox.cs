using System.Windows.Forms;

namespace GarvoVel.UserControls
{
    /// <summary>
    /// Check box that never draws the dotted focus rectangle, even with keyboard focus.
    /// </summary>
    class UserCheckBox : CheckBox
    {
        protected override bool ShowFocusCues
        {
            get { return false; }
        }
    }
}
