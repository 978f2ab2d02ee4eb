namespace GesWork.maestros
{
    public partial class contacto
    {
        protected global::AjaxControlToolkit.TabContainer tabcont;

        protected global::AjaxControlToolkit.TabPanel tabUser;

        protected global::System.Web.UI.WebControls.FormView FormView1;

        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;

        protected global::AjaxControlToolkit.TabPanel pnlAdress;

        protected global::System.Web.UI.WebControls.FormView fvAdress;

        protected global::System.Web.UI.WebControls.SqlDataSource dsAddress;

        protected global::System.Web.UI.WebControls.ImageButton btnNewAddres;
    }
}
