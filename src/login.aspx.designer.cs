namespace GesWork
{
    public partial class logeo
    {
        protected global::System.Web.UI.WebControls.LoginView LoginView1;
    }
}
