// Stand-in for the Heckel.EasyTools.Diagramming library, which NuGet does not serve.
using System;
using System.Collections.Generic;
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

    public class DiagramContainer : WebControl
    {
        private List<DiagramNode> allNodes = new List<DiagramNode>();

        public List<DiagramNode> AllNodes
        {
            get { return allNodes; }
        }

        public event EventHandler<NodeDetailsEventArgs> NodeDoubleClick;
        public event EventHandler<NodeRepositionEventArgs> NodeRepositioned;
    }
}
