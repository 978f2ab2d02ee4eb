// Stand-in for the AjaxControlToolkit library, which NuGet does not serve: the few controls that
// GesWork's markup uses, rendered as plain HTML with a few lines of inline script.
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    // Panes are the accordion's direct children; a click on a header shows its content only.
    [ParseChildren(false)]
    public class Accordion : WebControl
    {
        public Accordion() : base(HtmlTextWriterTag.Div) { }

        public int SelectedIndex
        {
            get { return (int)(ViewState["SelectedIndex"] ?? 0); }
            set { ViewState["SelectedIndex"] = value; }
        }

        public List<AccordionPane> Panes
        {
            get { return Children<AccordionPane>(this); }
        }

        internal static List<T> Children<T>(Control parent) where T : Control
        {
            var list = new List<T>();
            foreach (Control c in parent.Controls)
                if (c is T) list.Add((T)c);
            return list;
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            var panes = Panes;
            for (int i = 0; i < panes.Count; i++)
            {
                if (!panes[i].Visible) continue;
                // A header click switches panes only in the browser and is not posted back, so
                // after a postback SelectedIndex reopens its earlier pane; the library's Accordion
                // keeps the pane chosen in the browser across postbacks.
                writer.Write("<div onclick=\"var d=this.parentNode.children;for(var i=1;i<d.length;i+=2)d[i].style.display='none';this.nextElementSibling.style.display='block'\">");
                panes[i].HeaderContainer.RenderControl(writer);
                writer.Write("</div><div id=\"" + panes[i].ClientID + "\" style=\"display:" + (i == SelectedIndex ? "block" : "none") + "\">");
                panes[i].ContentContainer.RenderControl(writer);
                writer.Write("</div>");
            }
        }
    }

    [ParseChildren(true), PersistChildren(false)]
    public class AccordionPane : Control, INamingContainer
    {
        internal readonly Control HeaderContainer = new Control(), ContentContainer = new Control();

        [PersistenceMode(PersistenceMode.InnerProperty), TemplateInstance(TemplateInstance.Single)]
        public ITemplate Header { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty), TemplateInstance(TemplateInstance.Single)]
        public ITemplate Content { get; set; }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Controls.Add(HeaderContainer);
            Controls.Add(ContentContainer);
            if (Header != null) Header.InstantiateIn(HeaderContainer);
            if (Content != null) Content.InstantiateIn(ContentContainer);
        }
    }

    // Tabs are the container's direct children: a strip of headers, then one block per tab.
    [ParseChildren(false)]
    public class TabContainer : WebControl
    {
        public TabContainer() : base(HtmlTextWriterTag.Div) { }

        public int ActiveTabIndex
        {
            get { return (int)(ViewState["ActiveTabIndex"] ?? 0); }
            set { ViewState["ActiveTabIndex"] = value; }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            var tabs = Accordion.Children<TabPanel>(this);
            writer.Write("<div>");
            // As with the accordion, a tab chosen in the browser is not posted back, whereas the
            // library's TabContainer keeps it as ActiveTabIndex.
            for (int i = 0; i < tabs.Count; i++)
                if (tabs[i].Visible)
                    writer.Write("<a href=\"#\" onclick=\"var t=this.parentNode.parentNode.children;for(var i=1;i<t.length;i++)t[i].style.display=t[i].id=='" + tabs[i].ClientID + "'?'block':'none';return false\">" + tabs[i].HeaderText + "</a> ");
            writer.Write("</div>");
            for (int i = 0; i < tabs.Count; i++)
            {
                if (!tabs[i].Visible) continue;
                writer.Write("<div id=\"" + tabs[i].ClientID + "\" style=\"display:" + (i == ActiveTabIndex ? "block" : "none") + "\">");
                tabs[i].RenderControl(writer);
                writer.Write("</div>");
            }
        }
    }

    [ParseChildren(true), PersistChildren(false)]
    public class TabPanel : Control, INamingContainer
    {
        public string HeaderText { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty), TemplateInstance(TemplateInstance.Single)]
        public ITemplate ContentTemplate { get; set; }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (ContentTemplate != null) ContentTemplate.InstantiateIn(this);
        }
    }

    public abstract class ExtenderControl : Control
    {
        public string TargetControlID { get; set; }

        protected Control Find(string id)
        {
            return string.IsNullOrEmpty(id) ? null : NamingContainer.FindControl(id);
        }
    }

    // The date is typed in the text box, in the format shown as its placeholder.
    public class CalendarExtender : ExtenderControl
    {
        public string Format { get; set; }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            var box = Find(TargetControlID) as WebControl;
            if (box != null && Format != null) box.Attributes["placeholder"] = Format.ToLower();
        }
    }

    // The popup panel is hidden until its target is clicked, and hides again on cancel.
    public class ModalPopupExtender : ExtenderControl
    {
        public string PopupControlID { get; set; }
        public string CancelControlID { get; set; }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Control popup = Find(PopupControlID), target = Find(TargetControlID), cancel = Find(CancelControlID);
            if (popup == null || target == null) return;
            ((WebControl)popup).Style["display"] = "none";
            // The popup is only shown and hidden in place, with no backdrop or centring, unlike
            // the library's ModalPopupExtender, which covers the page behind it.
            string script = "(function(){var p=document.getElementById('" + popup.ClientID + "');"
                + "document.getElementById('" + target.ClientID + "').onclick=function(){p.style.display='block';return false};";
            if (cancel != null)
                script += "document.getElementById('" + cancel.ClientID + "').onclick=function(){p.style.display='none';return false};";
            Page.ClientScript.RegisterStartupScript(GetType(), ClientID, script + "})();", true);
        }
    }
}
