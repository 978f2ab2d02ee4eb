namespace GesWork.maestros
{
    public partial class editar
    {
        protected global::System.Web.UI.WebControls.Repeater Repeater1;
        protected global::System.Web.UI.WebControls.SqlDataSource dsActividades;
        protected global::System.Web.UI.WebControls.ImageButton UpdateButton;
        protected global::System.Web.UI.WebControls.ImageButton UpdateCancelButton;
    }
}
