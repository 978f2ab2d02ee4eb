/*
 * Builds and saves a new activity. Page_Load can fix the parent activity from the "padre" query
 * value. TipoRelacionInsert rebinds the related-item list to one of three data sources chosen by
 * the relation type. btnSelectActivity_Click fills the parent field from radio buttons checked in
 * Repeater1. btnInsertar_Click copies every form value into dsActividades' insert parameters,
 * inserts, then redirects to activas.aspx.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace GesWork.maestros
{
    public partial class insertar : System.Web.UI.Page
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            //si viene VAR_PADRE rellenar sus campos y desactivarlos
            String IDActivityParent = Request.QueryString["padre"];
            // With "padre" present, the parent ID textbox and the link for picking a parent are
            // disabled, so the user cannot change the given parent.
            if (IDActivityParent != null)
            {
                ACC_IDParentActivityTextBox.Text = IDActivityParent;
                ACC_IDParentActivityTextBox.Enabled = false;
                lnkAddParent.Enabled = false;
            }
            // The returned string is discarded; the call makes the page emit the client-side
            // postback script, which the page's controls can then use.
            ClientScript.GetPostBackEventReference(this, string.Empty);
        }
        

        /// <summary>
        /// Value "0" binds dsOportunityIns, "1" binds dsEnterpriseIns and "2" binds dsContactIns;
        /// any other value keeps the current DataSourceID but still rebinds. Exceptions are written
        /// into the response, not rethrown.
        /// </summary>
        protected void TipoRelacionInsert(object sender, EventArgs e)
        {
            try
            {
                if (cmbOwnerByTypeIns.SelectedValue == "0")
                {
                    CmbIDToUserIns.DataSourceID = "dsOportunityIns";
                }
                else if (cmbOwnerByTypeIns.SelectedValue == "1")
                {
                    CmbIDToUserIns.DataSourceID = "dsEnterpriseIns";
                }
                else if (cmbOwnerByTypeIns.SelectedValue == "2")
                {
                    CmbIDToUserIns.DataSourceID = "dsContactIns";
                }
                CmbIDToUserIns.DataBind();
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
            }
        }


        protected void btnInsertar_Click(object sender, EventArgs e)
        {


            // Values go in as parameter defaults, which dsActividades uses when Insert runs. Owner
            // is the logged-in user name, not a form field. AllDayEvent becomes "True" or "False"
            // through ToString.
            dsActividades.InsertParameters["Owner"].DefaultValue = Page.User.Identity.Name;
            dsActividades.InsertParameters["OwnerByType"].DefaultValue = cmbOwnerByTypeIns.SelectedValue;
            dsActividades.InsertParameters["IDToUser"].DefaultValue = CmbIDToUserIns.SelectedValue;
            dsActividades.InsertParameters["Subject"].DefaultValue = SubjectTextBox.Text;
            dsActividades.InsertParameters["MSG_Text"].DefaultValue = MSG_TextTextBox.Text;
            dsActividades.InsertParameters["StartDate"].DefaultValue = StartDateTextBox.Text;
            dsActividades.InsertParameters["DueDate"].DefaultValue = DueDateTextBox.Text;
            dsActividades.InsertParameters["ACC_Type"].DefaultValue = cmbACC_TypeTextBox.SelectedValue;
            dsActividades.InsertParameters["ACC_State"].DefaultValue = cmbACC_StateTextBox.SelectedValue;
            dsActividades.InsertParameters["ACC_IDPriority"].DefaultValue = cmbACC_IDPriorityTextBox.SelectedValue;
            dsActividades.InsertParameters["ACC_Categories"].DefaultValue = ACC_CategoriesTextBox.Text;
            dsActividades.InsertParameters["ACC_IDParentActivity"].DefaultValue = ACC_IDParentActivityTextBox.Text;
            dsActividades.InsertParameters["AllDayEvent"].DefaultValue = AllDayEventCheckBox.Checked.ToString();
            dsActividades.Insert();
            Response.Redirect("activas.aspx");

        }
        protected void btnSelectActivity_Click(object sender, EventArgs e)
        {
            // The field is cleared first so it holds only the current selection; each checked ID
            // gets a trailing space, e.g. IDs 4 and 9 give "4 9 ".
            ACC_IDParentActivityTextBox.Text = "";

            for (int i = 0; i < Repeater1.Items.Count; i++)
            {
                if (((RadioButton)Repeater1.Items[i].FindControl("activ")).Checked)
                {
                    ACC_IDParentActivityTextBox.Text += ((Label)Repeater1.Items[i].FindControl("lblID")).Text + " ";
                }
            }
        }   
    }

}
