// Plain stand-in for the Flash player's ActiveX control (AxShockwaveFlashObjects.AxShockwaveFlash):
// no Flash player can be had, so the control shows the movie's path instead of playing it.
using System.ComponentModel;
using System.Windows.Forms;

namespace AxShockwaveFlashObjects
{
    public class AxShockwaveFlash : Label
    {
        private string movie;

        [DefaultValue(null)]
        public string Movie
        {
            get { return movie; }
            set { movie = value; Text = "Flash: " + value; }
        }
    }
}
