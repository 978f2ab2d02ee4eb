/*
 * Builds and edits a node diagram of an activity and its descendant activities read from the
 * Activity table, keeping the DiagramContainer in Session["diagrama"]. On a first request with an
 * id, Page_Load adds the root node. Then getHijos walks ACC_IDParentActivity depth-first, and
 * agregarNodo places each child below its parent and links them through the first entries of their
 * ParentOfIds and ChildOfIds lists. NodoDoubleClick records the clicked node in
 * Session["NodoDoubleClick"], which recogeInfoServidor later reads to delete, move or rename that
 * node. Methods that add, delete or move nodes end by saving the container to the session;
 * recogeInfoServidor and Reposicionar reload it from there first.
 */
using System;
using System.Configuration;
using System.Text;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;

using Heckel.EasyTools.Diagramming;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Data;
using System.Web;
using System.Text.RegularExpressions;
using System.IO;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;


namespace GesWork.actividades
{
    public partial class padres : System.Web.UI.Page
    {
        /// <summary>
        /// Maximum label length: recortarAnCaracteres receives it as n and cuts cleaned node names
        /// to at most 30 characters.
        /// </summary>
        private const int longitudNombreCuaderno = 30;

        /// <summary>
        /// Builds the diagram only on a first request that carries an id. Postbacks and requests
        /// without id leave DiagramContainer1 untouched here, and the handlers that need the saved
        /// diagram read it from Session["diagrama"].
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string id = Request.QueryString["id"];

            if (!Page.IsPostBack && id != null)
            {
                // The root must be added before getHijos runs, because agregarNodo looks up each
                // parent node in AllNodes and reads its coordinates; without it that lookup comes
                // back null.
                crearNodoPadre(getNameByID(id),id);
                getHijos(id);
            }
        }

        /// <summary>
        /// Maps a row built by getHijos, ordered id, subject, parent id, onto agregarNodo's
        /// parameters in the order parent id, name, id.
        /// </summary>
        protected void visualizarHijos(List<string> fila)
        {
            agregarNodo(fila[2],fila[1],fila[0]);
        }

        /// <summary>
        /// Loads the whole subtree under idPadre depth-first. It first buffers every direct child
        /// as a string list, then for each child adds its node and recurses on the child's id, so
        /// one child query runs per activity in the subtree.
        /// </summary>
        protected void getHijos(string idPadre)
        {
            ArrayList hijos = new ArrayList();
            // The connection is not opened here; SqlDataAdapter.Fill opens a closed connection for
            // the query and closes it again afterwards.
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["gesworkConnectionString"].ConnectionString);
            SqlDataAdapter da = new SqlDataAdapter("Select id, subject, ACC_IDParentActivity FROM Activity where ACC_IDParentActivity = @idPadre", conn);
            // AddWithValue cannot take a C# null, so a null id is passed as DBNull.Value.
            da.SelectCommand.Parameters.AddWithValue("@idPadre", (object)idPadre ?? DBNull.Value);
            DataSet ds = new DataSet();
            da.Fill(ds,"Activity");

            foreach (DataRow registro in ds.Tables["Activity"].Rows)
            {
                // Each row becomes a three-item list whose positions 0, 1 and 2 (id, subject,
                // parent id) are relied on by visualizarHijos and by the recursion below.
                List<string> fila = new List<string>();
                fila.Add(registro["id"].ToString());
                fila.Add(registro["subject"].ToString());
                fila.Add(registro["ACC_IDParentActivity"].ToString());

                hijos.Add(fila);
            }

            da.Dispose();
            ds.Dispose();

            // Adding the child's node before recursing is required: the grandchildren's
            // agregarNodo calls look this child up as their parent.
            foreach (List<string> fila in hijos)
            {
                visualizarHijos(fila);
                getHijos(fila[0]);
            }
        }

        /// <summary>
        /// Returns the subject column (index 1) of the first row matching id; when no row matches,
        /// Rows[0] throws IndexOutOfRangeException.
        /// </summary>
        protected string getNameByID(string id)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["gesworkConnectionString"].ConnectionString);
            SqlDataAdapter da = new SqlDataAdapter("Select id, subject FROM Activity where id = @id", conn);
            da.SelectCommand.Parameters.AddWithValue("@id", (object)id ?? DBNull.Value);
            DataSet ds = new DataSet();
            da.Fill(ds, "Activity");

            return ds.Tables["Activity"].Rows[0][1].ToString();
        }

        protected void cargarNodos(object sender, EventArgs e)
        {
            // Takes the selected value from whichever DropDownList raised the event and reloads
            // diagrama.aspx with it as the id query parameter.
            string id = ((DropDownList)sender).SelectedValue;
            Response.Redirect("diagrama.aspx?id=" + id);
        }

        /// <summary>
        /// Applies an action to the node stored in Session["NodoDoubleClick"], so NodoDoubleClick
        /// must have run first. info is "eliminar" to delete, "-1" for no move, or an integer
        /// target position; nombre is "-1" for no rename, otherwise the new name.
        /// </summary>
        private void recogeInfoServidor(string info, string nombre)
        {
            // Reload the saved diagram so the change is applied to the state left by the previous
            // request.
            if (Session["diagrama"] != null)
            {
                DiagramContainer1 = (DiagramContainer)Session["diagrama"];
            }

            string nodoDoubleClick;

            if (info == "eliminar")
            {
                nodoDoubleClick = (string)Session["NodoDoubleClick"];

                eliminarNodo(nodoDoubleClick);
            }
            else
            {
                if (info != "-1")
                {            
                    // Convert.ToInt32 throws FormatException when info is not "eliminar", not "-1"
                    // and not an integer.
                    int nuevaposicion = Convert.ToInt32(info);
                    nodoDoubleClick = (string)Session["NodoDoubleClick"];

                    DiagramNode nodo = null;
                    // The chain start is a node with an empty ChildOfIds. With no break, the last
                    // such node in AllNodes wins; if none exists, nodo stays null and the NodeID
                    // check below throws.
                    foreach (DiagramNode ocNode in DiagramContainer1.AllNodes)
                    {
                        if (ocNode.ChildOfIds.Count == 0)
                        {
                            nodo = ocNode;
                        }
                    }

                    // cont becomes the clicked node's current position, counted in steps from the
                    // start node along ParentOfIds[0]. Example: start S with ParentOfIds {A}, A
                    // with {B}; clicking B gives 2 and clicking S gives 0. Reposicionar is called
                    // only when the requested position differs from cont.
                    int cont = 0;
                    // Saber la posición del nodo
                    if (nodo.NodeID != nodoDoubleClick)
                    {
                        bool paramos = false;
                        do
                        {
                            // A node without ParentOfIds ends the walk; if the clicked node is
                            // never reached, cont ends as the number of steps taken to the end of
                            // the chain.
                            if (nodo.ParentOfIds.Count > 0)
                            {
                                foreach (DiagramNode ocNode in DiagramContainer1.AllNodes)
                                {
                                    if (ocNode.NodeID == nodo.ParentOfIds[0])
                                    {
                                        nodo = ocNode;
                                        cont++;
                                        if (ocNode.NodeID == nodoDoubleClick)
                                        {
                                            paramos = true;
                                        }
                                        break;
                                    }
                                }
                            }

                        } 
                        while (nodo.ParentOfIds.Count > 0 && !paramos);
                    }

                    // paramos porque se ha encontrado
                    if (nuevaposicion != cont)
                        Reposicionar(nodoDoubleClick, nuevaposicion);
                }
            }

            // Renaming is checked independently of the branch above, so one request can both move
            // and rename; it reads the node id from the session again.
            if (nombre != "-1")
            {
                nodoDoubleClick = (string)Session["NodoDoubleClick"];
                CambiarNombreCuaderno(nombre, nodoDoubleClick);
            }
        }

        private void CambiarNombreCuaderno(string nombre, string idNodo)
        {
        }

        /// <summary>
        /// Replaces idNodo with nombre wherever idNodo is the first entry of any node's ChildOfIds
        /// or ParentOfIds. Only index 0 is checked, and the NodeID of the node itself is not
        /// changed here.
        /// </summary>
        private void CambiarReferenciasPorNuevoID(string nombre, string idNodo)
        {
            foreach (DiagramNode ocNode in DiagramContainer1.AllNodes)
            {
                if (ocNode.ChildOfIds.Count != 0)
                {
                    if (ocNode.ChildOfIds[0] == idNodo)
                    {
                        ocNode.ChildOfIds[0] = nombre;
                    }
                }
                if (ocNode.ParentOfIds.Count != 0)
                {
                    if (ocNode.ParentOfIds[0] == idNodo)
                    {
                        ocNode.ParentOfIds[0] = nombre;
                    }
                }
            }
        }

        /// <summary>
        /// Saves the diagram so Session["diagrama"] holds the current nodes while the dialog is
        /// open. Then opens actividadPupPop.aspx for the clicked node in a modal dialog 725 wide
        /// and 635 high.
        /// </summary>
        protected void NodoDoubleClick(object o, NodeDetailsEventArgs e)
        {
            bool hipo = true;
            if (hipo)
            {
                salvarDiagramaASession();
                e.ModalDialogueHeight = hipo ? 635 : 435;
                e.ModalDialogueWidth = 725;
                e.ModalDialogueHtmlToDisplay 
                    = "actividadPupPop.aspx?id=" + e.NodeID + (hipo ? "" : "&menuTypeView=true");
            }
            // recogeInfoServidor and its rename step read this id to know which node to act on.
            Session["NodoDoubleClick"] = e.NodeID;
        }

        /// <summary>
        /// Copies the dragged coordinates onto every node whose NodeID equals e.NodeName; the loop
        /// has no break, so duplicate ids all move. The diagram is not saved to the session here.
        /// </summary>
        protected void NodoReposicionado(object o, NodeRepositionEventArgs e)
        {
            // Set the X and Y position properties of a
            //  DiagramNode object to the repositioned ones
            foreach (DiagramNode ocNode in DiagramContainer1.AllNodes)
            {
                if (ocNode.NodeID == e.NodeName)
                {
                    ocNode.XPos = e.X;
                    ocNode.YPos = e.Y;
                }
            }
        }

        private void refrescarListadoDeNodos()
        {
        }

        // Le insertaremos un elemento en la posicion 0
        private void crearNodoPadre(string nodoName, string nodoID)
        {
            // Clean and shorten the activity subject before it becomes the node label.
            nodoName = recortarAnCaracteres(nodoName, longitudNombreCuaderno);

            // The root sits at (10, 10) with both link lists empty. That makes it a node with no
            // ChildOfIds, which recogeInfoServidor and Reordenar take as the chain start. Its icon
            // is picked from the activity's OwnerByType.
            DiagramNode ocFirstNode = new DiagramNode("../images/activityType" + getActivityType(nodoID) + ".png", nodoName, "Cuaderno", nodoID, 0, 10, 10, new List<string>(), new List<string>());
              
            DiagramContainer1.AllNodes.Add(ocFirstNode);

            salvarDiagramaASession();
        }

        // Le insertaremos un elemento encima de nodoID
        private void agregarNodo(string idPadre, string nodoName, string nodoID)
        {
            // p is a random number from 0 to 999, passed in the position where the root passes 0.
            Random r = new Random();
            nodoName = recortarAnCaracteres(nodoName, longitudNombreCuaderno);

            List<string> ocParentOf = new List<string>();
            ocParentOf.Add(idPadre);
            int p = r.Next(1000);

            // Only the first node with idPadre is used; if none exists, padre stays null and
            // reading padre.XPos throws before anything is added.
            DiagramNode padre = null;
            // Buscamos el nodopadre
            foreach (DiagramNode ocNode in DiagramContainer1.AllNodes)
            {
                if (ocNode.NodeID == idPadre)
                {
                    padre = ocNode;
                    break;
                }
            }

            string imageurl = "../images/activityType" + getActivityType(nodoID) + ".png";

            // Each child is placed 70 right of and 120 below its parent: from the root at (10, 10)
            // a child lands at (80, 130) and a grandchild at (150, 250). Siblings get identical
            // coordinates.
            DiagramContainer1.AllNodes.Add(new DiagramNode(imageurl, nodoName, "Cuaderno", nodoID, p, padre.XPos + 70, padre.YPos + 120, new List<string>(), ocParentOf));

            DiagramNode nodopadre = null;
            DiagramNode hijo = null;

            // Second scan after the add. With no break, hijo is the last node carrying nodoID,
            // which is the one just added when ids are unique.
            foreach (DiagramNode ocNode in DiagramContainer1.AllNodes)
            {
                if (ocNode.NodeID == idPadre)
                    nodopadre = ocNode;
                if (ocNode.NodeID == nodoID)
                    hijo = ocNode;
            }
            // Le pongo la hija al padre, si no, no arrastra el padre...
            try
            {
                // The parent's ParentOfIds is overwritten, so with several children only the last
                // one added stays linked from the parent. If nodopadre is null, IndexOf returns -1
                // and the indexer throws ArgumentOutOfRangeException. The catch swallows that,
                // leaving the parent side unlinked.
                DiagramContainer1.AllNodes[DiagramContainer1.AllNodes.IndexOf(nodopadre)].ParentOfIds.Clear();
                DiagramContainer1.AllNodes[DiagramContainer1.AllNodes.IndexOf(nodopadre)].ParentOfIds.Add(hijo.NodeID);

            }
            catch (Exception)
            {

            }
            salvarDiagramaASession();
        }

        /// <summary>
        /// Returns the first matching row's OwnerByType value as text, which becomes part of the
        /// image name ../images/activityType{value}.png. With no row it throws
        /// IndexOutOfRangeException. actualizaCarpetas later replaces these icons.
        /// </summary>
        private string getActivityType(string nodoID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["gesworkConnectionString"].ConnectionString);
            SqlDataAdapter da = new SqlDataAdapter("Select [OwnerByType] FROM Activity where id = @id", conn);
            da.SelectCommand.Parameters.AddWithValue("@id", (object)nodoID ?? DBNull.Value);
            DataSet ds = new DataSet();
            da.Fill(ds, "Activity");

            return ds.Tables["Activity"].Rows[0][0].ToString();
        }


        /// <summary>
        /// Deletes every file in url and, through recursion, in every subdirectory; the directories
        /// themselves are left in place, empty.
        /// </summary>
        private void BorrarDirectorio(string url)
        {
            string[] ficheros = System.IO.Directory.GetFiles(url);
            foreach (string fichero in ficheros)
            {
                System.IO.File.Delete(fichero);
            }
            string[] directorios = System.IO.Directory.GetDirectories(url);
            foreach (string directorio in directorios)
            {
                BorrarDirectorio(directorio);
            }
        }

        /// <summary>
        /// Moves, rather than copies, each file of origen into destino and recurses into
        /// subdirectories, then clears the remaining files from origen. File names are appended to
        /// destino without a separator, so destino must end with one for the files to land inside
        /// it.
        /// </summary>
        private void CopiaDirectorio(string origen, string destino)
        {
            // Creamos el directorio
            System.IO.Directory.CreateDirectory(destino);

            // Copiamos los ficheros
            string[] ficheros = System.IO.Directory.GetFiles(origen);
            foreach (string fichero in ficheros)
            {
                System.IO.FileInfo fichero2 = new System.IO.FileInfo(fichero);
                fichero2.MoveTo(destino + fichero2.Name);
            }

            // Ahora con los subdirectorios
            string[] directorios = System.IO.Directory.GetDirectories(origen);
            foreach (string directorio in directorios)
            {
                System.IO.DirectoryInfo directorio2 = new System.IO.DirectoryInfo(directorio);
                CopiaDirectorio(directorio, destino + "/" + directorio2.Name);
            }

            BorrarDirectorio(origen);

        }

        private void eliminarNodo(string idNodo)
        {
            DiagramNode ocd = null;

            string dir = "";
           
            if (System.IO.Directory.Exists(dir))
                BorrarDirectorio(dir);

            if (System.IO.File.Exists(dir + ".zip"))
            {
                System.IO.File.Delete(dir + ".zip");
            }
            

            // recorremos la lista para ver si hay q reposicionar los nodos.
            foreach (DiagramNode ocNode in DiagramContainer1.AllNodes)
            {
                // Case for a node that links onward through ParentOfIds: its neighbours are joined
                // to each other so the chain bypasses it. Example: X with ChildOfIds {A} and
                // ParentOfIds {B} leaves B with ChildOfIds {A} and A with ParentOfIds {B}.
                if (ocNode.ParentOfIds.Count > 0)
                {
                    if (ocNode.NodeID == idNodo)
                    {
                        DiagramNode padre = null;
                        DiagramNode nodo = null;
                        DiagramNode hijo = null;

                        // padre becomes the node named in ocNode.ParentOfIds[0] and hijo the node
                        // named in ocNode.ChildOfIds[0]; either stays null when not found.
                        foreach (DiagramNode hijoOAscendiente in DiagramContainer1.AllNodes)
                        {
                            if (ocNode.ParentOfIds.Count == 0)
                            {
                            }
                            else
                            {
                                if (hijoOAscendiente.NodeID == ocNode.ParentOfIds[0])
                                    padre = hijoOAscendiente;
                            }
                            if (hijoOAscendiente.NodeID == ocNode.NodeID)
                                nodo = hijoOAscendiente;

                            if (ocNode.ChildOfIds.Count == 0)
                            {
                            }
                            else
                            {
                                if (hijoOAscendiente.NodeID == ocNode.ChildOfIds[0])
                                    hijo = hijoOAscendiente;
                            }
                        }

                        // When only one neighbour exists, its link toward the removed node is
                        // cleared instead of being redirected.
                        if (padre != null)
                        {
                            padre.ChildOfIds.Clear();
                            if (hijo != null)
                            {
                                padre.ChildOfIds.Add(hijo.NodeID);
                            }
                            
                        }
                        if (hijo != null)
                        {
                            hijo.ParentOfIds.Clear();
                            if (padre != null)
                            {
                                hijo.ParentOfIds.Add(padre.NodeID);
                            }  
                        }
                        ocd = ocNode;
                        break;
                    }
                }
                else
                {
                    // Case for a node without ParentOfIds: the node it names in ChildOfIds[0] has
                    // its own ParentOfIds cleared, so that node becomes the new end of the chain.
                    string ascendiente = null;
                    if (ocNode.NodeID == idNodo)
                    {
                        if (ocNode.ChildOfIds.Count != 0)
                            ascendiente = ocNode.ChildOfIds[0];
                        ocd = ocNode;
                    }

                    foreach (DiagramNode hijoOAscendiente in DiagramContainer1.AllNodes)
                    {
                        if (hijoOAscendiente.NodeID == ascendiente)
                        {
                            hijoOAscendiente.ParentOfIds.Clear();
                            break;
                        }

                    }
                }
            }

            // Removal waits until after the loop, since removing from AllNodes while enumerating
            // it with foreach would throw InvalidOperationException.
            if (ocd != null)
                DiagramContainer1.AllNodes.Remove(ocd);

            // Icons are recomputed because removal can change which nodes have an empty
            // ChildOfIds.
            actualizaCarpetas(DiagramContainer1);
            salvarDiagramaASession();
        }

        /// <summary>
        /// Resets every node's icon from two facts: whether its current ImageUrl contains
        /// carpetaError (error icons), and whether ChildOfIds is empty (plain icon) or not (arrow
        /// variant). The per-type icons set when nodes were created are replaced as well.
        /// </summary>
        private void actualizaCarpetas(DiagramContainer cont)
        {
            foreach (DiagramNode f in cont.AllNodes)
            {
                if (f.ImageUrl.Contains("carpetaError"))
                {
                    if (f.ChildOfIds.Count == 0)
                        f.ImageUrl = "../images/activityError.png";
                    else
                        f.ImageUrl = "../images/activityErrorFlecha.png";

                }
                else
                {
                    if (f.ChildOfIds.Count == 0)
                        f.ImageUrl = "../images/activity.png";
                    else
                        f.ImageUrl = "../images/activityflecha.png";
                }
            }

        }

        /// <summary>
        /// Reposiciona un nodo en una determinada posición dentro de un diagrama cíclico.
        /// </summary>
        /// <param name="idNodo">Identificador del nodo a recolocar</param>
        /// <param name="nuevapos">Nueva posición para el nodo a recolocar</param>
        private void Reposicionar(string idNodo, int nuevapos)
        {
            // Reload the saved diagram before relinking.
            if (Session["diagrama"] != null)
            {
                DiagramContainer1 = (DiagramContainer)Session["diagrama"];
            }

            // Buscamos el nodo
            if (nuevapos == 0)
            {
                // El padre del nodo a reposicionar, ahora es el padre de ese nodo
                // El hijo del nodo a reposicionar, ahora es hijo del padre del nodo a reposicionar
                DiagramNode ocd = null;
                DiagramNode ocd2 = null;
                DiagramNode padre = null;
                DiagramNode hijo = null;

                string padreDeNuevoNodo = "";
                string hijoDeNuevoNodo = "";

                // Both branches first detach the node. padreDeNuevoNodo is the id in its
                // ChildOfIds[0] and hijoDeNuevoNodo the id in its ParentOfIds[0]; each stays empty
                // when its list is empty.
                foreach (DiagramNode ocNode in DiagramContainer1.AllNodes)
                {
                    if (ocNode.NodeID == idNodo)
                    {
                        ocd2 = ocNode;
                        if (ocNode.ChildOfIds.Count > 0)
                        {
                            padreDeNuevoNodo = ocNode.ChildOfIds[0];
                        }
                        if (ocNode.ParentOfIds.Count > 0)
                        {
                            hijoDeNuevoNodo = ocNode.ParentOfIds[0];
                        }
                        break;
                    }
                }
                // ocd and hijo are the node objects for those two ids, or null when no node
                // matches.
                foreach (DiagramNode ocNode in DiagramContainer1.AllNodes)
                {
                    if (ocNode.NodeID == padreDeNuevoNodo)
                    {
                        ocd = ocNode;
                    }
                    if (ocNode.NodeID == hijoDeNuevoNodo)
                    {
                        hijo = ocNode;
                    }
                }

                //Actualizamos el hijo
                if (ocd != null)
                {
                    // The neighbours are joined around the moving node: hijo points back to ocd
                    // through ChildOfIds, and ocd points forward to hijo through ParentOfIds. With
                    // no hijo, ocd's ParentOfIds is cleared and ocd ends the chain.
                    if (hijo != null)
                    {
                        if (hijo.ChildOfIds.Count != 0)
                        {
                            hijo.ChildOfIds.Clear();    // Eliminamos la posible referencia de la imagen anterior.
                        }
                        hijo.ChildOfIds.Add(padreDeNuevoNodo);
                    }
                    else
                        ocd.ParentOfIds.Clear();

                }
                //Actualizamos el padre
                if (hijo != null)
                {
                    if (ocd != null)
                    {
                        if (ocd.ParentOfIds.Count != 0)
                        {
                            ocd.ParentOfIds.Clear();
                        }
                        ocd.ParentOfIds.Add(hijoDeNuevoNodo);
                    }
                }

                // Position 0: the current start node (first with an empty ChildOfIds) now names
                // the moved node in ChildOfIds. The moved node, with its ChildOfIds cleared, names
                // the old start in ParentOfIds, so it becomes the new start.
                foreach (DiagramNode padre2 in DiagramContainer1.AllNodes)
                {
                    if (padre2.ChildOfIds.Count == 0)
                    {
                        if (ocd2.ParentOfIds.Count != 0)
                        {
                            ocd2.ParentOfIds.Clear();
                        }
                        ocd2.ParentOfIds.Add(padre2.NodeID);
                        if (ocd2.ChildOfIds.Count != 0)
                        {
                            ocd2.ChildOfIds.Clear();
                        }
                        padre2.ChildOfIds.Add(ocd2.NodeID);
                        break;
                    }
                }



            }
            else
            {
                DiagramNode ocd = null;
                DiagramNode ocd2 = null;
                DiagramNode padre = null;
                DiagramNode hijo = null;

                string padreDeNuevoNodo = "";
                string hijoDeNuevoNodo = "";
                string ascendiente = "";
                foreach (DiagramNode ocNode in DiagramContainer1.AllNodes)
                {
                    if (ocNode.NodeID == idNodo)
                    {
                        ocd2 = ocNode;
                        if (ocNode.ChildOfIds.Count > 0)
                        {
                            padreDeNuevoNodo = ocNode.ChildOfIds[0];
                        }
                        if (ocNode.ParentOfIds.Count > 0)
                        {
                            hijoDeNuevoNodo = ocNode.ParentOfIds[0];
                        }
                        break;
                    }
                }
                foreach (DiagramNode ocNode in DiagramContainer1.AllNodes)
                {
                    if (ocNode.NodeID == padreDeNuevoNodo)
                    {
                        ocd = ocNode;
                    }
                    if (ocNode.NodeID == hijoDeNuevoNodo)
                    {
                        hijo = ocNode;
                    }
                }
                // Find the start node to count from. If the start is the moving node itself,
                // counting begins at the node in its ParentOfIds[0], which becomes the start once
                // the node leaves; that read throws when the moving node has no ParentOfIds.
                DiagramNode nodoFinal = null;
                string idNodoFinal = "";
                // buscar hijo del nodo final....
                foreach (DiagramNode padre2 in DiagramContainer1.AllNodes)
                {
                    if (padre2.ChildOfIds.Count == 0)
                    {
                        if (padre2.NodeID == idNodo)
                        {
                            idNodoFinal = padre2.ParentOfIds[0];
                        }
                        nodoFinal = padre2;
                        break;
                    }
                }
                if (idNodoFinal != "")
                {
                    // ahora se saca el nodo final...
                    foreach (DiagramNode padre2 in DiagramContainer1.AllNodes)
                    {
                        if (padre2.NodeID == idNodoFinal)
                        {
                            nodoFinal = padre2;
                        }
                    }
                }

                //Actualizamos el hijo
                if (ocd != null)
                {
                    if (hijo != null)
                    {
                        if (hijo.ChildOfIds.Count != 0)
                        {
                            hijo.ChildOfIds.Clear();    // Eliminamos la posible referencia de la imagen anterior.
                        }
                        hijo.ChildOfIds.Add(padreDeNuevoNodo);
                    }
                    else
                        ocd.ParentOfIds.Clear();
                }
                else
                {
                    // When the moving node was the start, its former successor loses its
                    // ChildOfIds and becomes the new start.
                    if (hijo != null)
                        hijo.ChildOfIds.Clear();
                }
                //Actualizamos el padre
                if (hijo != null)
                {
                    if (ocd != null)
                    {
                        if (ocd.ParentOfIds.Count != 0)
                        {
                            ocd.ParentOfIds.Clear();
                        }
                        ocd.ParentOfIds.Add(hijoDeNuevoNodo);
                    }
                }

                string nuevonodoFinal = "";
                // nodoFinal is null when no node has an empty ChildOfIds, and reading NodeID then
                // throws.
                ascendiente = nodoFinal.NodeID;
                // Walk nuevapos steps along ParentOfIds[0] from nodoFinal. nuevonodoFinal ends as
                // the node at position nuevapos - 1, and ascendiente as the node at position
                // nuevapos, cleared when the chain ends first.
                for (int i = 0; i < nuevapos; i++)
                {
                    if (i == nuevapos - 1)
                    {
                        nuevonodoFinal = ascendiente;
                    }
                    foreach (DiagramNode ocNode in DiagramContainer1.AllNodes)
                    {
                        if (ocNode.NodeID == ascendiente)
                        {
                            if (ocNode.ParentOfIds.Count != 0)
                            {
                                ascendiente = ocNode.ParentOfIds[0];
                                break;
                            }
                            else
                                ascendiente = "";
                        }
                    }
                }
                DiagramNode nodonuevo = null;
                foreach (DiagramNode padre2 in DiagramContainer1.AllNodes)
                {
                    if (padre2.NodeID == ascendiente)
                        padre = padre2;
                    if (padre2.NodeID == nuevonodoFinal)
                        nodonuevo = padre2;
                }

                // The moved node is inserted between nodonuevo and padre, landing at index
                // nuevapos. Example: chain S, A, B, X with X moved to 1: X is detached from B, the
                // walk gives nodonuevo S and padre A, and the chain becomes S, X, A, B.
                if (padre != null)
                    padre.ChildOfIds.Clear();

                if (padre != null) padre.ChildOfIds.Add(ocd2.NodeID);


                ocd2.ParentOfIds.Clear();
                if (padre != null) ocd2.ParentOfIds.Add(padre.NodeID);

                if (nodonuevo != null)
                {
                    if (nodonuevo.ParentOfIds.Count != 0)
                    {
                        nodonuevo.ParentOfIds.Clear();
                    }
                    nodonuevo.ParentOfIds.Add(ocd2.NodeID);

                    ocd2.ChildOfIds.Clear();
                    ocd2.ChildOfIds.Add(nodonuevo.NodeID);
                }
            }
            // Icons depend on ChildOfIds, which the relinking changed, so they are recomputed
            // before saving.
            actualizaCarpetas(DiagramContainer1);
            salvarDiagramaASession();
        }



        private void ActualizaPos()
        {
        }

        /// <summary>
        /// Node adds, deletes, moves and BorrarTodos end here so a later request can reload the
        /// diagram from Session["diagrama"].
        /// </summary>
        private void salvarDiagramaASession()
        {
            Session["diagrama"] = DiagramContainer1;
        }

        private void managePost()
        {

        }
        /// <summary>
        /// Session counter: each call increments and returns it, starting at 1 in a new session and
        /// wrapping after 1000, so a stored 1000 yields 0 on the next call.
        /// </summary>
        int numeroCuaderno()
        {
            // Crear el número para los cuadernos
            if (Session["numeroCuaderno"] != null)
            {

            }
            else
            {
                Session["numeroCuaderno"] = 0;
            }
            int num = (int)Session["numeroCuaderno"];
            num++;
            if (num > 1000)
                num = 0;
            Session["numeroCuaderno"] = num;
            return num;
        }

        protected string preAddFUA()
        {
            return "";
        }
        private string postUploadScript()
        {
            return "";
        }


        private void postAddFUA()
        {

        }

        private string DameCuadernoPorNombre(String cuaderno)
        {
            return "";

        }

        private string recortarAnCaracteres(string nombreFichero, int n)
        {
            // Strips a leading cuaderno_scorm_ in any letter case, but only from names longer than
            // 15 characters.
            if (nombreFichero.Length > 15)
                if (nombreFichero.Substring(0, 15).ToLower().Equals("cuaderno_scorm_"))
                    nombreFichero = nombreFichero.Substring(15, nombreFichero.Length - 15);
            // Word removals are case-sensitive and cover only the two casings shown, so CUADERNO
            // survives.
            nombreFichero = nombreFichero.Replace("cuaderno", "");
            nombreFichero = nombreFichero.Replace("Cuaderno", "");
            nombreFichero = nombreFichero.Replace("scorm", "");
            nombreFichero = nombreFichero.Replace("Scorm", "");
            // A single pass turns __ into _, so ___ becomes __. Spaces are replaced afterwards and
            // can create new double underscores, as in "a _b" becoming a__b.
            nombreFichero = nombreFichero.Replace("__", "_");
            nombreFichero = nombreFichero.Replace(" ", "_");
            nombreFichero = nombreFichero.Replace("(", "");
            nombreFichero = nombreFichero.Replace(")", "");
            nombreFichero = nombreFichero.Replace("[", "");
            nombreFichero = nombreFichero.Replace("{", "");
            nombreFichero = nombreFichero.Replace("}", "");
            nombreFichero = nombreFichero.Replace("]", "");
            nombreFichero = nombreFichero.Replace("/", "");
            nombreFichero = nombreFichero.Replace("\\", "");
            nombreFichero = nombreFichero.Replace("%", "");
            nombreFichero = nombreFichero.Replace("#", "");
            nombreFichero = nombreFichero.Replace("@", "");
            nombreFichero = nombreFichero.Replace("-", "");
            nombreFichero = nombreFichero.Replace(",", "");
            nombreFichero = nombreFichero.Replace(";", "");
            nombreFichero = nombreFichero.Replace("=", "");
            nombreFichero = nombreFichero.Replace(":", "");
            nombreFichero = nombreFichero.Replace("?", "");
            nombreFichero = nombreFichero.Replace("¿", "");
            nombreFichero = nombreFichero.Replace("¡", "");
            nombreFichero = nombreFichero.Replace("!", "");
            // Results under three characters get scorm prepended: ab becomes scormab. Whole method
            // example: Cuaderno_SCORM_Mi (tema) 1 loses its prefix, has its spaces turned into
            // underscores and its brackets removed, and becomes Mi_tema_1.
            if (nombreFichero == "" || nombreFichero.Length < 3)
                nombreFichero = "scorm" + nombreFichero;

            // Accent removal runs after the length check, so it can still shorten the name; dots
            // are removed afterwards because NormalizarSinAcentos keeps them.
            nombreFichero = NormalizarSinAcentos(nombreFichero);
            // Los puntos quedan raros
            nombreFichero = nombreFichero.Replace(".", "");
            // Final cut to n characters, 30 for node labels.
            if (nombreFichero.Length > n)
                nombreFichero = nombreFichero.Substring(0, n);

            if (Session["lstCuadernos"] != null)
            {
            }

            return nombreFichero;
        }

        private bool Contiene(string p)
        {
            return false;
        }

        public static String NormalizarSinAcentos(string textoOriginal)
        {
            // FormD splits accented letters into a base letter and a combining mark. The regex
            // then drops every character outside ASCII letters, digits, ?, space, _, - and ., so
            // Canción becomes Cancion, while letters with no ASCII base disappear entirely.
            String textoNormalizado = textoOriginal.Normalize(NormalizationForm.FormD);
            Regex rx = new Regex("[^a-zA-Z0-9? _\\-\\.]");
            String res = rx.Replace(textoNormalizado, "");

            // Results are capped at 55 characters.
            if (res.Length > 55)
            {
                res = res.Substring(0, 55);
            }
            return res;
        }

        protected void FakeRefreshButton_Click(object sender, EventArgs e)
        {
        }

        protected void BorrarTodos(object sender, EventArgs e)
        {
            // Removes every node whose NodeID is not null, then saves the resulting list to the
            // session.
            DiagramContainer1.AllNodes.RemoveAll(cNode => cNode.NodeID != null);

            salvarDiagramaASession();
        }

        /// <summary>
        /// Lays the chain out in rows of five, snaking right and left. The start node (last with an
        /// empty ChildOfIds) goes to (0, 0), and each following node is the one whose ChildOfIds[0]
        /// names the current node.
        /// </summary>
        protected void Reordenar(object sender, EventArgs e)
        {
            int nuevaX, nuevaY;
            if (DiagramContainer1.AllNodes.Count > 0)
            {
                nuevaX = 0;
                nuevaY = 0;
                // reposionar nodos
                DiagramNode nodo = null;
                foreach (DiagramNode ocNode in DiagramContainer1.AllNodes)
                {
                    if (ocNode.ChildOfIds.Count == 0)
                    {
                        nodo = ocNode;
                    }
                }
                if (nodo != null)
                {
                    nodo.YPos = nuevaY;
                    nodo.XPos = nuevaX;
                }
                int frecuenciaX = 120; // cada cuantas columnas se cambia de signo
                int frecuenciaY = 120;
                // Trace: nodes 1 to 4 go to x 120, 240, 360, 480 on y 0. When cont reaches 5, y
                // grows by 120 and the x step flips, so node 5 sits under node 4 at (480, 120).
                // Nodes 6 to 9 then move back to x 0, where the next row turns again.
                int cont = 1;   // Va contando los hijos y resetea al llegar a cinco.
                do
                {
                    foreach (DiagramNode ocNode in DiagramContainer1.AllNodes)
                    {
                        if (ocNode.ChildOfIds.Count > 0)
                        {
                            if (ocNode.ChildOfIds[0] == nodo.NodeID)
                            {
                                if (cont % 5 != 0)
                                {
                                    nuevaX += frecuenciaX;
                                }
                                ocNode.YPos = nuevaY;
                                ocNode.XPos = nuevaX;
                                nodo = ocNode;
                                cont++;
                                if (cont % 5 == 0)
                                {
                                    nuevaY += frecuenciaY;
                                    frecuenciaX *= -1;
                                }
                                break;
                            }
                        }
                    }
                }
                while (nodo.ParentOfIds.Count > 0);
            }

            // Registered through ScriptManager so the startup script also runs after partial-page
            // postbacks.
            ScriptManager.RegisterStartupScript(this, GetType(), "refrescoEliminarHistorial", "r.click();", true);
        }
    }
}
