// Stand-in for the Heckel.EasyTools.Diagramming library, which NuGet does not serve.
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Heckel.EasyTools.Diagramming
{
    [Serializable]
    public class DiagramNode
    {
        public DiagramNode(string imageUrl, string nodeName, string nodeType, string nodeID, int number, int xPos, int yPos, List<string> parentOfIds, List<string> childOfIds)
        {
            ImageUrl = imageUrl; NodeName = nodeName; NodeType = nodeType; NodeID = nodeID; Number = number;
            XPos = xPos; YPos = yPos; ParentOfIds = parentOfIds; ChildOfIds = childOfIds;
        }

        public string ImageUrl { get; set; }
        public string NodeName { get; set; }
        public string NodeType { get; set; }
        public string NodeID { get; set; }
        public int Number { get; set; }
        public int XPos { get; set; }
        public int YPos { get; set; }
        public List<string> ParentOfIds { get; set; }
        public List<string> ChildOfIds { get; set; }
    }

    public class NodeDetailsEventArgs : EventArgs
    {
        public NodeDetailsEventArgs(string nodeID) { NodeID = nodeID; }
        public string NodeID { get; private set; }
        public Unit ModalDialogueHeight { get; set; }
        public Unit ModalDialogueWidth { get; set; }
        public string ModalDialogueHtmlToDisplay { get; set; }
    }

    public class NodeRepositionEventArgs : EventArgs
    {
        public NodeRepositionEventArgs(string nodeName, int x, int y) { NodeName = nodeName; X = x; Y = y; }
        public string NodeName { get; private set; }
        public int X { get; private set; }
        public int Y { get; private set; }
    }

    public class DiagramContainer : WebControl, IPostBackEventHandler
    {
        private List<DiagramNode> allNodes = new List<DiagramNode>();
        private NodeDetailsEventArgs dlg;

        public List<DiagramNode> AllNodes
        {
            get { return allNodes; }
        }

        public event EventHandler<NodeDetailsEventArgs> NodeDoubleClick;
        public event EventHandler<NodeRepositionEventArgs> NodeRepositioned;

        protected override object SaveViewState()
        {
            return new Pair(base.SaveViewState(), allNodes.ConvertAll(n => (object)new object[] { n.ImageUrl, n.NodeName, n.NodeType, n.NodeID, n.Number, n.XPos, n.YPos, A(n.ParentOfIds), A(n.ChildOfIds) }).ToArray());
        }

        static string[] A(List<string> l)
        {
            return l == null ? null : l.ToArray();
        }

        static List<string> L(object o)
        {
            return o == null ? null : new List<string>((string[])o);
        }

        protected override void LoadViewState(object state)
        {
            Pair p = state as Pair;
            if (p == null) return;
            base.LoadViewState(p.First);
            allNodes = new List<DiagramNode>();
            foreach (object[] o in (object[])p.Second ?? new object[0])
                allNodes.Add(new DiagramNode((string)o[0], (string)o[1], (string)o[2], (string)o[3], (int)o[4], (int)o[5], (int)o[6], L(o[7]), L(o[8])));
        }

        public void RaisePostBackEvent(string a)
        {
            if (a == null) return;
            if (a.StartsWith("dblclick:"))
            {
                NodeDetailsEventArgs e = new NodeDetailsEventArgs(a.Substring(9));
                if (NodeDoubleClick != null) NodeDoubleClick(this, e);
                if (!string.IsNullOrEmpty(e.ModalDialogueHtmlToDisplay)) dlg = e;
            }
            else if (a.StartsWith("move:"))
            {
                int b = a.LastIndexOf(':'), c = a.LastIndexOf(':', b - 1), x, y;
                if (c > 4 && int.TryParse(a.Substring(c + 1, b - c - 1), out x) && int.TryParse(a.Substring(b + 1), out y) && NodeRepositioned != null)
                    NodeRepositioned(this, new NodeRepositionEventArgs(a.Substring(5, c - 5), x, y));
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page != null) Page.ClientScript.GetPostBackEventReference(this, "");
        }

        static string H(string s)
        {
            return HttpUtility.HtmlAttributeEncode(s ?? "");
        }

        protected override void Render(HtmlTextWriter w)
        {
            const int NW = 100, NH = 80;
            string id = ClientID;
            int wd = Width.IsEmpty ? 800 : (int)Width.Value, ht = Height.IsEmpty ? 600 : (int)Height.Value;
            w.Write("<div id=\"{0}\" class=\"{3}\" style=\"position:relative;width:{1}px;height:{2}px;border:1px solid #999;overflow:hidden\"><svg style=\"position:absolute;left:0;top:0\" width=\"{1}\" height=\"{2}\">", id, wd, ht, H(CssClass));
            Dictionary<string, DiagramNode> m = new Dictionary<string, DiagramNode>();
            foreach (DiagramNode n in allNodes)
                if (n.NodeID != null) m[n.NodeID] = n;
            foreach (DiagramNode n in allNodes)
                if (n.ChildOfIds != null)
                    foreach (string p in n.ChildOfIds)
                    {
                        DiagramNode q;
                        if (p != null && m.TryGetValue(p, out q))
                            w.Write("<line x1=\"{0}\" y1=\"{1}\" x2=\"{2}\" y2=\"{3}\" stroke=\"#666\" stroke-width=\"2\"/>", n.XPos + NW / 2, n.YPos + NH / 2, q.XPos + NW / 2, q.YPos + NH / 2);
                    }
            w.Write("</svg>");
            foreach (DiagramNode n in allNodes)
                w.Write("<div id=\"{0}_n_{1}\" data-node=\"{1}\" style=\"position:absolute;left:{2}px;top:{3}px;width:{6}px;height:{7}px;text-align:center;font:11px sans-serif;cursor:move;user-select:none;overflow:hidden\"><img src=\"{4}\" width=\"48\" height=\"48\" alt=\"\" draggable=\"false\"><br>{5}</div>",
                    id, H(n.NodeID), n.XPos, n.YPos, H(n.ImageUrl), HttpUtility.HtmlEncode(n.NodeName), NW, NH);
            w.Write("</div><script>(function(){{var c=document.getElementById('{0}'),u='{1}',d,sx,sy,ox,oy,mv;"
                + "function f(e){{return e.target.closest?e.target.closest('[data-node]'):null}}"
                + "c.ondblclick=function(e){{var t=f(e);if(t)__doPostBack(u,'dblclick:'+t.getAttribute('data-node'))}};"
                + "c.onmousedown=function(e){{d=f(e);if(!d)return;sx=e.clientX;sy=e.clientY;ox=d.offsetLeft;oy=d.offsetTop;mv=0;e.preventDefault()}};"
                + "document.addEventListener('mousemove',function(e){{if(!d)return;var x=ox+e.clientX-sx,y=oy+e.clientY-sy;if(x!=ox||y!=oy)mv=1;d.style.left=x+'px';d.style.top=y+'px'}});"
                + "document.addEventListener('mouseup',function(){{if(d&&mv)__doPostBack(u,'move:'+d.getAttribute('data-node')+':'+d.offsetLeft+':'+d.offsetTop);d=null}})}})()</script>", id, UniqueID);
            if (dlg != null)
                w.Write("<div id=\"{0}_dlg\" style=\"position:fixed;left:50%;top:50%;transform:translate(-50%,-50%);width:{1};height:{2};background:#fff;border:1px solid #555;box-shadow:0 0 12px #555;z-index:1000\">"
                    + "<a href=\"#\" onclick=\"this.parentNode.style.display='none';return false\" style=\"position:absolute;right:6px;top:2px;font:bold 16px sans-serif\">&times;</a>"
                    + "<iframe src=\"{3}\" style=\"width:100%;height:100%;border:0\"></iframe></div>",
                    id, dlg.ModalDialogueWidth.IsEmpty ? "600px" : dlg.ModalDialogueWidth.ToString(), dlg.ModalDialogueHeight.IsEmpty ? "400px" : dlg.ModalDialogueHeight.ToString(), H(dlg.ModalDialogueHtmlToDisplay));
        }
    }
}
