namespace GesWork.ventas
{
    public partial class oportunidad
    {
        protected global::System.Web.UI.WebControls.FormView FormView1;
        protected global::System.Web.UI.WebControls.SqlDataSource dsOportunidad;
    }
}
