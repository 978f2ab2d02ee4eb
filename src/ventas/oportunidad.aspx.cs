/*
 * Opens FormView1 in insert mode when there is no "id" query value. Three public helpers turn
 * stored numeric codes into Spanish labels for rating, state and estimation method.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace GesWork.ventas
{
    public partial class oportunidad : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            String id = Request.QueryString["id"];
            if (id == null)
            {
                FormView1.ChangeMode(FormViewMode.Insert);
            }   
        }
        /// <summary>
        /// Codes "0" to "2" map to labels; any other value, including null, gives an empty string.
        /// </summary>
        public String asignarValoracion(String valor) {
            switch (valor)
            {
                case "0": return "Fria";
                case "1": return "Templada";
                case "2": return "Caliente";
            }
            return "";      
        }
        /// <summary>
        /// Same scheme: "0" to "2" give labels, anything else gives "".
        /// </summary>
        public String asignarEstado(String valor)
        {
            switch (valor)
            {
                case "0": return "Abierta";
                case "1": return "Ganada";
                case "2": return "Perdida";
            }
            return "";      
        }
        /// <summary>
        /// Only "0" and "1" are mapped; every other value returns "".
        /// </summary>
        public String asignarMetEst(String valor)
        {
            switch (valor)
            {
                case "0": return "Automatica";
                case "1": return "Manual"; 
            }
            return "";      
        }

    }
}
