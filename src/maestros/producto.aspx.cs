/*
 * Switches the page's FormView to insert mode when the request has no id query string value.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace GesWork.maestros {
    public class producto : System.Web.UI.Page {
        protected FormView FormView1;
        protected SqlDataSource dsProductos;

        protected void Page_Load(object sender, EventArgs e) {
            string id = Request.QueryString["id"];
            // When id is present, the FormView keeps its declared default mode, so only a request
            // with no id opens the insert form.
            if (id == null) {
                FormView1.ChangeMode(FormViewMode.Insert);
            }
        }
    }
}
