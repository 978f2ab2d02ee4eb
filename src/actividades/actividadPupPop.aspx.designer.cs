namespace GesWork.actividades
{
    public partial class actividadPupPop
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.FormView FormView1;
        protected global::System.Web.UI.WebControls.SqlDataSource dsActividades;
    }
}
