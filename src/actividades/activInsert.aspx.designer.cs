namespace GesWork.maestros
{
    public partial class insertar
    {
        protected global::System.Web.UI.WebControls.Label OwnerLabel;
        protected global::System.Web.UI.UpdatePanel updPanel;
        protected global::System.Web.UI.WebControls.DropDownList cmbOwnerByTypeIns;
        protected global::System.Web.UI.WebControls.DropDownList CmbIDToUserIns;
        protected global::System.Web.UI.WebControls.SqlDataSource dsContactIns;
        protected global::System.Web.UI.WebControls.SqlDataSource dsEnterpriseIns;
        protected global::System.Web.UI.WebControls.SqlDataSource dsOportunityIns;
        protected global::System.Web.UI.WebControls.TextBox SubjectTextBox;
        protected global::System.Web.UI.WebControls.TextBox MSG_TextTextBox;
        protected global::System.Web.UI.WebControls.TextBox StartDateTextBox;
        protected global::AjaxControlToolkit.CalendarExtender CalendarExtender1;
        protected global::System.Web.UI.WebControls.TextBox DueDateTextBox;
        protected global::AjaxControlToolkit.CalendarExtender CalendarExtender2;
        protected global::System.Web.UI.WebControls.CheckBox AllDayEventCheckBox;
        protected global::System.Web.UI.WebControls.DropDownList cmbACC_TypeTextBox;
        protected global::System.Web.UI.WebControls.SqlDataSource dsTipo;
        protected global::System.Web.UI.WebControls.DropDownList cmbACC_StateTextBox;
        protected global::System.Web.UI.WebControls.SqlDataSource dsEstado;
        protected global::System.Web.UI.WebControls.DropDownList cmbACC_IDPriorityTextBox;
        protected global::System.Web.UI.WebControls.SqlDataSource dsPrioridad;
        protected global::System.Web.UI.WebControls.TextBox ACC_CategoriesTextBox;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.TextBox ACC_IDParentActivityTextBox;
        protected global::System.Web.UI.WebControls.ImageButton lnkAddParent;
        protected global::System.Web.UI.WebControls.Panel pnlActividades;
        protected global::System.Web.UI.WebControls.Repeater Repeater1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected global::System.Web.UI.WebControls.ImageButton btnSelectActivity;
        protected global::System.Web.UI.WebControls.ImageButton CancelButton;
        protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupExtender1;
        protected global::System.Web.UI.WebControls.SqlDataSource dsActividades;
        protected global::System.Web.UI.WebControls.ImageButton InsertButton;
        protected global::System.Web.UI.WebControls.ImageButton UpdateCancelButton;
    }
}
