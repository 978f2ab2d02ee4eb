/*
 * Highlights the side accordion pane for the current section by searching the full request URL for
 * a section keyword on every load of the master page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace GesWork
{
    public partial class template : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {

            //comprobar la URL y dejar marcado el accordion para la página seleccionada
            //maestros -> menu
            if (this.Request.Url.ToString().Contains("maestros"))
            {
                Accordion1.SelectedIndex = 0;
            }
            else if (this.Request.Url.ToString().Contains("actividades"))
            {
                Accordion1.SelectedIndex = 1;
            }
            else if (this.Request.Url.ToString().Contains("ventas"))
            {
                Accordion1.SelectedIndex = 2;
            }
        }
    }
}
