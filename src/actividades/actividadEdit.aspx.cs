/*
 * Edits an existing activity whose form controls all sit in the first item of Repeater1, so every
 * handler looks them up there by ID. Page_Load loads the record named by the "id" query value.
 * TipoRelacionInsert and cambioRelacion keep the related-item dropdown and the lblIDToUser label
 * in step. btnEditar_Click reads those controls into dsActividades' update parameters, updates and
 * redirects to activas.aspx. If Repeater1 has no items, Items[0] throws.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace GesWork.maestros
{
    public partial class editar : System.Web.UI.Page
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            String id = Request.QueryString["id"];
            // Without "id", no select parameter is set and no query runs here.
            if (id == null)
            {
            }
            else {
                dsActividades.SelectParameters["ID"].DefaultValue = id;
                // The returned rows are discarded; this call only runs the select with the given
                // ID.
                dsActividades.Select(DataSourceSelectArguments.Empty);
            }
        }
        /// <summary>
        /// Shows the related-item dropdown and its label, then picks the data source as on the
        /// insert page: "0" dsOportunityIns, "1" dsEnterpriseIns, "2" dsContactIns. Any error,
        /// including a missing first repeater item, is written into the response.
        /// </summary>
        protected void TipoRelacionInsert(object sender, EventArgs e)
        {        
            try
            {
                
                ((DropDownList)Repeater1.Items[0].FindControl("CmbIDToUserIns")).Visible = true;
                ((Label)Repeater1.Items[0].FindControl("txtRelacionado")).Visible = true;
                
                if (((DropDownList)Repeater1.Items[0].FindControl("cmbOwnerByTypeIns")).SelectedValue == "0")
                {
                    ((DropDownList)Repeater1.Items[0].FindControl("CmbIDToUserIns")).DataSourceID = "dsOportunityIns";
                }
                else if (((DropDownList)Repeater1.Items[0].FindControl("cmbOwnerByTypeIns")).SelectedValue == "1")
                {
                    ((DropDownList)Repeater1.Items[0].FindControl("CmbIDToUserIns")).DataSourceID = "dsEnterpriseIns";
                }
                else if (((DropDownList)Repeater1.Items[0].FindControl("cmbOwnerByTypeIns")).SelectedValue == "2")
                {
                    ((DropDownList)Repeater1.Items[0].FindControl("CmbIDToUserIns")).DataSourceID = "dsContactIns";
                }
                ((DropDownList)Repeater1.Items[0].FindControl("CmbIDToUserIns")).DataBind();
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }
        }
        /// <summary>
        /// The update reads IDToUser from lblIDToUser, not from the dropdown, so a new choice is
        /// saved only after this handler has copied it into the label.
        /// </summary>
        protected void cambioRelacion(object sender, EventArgs e)
        {
            ((Label)Repeater1.Items[0].FindControl("lblIDToUser")).Text =  ((DropDownList)Repeater1.Items[0].FindControl("CmbIDToUserIns")).SelectedValue;
        }
        protected void btnEditar_Click(object sender, EventArgs e)
        {
            // original_ID comes from idLabel and identifies the row that Update changes.
            dsActividades.UpdateParameters["original_ID"].DefaultValue = ((Label)Repeater1.Items[0].FindControl("idLabel")).Text;
            dsActividades.UpdateParameters["Owner"].DefaultValue = Page.User.Identity.Name;
            dsActividades.UpdateParameters["OwnerByType"].DefaultValue = ((DropDownList)Repeater1.Items[0].FindControl("cmbOwnerByTypeIns")).SelectedValue;
            dsActividades.UpdateParameters["IDToUser"].DefaultValue = ((Label)Repeater1.Items[0].FindControl("lblIDToUser")).Text;
            dsActividades.UpdateParameters["Subject"].DefaultValue = ((TextBox)Repeater1.Items[0].FindControl("SubjectTextBox")).Text;
            dsActividades.UpdateParameters["MSG_Text"].DefaultValue = ((TextBox)Repeater1.Items[0].FindControl("MSG_TextTextBox")).Text;
            dsActividades.UpdateParameters["StartDate"].DefaultValue = ((TextBox)Repeater1.Items[0].FindControl("StartDateTextBox")).Text;
            dsActividades.UpdateParameters["DueDate"].DefaultValue = ((TextBox)Repeater1.Items[0].FindControl("DueDateTextBox")).Text;
            dsActividades.UpdateParameters["ACC_Type"].DefaultValue = ((DropDownList)Repeater1.Items[0].FindControl("cmbACC_TypeTextBox")).SelectedValue;
            dsActividades.UpdateParameters["ACC_State"].DefaultValue = ((DropDownList)Repeater1.Items[0].FindControl("cmbACC_StateTextBox")).SelectedValue;
            dsActividades.UpdateParameters["ACC_IDPriority"].DefaultValue = ((DropDownList)Repeater1.Items[0].FindControl("cmbACC_IDPriorityTextBox")).SelectedValue;
            dsActividades.UpdateParameters["ACC_Categories"].DefaultValue = ((TextBox)Repeater1.Items[0].FindControl("ACC_CategoriesTextBox")).Text;
            dsActividades.UpdateParameters["ACC_IDParentActivity"].DefaultValue = ((TextBox)Repeater1.Items[0].FindControl("ACC_IDParentActivityTextBox")).Text;
            dsActividades.UpdateParameters["AllDayEvent"].DefaultValue = ((CheckBox)Repeater1.Items[0].FindControl("AllDayEventCheckBox")).Checked.ToString();
            // Update returns the number of affected rows, which is written after "UPDATE:" before
            // the redirect.
            Response.Write("UPDATE:" + dsActividades.Update());
            Response.Redirect("activas.aspx");

        }

        /// <summary>
        /// The activity picker is the nested repeater rptPupPop inside the first item; checked IDs
        /// are joined with trailing spaces as on the insert page.
        /// </summary>
        protected void btnSelectActivity_Click(object sender, EventArgs e)
        {
            //obtener repeater
            Repeater rpt = (Repeater)Repeater1.Items[0].FindControl("rptPupPop");
            ((TextBox)Repeater1.Items[0].FindControl("ACC_IDParentActivityTextBox")).Text = "";
            for (int i = 0; i < rpt.Items.Count; i++)
            {
                if (((RadioButton)rpt.Items[i].FindControl("activ")).Checked)
                {
                    ((TextBox)Repeater1.Items[0].FindControl("ACC_IDParentActivityTextBox")).Text += ((Label)rpt.Items[i].FindControl("lblID")).Text + " ";
                }
            }
        }
        
    }

}
