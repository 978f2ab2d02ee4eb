/*
 * Shows one activity record, picked by the "id" query string, in a form view bound to a SQL data
 * source. On first load it shows one of three owner labels based on the owner-type code. The two
 * list handlers use the same codes 0, 1 and 2 to rebind the target-user list to a matching data
 * source. Edit redirects to the edit page, and delete removes the row and then returns to the list
 * page. The parent-activity link switches between the parent's id and its dated subject, and the
 * "idparent" session key holds the id between clicks.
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

namespace GesWork.maestros {
    public class actividad : System.Web.UI.Page {
        protected FormView FormView1;
        protected SqlDataSource dsActividades;

        /// <summary>
        /// Does nothing when the query has no id. On the first request only, the owner-type label
        /// text picks which label to show: "0" opportunity, "1" enterprise, "2" contact. Any other
        /// value leaves all three as the markup set them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e) {
            string id = Request.QueryString["id"];
            if (id == null)
                return;
            try {
                if (!this.Page.IsPostBack) {
                    Label lblContact = (Label)FormView1.Row.FindControl("IDToUserLabelContact");
                    Label lblEntreprise = (Label)FormView1.Row.FindControl("IDToUserLabelEnterprise");
                    Label lblOportunity = (Label)FormView1.Row.FindControl("IDToUserLabelOportunity");
                    Label lblType = (Label)FormView1.Row.FindControl("OwnerByTypeLabel");
                    if (lblType.Text == "0")
                        lblOportunity.Visible = true;
                    else if (lblType.Text == "1")
                        lblEntreprise.Visible = true;
                    else if (lblType.Text == "2")
                        lblContact.Visible = true;

                    // Clearing this means the first parent-link click after a fresh load runs the
                    // subject query instead of restoring an id.
                    Session["idparent"] = null;
                }
            } catch (Exception e1) {
                // Errors are written into the page output rather than thrown to the caller.
                Response.Write(e1.Message);
            }
        }

        /// <summary>
        /// Runs when the edit template's owner-type list changes. Code "0" maps to opportunities,
        /// "1" to enterprises and "2" to contacts. Any other value keeps the current data source,
        /// and DataBind still runs.
        /// </summary>
        protected void TipoRelacion(object sender, EventArgs e) {
            try {
                DropDownList cmbOwnerType = (DropDownList)FormView1.Row.FindControl("cmbOwnerByType");
                DropDownList cmbIDToUser = (DropDownList)FormView1.Row.FindControl("cmbIDToUser");
                if (cmbOwnerType.SelectedValue == "0") {
                    cmbIDToUser.DataSourceID = "dsOportunity";
                } else if (cmbOwnerType.SelectedValue == "1") {
                    cmbIDToUser.DataSourceID = "dsEnterprise";
                } else if (cmbOwnerType.SelectedValue == "2") {
                    cmbIDToUser.DataSourceID = "dsContact";
                }
                cmbIDToUser.DataBind();
            } catch (Exception e1) {
                Response.Write(e1.Message);
            }
        }

        /// <summary>
        /// Same mapping as TipoRelacion, but for the insert template's controls and the "Ins" data
        /// sources.
        /// </summary>
        protected void TipoRelacionInsert(object sender, EventArgs e) {
            try {
                DropDownList cmbOwnerType = (DropDownList)FormView1.Row.FindControl("cmbOwnerByTypeIns");
                DropDownList cmbIDToUser = (DropDownList)FormView1.Row.FindControl("CmbIDToUserIns");
                if (cmbOwnerType.SelectedValue == "0") {
                    cmbIDToUser.DataSourceID = "dsOportunityIns";
                } else if (cmbOwnerType.SelectedValue == "1") {
                    cmbIDToUser.DataSourceID = "dsEnterpriseIns";
                } else if (cmbOwnerType.SelectedValue == "2") {
                    cmbIDToUser.DataSourceID = "dsContactIns";
                }

                // Writes the current insert parameter defaults to the page trace before rebinding.
                // If a parameter name is missing, the exception is caught below and the list is
                // not rebound.
                Trace.Write("OWNER: " + dsActividades.InsertParameters["owner"].DefaultValue);
                Trace.Write("OwnerByType: " + dsActividades.InsertParameters["OwnerByType"].DefaultValue);
                Trace.Write("IDToUser: " + dsActividades.InsertParameters["IDToUser"].DefaultValue);
                Trace.Write("Subject: " + dsActividades.InsertParameters["Subject"].DefaultValue);
                Trace.Write("MSG_Text: " + dsActividades.InsertParameters["MSG_Text"].DefaultValue);
                Trace.Write("StartDate: " + dsActividades.InsertParameters["StartDate"].DefaultValue);

                cmbIDToUser.DataBind();
            } catch (Exception e1) {
                Response.Write(e1.Message);
            }
        }

        protected void EditButton_Click(object sender, EventArgs e) {
            try {
                string id = Request.QueryString["id"];

                // Sets the delete key to the query id, then redirects to the edit page with the
                // same id.
                dsActividades.DeleteParameters["original_ID"].DefaultValue = id;
                Response.Redirect("editar.aspx?id=" + id);
            } catch (Exception e1) {
                Response.Write(e1.Message);
            }
        }

        protected void DeleteButton_Click(object sender, EventArgs e) {
            try {
                string id = Request.QueryString["id"];

                // The row deleted is the one named by the query id.
                dsActividades.DeleteParameters["original_ID"].DefaultValue = id;
                dsActividades.Delete();
            } catch (Exception e1) {
                Response.Write(e1.Message);
                // On failure, returning here skips the redirect, so only a delete that does not
                // throw leaves the page.
                return;
            }
            // This redirect sits outside the try, so its own exception is not caught by the
            // handler above.
            Response.Redirect("activas.aspx");
        }

        /// <summary>
        /// The first click takes the link text as the parent id, stores it in session and replaces
        /// the text with "(dd/mm/yyyy) Subject", or only the subject when StartDate is null. The
        /// next click puts the id back and clears the session.
        /// </summary>
        protected void mostrarActividadPadre_Click(object sender, EventArgs e) {
            string id = (string)Session["idparent"];
            if (id == null) {
                id = ((LinkButton)FormView1.FindControl("ACC_IDParentActivityLabel")).Text;
                Session["idparent"] = id;
                SqlConnection oConn = new SqlConnection(ConfigurationManager.ConnectionStrings["gesworkConnectionString"].ConnectionString);
                SqlDataAdapter oDA = new SqlDataAdapter("SELECT [ID], " +
                                 " CASE " +
                                 " WHEN [StartDate] is NULL THEN '' ELSE " +
                                 " '('+convert(varchar(20),[StartDate],103)+') ' " +
                                 " end + [Subject] AS Subject FROM [Activity] WHERE id=@id  ORDER by [StartDate] DESC", oConn);
                // The id is passed as a parameter rather than joined into the SQL text.
                oDA.SelectCommand.Parameters.AddWithValue("@id", id);

                DataSet oDs = new DataSet();
                oDA.Fill(oDs, "Activity");

                // If no row matches, the link keeps showing the id while the session still holds
                // it, so the next click clears the session.
                foreach (DataRow dr in oDs.Tables["Activity"].Rows) {
                    ((LinkButton)FormView1.FindControl("ACC_IDParentActivityLabel")).Text = dr["subject"].ToString();
                }
                // Fill opens and closes the connection itself because it was passed in closed.
                oDA.Dispose();
                oDs.Dispose();

            } else {
                ((LinkButton)FormView1.FindControl("ACC_IDParentActivityLabel")).Text = id;
                Session["idparent"] = null;
            }

        }
    }
}
