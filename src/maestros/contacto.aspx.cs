/*
 * Contact page that edits a contact in FormView1 and its address in fvAdress. With no id in the
 * query string, the contact form opens for insertion. The new-address button shows only while
 * fvAdress holds no record.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using Heckel.EasyTools.Diagramming;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Web;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace GesWork.maestros
{
    public partial class contacto : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string id = Request.QueryString["id"];   
                if(id == null)
                {
                    FormView1.ChangeMode(FormViewMode.Insert);
                }

                // Binding only on the first request keeps the address form's posted state on
                // postbacks.
                if (!IsPostBack)
                    fvAdress.DataBind();
                if(fvAdress.DataItemCount == 0)
                {
                    btnNewAddres.Visible = true;
                }
                else
                {
                    btnNewAddres.Visible = false;
                }
        }

        protected void nuevaDireccion(object sender, ImageClickEventArgs e)
        {
            // Switching to Insert shows the empty address template.
            fvAdress.ChangeMode(FormViewMode.Insert);
        }
    }
}
