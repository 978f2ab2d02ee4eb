/*
 * Shows a company record and its address. With no "id" query value, FormView1 opens in insert
 * mode. fvAdress is bound only on the first request, and the new-address button shows only while
 * it has no item. The owner textbox is filled with the user name, and nuevaDireccion puts fvAdress
 * into insert mode.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace GesWork.maestros
{
    public partial class empresa : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            String id = Request.QueryString["id"];
            if (id == null)
            {
                FormView1.ChangeMode(FormViewMode.Insert);
            }
            //control de direcciones
            if (!IsPostBack)
                fvAdress.DataBind();
            // This runs on every request, including postbacks, using the item count from the
            // latest binding.
            if (fvAdress.DataItemCount == 0)
            {
                btnNewAddres.Visible = true;
            }
            else
            {
                btnNewAddres.Visible = false;
            }

            try
            {
                // FindControl returns null when the current template has no such textbox. Any
                // exception here is ignored.
                TextBox eid = (TextBox)FormView1.FindControl("IdOwnerUserTextBox");
                if (eid != null)
                {
                    eid.Text = User.Identity.Name;
                }
            }
            catch (Exception)
            { 
            
            }
	}
        protected void nuevaDireccion(object sender, ImageClickEventArgs e)
        {
            fvAdress.ChangeMode(FormViewMode.Insert);
        }
        
    }
}
