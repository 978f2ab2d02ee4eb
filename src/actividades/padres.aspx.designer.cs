namespace GesWork.actividades
{
    public partial class padres
    {
        protected global::System.Web.UI.WebControls.DropDownList cmbPadres;

        protected global::System.Web.UI.WebControls.SqlDataSource dsElementos;

        protected global::Heckel.EasyTools.Diagramming.DiagramContainer DiagramContainer1;
    }
}
