namespace GesWork
{
    public partial class template
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder head;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.LoginView LoginView1;
        protected global::System.Web.UI.WebControls.LoginStatus LoginStatus1;
        protected global::System.Web.UI.ScriptManager ScriptManager;
        protected global::AjaxControlToolkit.Accordion Accordion1;
        protected global::AjaxControlToolkit.AccordionPane AccordionPane1;
        protected global::System.Web.UI.WebControls.LinkButton lnkContact;
        protected global::System.Web.UI.WebControls.LinkButton lnkEmpresas;
        protected global::System.Web.UI.WebControls.LinkButton lnkProductos;
        protected global::AjaxControlToolkit.AccordionPane AccordionPane2;
        protected global::System.Web.UI.WebControls.LinkButton lnkCitas;
        protected global::System.Web.UI.WebControls.LinkButton lnkMails;
        protected global::System.Web.UI.WebControls.LinkButton lnkLlamadas;
        protected global::System.Web.UI.WebControls.LinkButton lnkTareas;
        protected global::System.Web.UI.WebControls.LinkButton lnkActivas;
        protected global::System.Web.UI.WebControls.LinkButton lnkHistorico;
        protected global::System.Web.UI.WebControls.LinkButton lnkDiagrama;
        protected global::AjaxControlToolkit.AccordionPane AccordionPane3;
        protected global::System.Web.UI.WebControls.LinkButton lnkOportunidades;
        protected global::System.Web.UI.WebControls.SiteMapPath SiteMapPath1;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder1;
    }
}
