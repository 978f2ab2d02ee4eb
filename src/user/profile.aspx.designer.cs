namespace GesWork.user
{
    public partial class profile
    {
        protected global::AjaxControlToolkit.TabContainer tabcont;
        protected global::AjaxControlToolkit.TabPanel tabUser;
        protected global::System.Web.UI.WebControls.LoginName LoginName1;
        protected global::System.Web.UI.WebControls.ChangePassword ChangePassword1;
        protected global::AjaxControlToolkit.TabPanel TabPanel2;
        protected global::System.Web.UI.WebControls.CreateUserWizard CreateUserWizard1;
    }
}
