/*
 * Code-behind for a single activity view built on FormView1 and dsActividades, keyed by the id
 * query-string value. On first load it reveals one of three relation labels according to the
 * activity's owner type code and clears the parent-activity toggle kept in Session["idparent"].
 * The two TipoRelacion handlers rebind the related-record dropdown to one of three data sources
 * chosen by the same 0/1/2 code. Edit redirects to the edit page, delete removes the row and
 * returns to the active list, and the parent-activity handler switches a link between the raw
 * parent id and its dated subject, using the session key as toggle state.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace GesWork.actividades
{
    public partial class actividadPupPop : System.Web.UI.Page
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            // Without an id in the query string the page skips all of this setup, so no relation
            // label is made visible here.
            String id = Request.QueryString["id"];
            if (id != null)
            {
                try
                {
                    
                    // Runs only on the first request, so postbacks do not reset the toggle state
                    // cleared below.
                    if (!Page.IsPostBack)
                    {
                        //ocultar combos relaciones no permitidas
                        Label IDToUserEnterpriseLabel = (Label)FormView1.Row.FindControl("IDToUserLabelEnterprise");
                        Label IDToUserContactLabel = (Label)FormView1.Row.FindControl("IDToUserLabelContact");
                        Label IDToUserOportunityLabel = (Label)FormView1.Row.FindControl("IDToUserLabelOportunity");
                        Label OwnerByTypeLabel = (Label)FormView1.Row.FindControl("OwnerByTypeLabel");

                      
                        // Owner type codes: 0 shows the opportunity label, 1 the enterprise label,
                        // 2 the contact label; any other value makes none of them visible here.
                        if (OwnerByTypeLabel.Text == "0")
                            IDToUserOportunityLabel.Visible = true;
                        else if (OwnerByTypeLabel.Text == "1")
			  IDToUserEnterpriseLabel.Visible = true;
                        else if (OwnerByTypeLabel.Text == "2")
                            IDToUserContactLabel.Visible = true;

                        // Clearing the key puts mostrarActividadPadre_Click into its first state,
                        // so the first click after loading looks up the parent's subject.
                        Session["idparent"] = null;
                    }
                }
                catch (Exception ex)
                {
                    Response.Write(ex.Message);
                }
            }

        }
        protected void TipoRelacion(object sender, EventArgs e)
        {
            try
            {
                DropDownList ctrOwnerByType = (DropDownList)FormView1.Row.FindControl("cmbOwnerByType");
                DropDownList ctrIDToUser = (DropDownList)FormView1.Row.FindControl("cmbIDToUser");
                // Same 0/1/2 codes as in Page_Load; for any other value DataSourceID keeps its
                // earlier setting before the rebind.
                if (ctrOwnerByType.SelectedValue == "0")
                {
                    ctrIDToUser.DataSourceID = "dsOportunity";
                }
                else if (ctrOwnerByType.SelectedValue == "1")
                {
                    ctrIDToUser.DataSourceID = "dsEnterprise";
                }
                else if (ctrOwnerByType.SelectedValue == "2")
                {
                    ctrIDToUser.DataSourceID = "dsContact";
                }
                ctrIDToUser.DataBind();
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }
        }
         protected void TipoRelacionInsert(object sender, EventArgs e)
        {
            try
            {
                DropDownList ctrOwnerByType = (DropDownList)FormView1.Row.FindControl("cmbOwnerByTypeIns");
                DropDownList ctrIDToUser = (DropDownList)FormView1.Row.FindControl("CmbIDToUserIns");
                if (ctrOwnerByType.SelectedValue == "0")
                {
                    ctrIDToUser.DataSourceID = "dsOportunityIns";
                }
                else if (ctrOwnerByType.SelectedValue == "1")
                {
                    ctrIDToUser.DataSourceID = "dsEnterpriseIns";
                }
                else if (ctrOwnerByType.SelectedValue == "2")
                {
                    ctrIDToUser.DataSourceID = "dsContactIns";
                }
                // Writes the insert parameters' default values to the ASP.NET trace; these lines
                // do not change the data source or the binding.
                Trace.Write("OWNER: " +  dsActividades.InsertParameters["owner"].DefaultValue);
                Trace.Write("OwnerByType: " + dsActividades.InsertParameters["OwnerByType"].DefaultValue);
                Trace.Write("IDToUser: " + dsActividades.InsertParameters["IDToUser"].DefaultValue);
                Trace.Write("Subject: " + dsActividades.InsertParameters["Subject"].DefaultValue);
                Trace.Write("MSG_Text: " + dsActividades.InsertParameters["MSG_Text"].DefaultValue);
                Trace.Write("StartDate: " + dsActividades.InsertParameters["StartDate"].DefaultValue);

                ctrIDToUser.DataBind();
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }
        }
        protected void EditButton_Click(object sender, EventArgs e)
        {
            try
            {
                String id = Request.QueryString["id"];
                dsActividades.DeleteParameters["original_ID"].DefaultValue = id;
                Response.Redirect("editar.aspx?id=" + id);

            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }
        }
        protected void DeleteButton_Click(object sender, EventArgs e)
        {
            try
            {
                String id = Request.QueryString["id"];
                dsActividades.DeleteParameters["original_ID"].DefaultValue = id;
                dsActividades.Delete();
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
                // Returning here leaves the error message on the page instead of redirecting after
                // a failed delete.
                return;
            }
            Response.Redirect("activas.aspx");
        }

        /// <summary>
        /// Visualización de una actividad padre si la hubiera.
        /// TEXTO: Actividad padre
        /// TEXTO: Act. padre:      (fecha) nombre activ. padre
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void mostrarActividadPadre_Click(object sender, EventArgs e)
        {
            //obtengo el texto mostrado (en caso de mostrarse el texto puro, obtengo el padre)
            String idPadre = (String)Session["idparent"];
            // A null session value means the link currently shows the raw parent id: that id is
            // stored, then the text is replaced by the looked-up subject. Otherwise the stored id
            // is written back and the key cleared, so successive clicks alternate between the two
            // texts.
            if (idPadre == null){
                
                idPadre = ((LinkButton)FormView1.FindControl("ACC_IDParentActivityLabel")).Text;
                Session["idparent"] = idPadre;


                // Creamos la conexión
                SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["gesworkConnectionString"].ConnectionString);
                // Creamos el adaptador a la base de datos
                SqlDataAdapter myCommand = new SqlDataAdapter("SELECT [ID],  CASE  WHEN [StartDate] is NULL THEN '' ELSE '('+convert(varchar(20),[StartDate],103)+') '  end + [Subject] AS Subject FROM [Activity] WHERE id=@id  ORDER by [StartDate] DESC", myConnection);
                // The query prefixes the subject with the start date in style 103 (day/month/year)
                // inside parentheses, or with nothing when StartDate is null; the parameter
                // carries the id text read from the link.
                myCommand.SelectCommand.Parameters.AddWithValue("@id", idPadre);
                // Creamos la instancia del DataSet

                DataSet ds = new DataSet();
                myCommand.Fill(ds, "Activity");

                // If no row matches, the link keeps showing the raw id; if several rows came back,
                // the last one's subject would be shown.
                foreach (DataRow dr in ds.Tables["Activity"].Rows)
                {
                    ((LinkButton)FormView1.FindControl("ACC_IDParentActivityLabel")).Text = dr["subject"].ToString();
                }

                // Fill opens and closes the connection itself when it starts closed, so no
                // explicit open or close appears here.
                myCommand.Dispose();
                ds.Dispose();


            }
            else{
                ((LinkButton)FormView1.FindControl("ACC_IDParentActivityLabel")).Text = idPadre;                
                Session["idparent"] = null;
            
            }

        }
    }

}
