namespace GesWork.maestros
{
    public partial class empleado
    {
        protected global::AjaxControlToolkit.TabContainer tabcont;
        protected global::AjaxControlToolkit.TabPanel tabUser;
        protected global::System.Web.UI.WebControls.FormView FormView1;
        protected global::System.Web.UI.WebControls.SqlDataSource dsEmpleados;
        protected global::AjaxControlToolkit.TabPanel pnlAdress;
        protected global::System.Web.UI.WebControls.FormView fvAdress;
        protected global::System.Web.UI.WebControls.SqlDataSource dsAddress;
        protected global::System.Web.UI.WebControls.ImageButton btnNewAddres;
    }
}
