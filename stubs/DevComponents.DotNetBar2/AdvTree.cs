// Stands in for DevComponents.AdvTree (AdvTree, Node, NodeCollection, cell-check events) on top of TreeView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace DevComponents.AdvTree
{
    public class AdvTree : TreeView
    {
        bool raising;
        public AdvTree()
        {
            Nodes = new NodeCollection(base.Nodes);
            CheckBoxes = true;
            HideSelection = false;
        }

        public new NodeCollection Nodes { get; }
        public new Node SelectedNode { get => (Node)base.SelectedNode; set => base.SelectedNode = value; }
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public List<ElementStyle> Styles { get; } = new List<ElementStyle>();
        public string LicenseKey { get; set; }

        public new event AdvTreeCellEventHandler AfterCheck;

        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            base.OnAfterCheck(e);
            if (raising || !(e.Node is Node n)) return;
            raising = true;
            try { AfterCheck?.Invoke(this, new AdvTreeCellEventArgs(eTreeAction.Mouse, new Cell(n))); }
            finally { raising = false; }
        }


        /// <summary>Opens a node's context menu on right click (after selecting the node).</summary>
        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseClick(e);
            if (e.Button != MouseButtons.Right || !(e.Node is Node n)) return;
            SelectedNode = n;
            (n.ContextMenu as ContextMenuStrip)?.Show(this, e.Location);
        }
    }

    public class Node : TreeNode
    {
        public Node() { Nodes = new NodeCollection(base.Nodes); }
        public Node(string text) : this() { Text = text; }

        string text = "";
        /// <summary>The text as given (it may hold markup); the tree shows it without the tags.</summary>
        public new string Text { get => text; set { text = value ?? ""; base.Text = Markup(text); } }
        public new NodeCollection Nodes { get; }
        public new Node Parent => base.Parent as Node;
        /// <summary>The node's context menu (a ContextMenuStrip or the name of one).</summary>
        public new object ContextMenu { get; set; }
        public bool CheckBoxVisible { get; set; }
        public int ImageExpandedIndex { get; set; } = -1;
        public ElementStyle Style { get; set; }

        static string Markup(string s) => s == null ? "" : System.Text.RegularExpressions.Regex.Replace(s, "<[^>]+>", "");
    }

    public class NodeCollection : IEnumerable
    {
        readonly TreeNodeCollection inner;
        internal NodeCollection(TreeNodeCollection inner) { this.inner = inner; }
        public int Count => inner.Count;
        public Node this[int index] => (Node)inner[index];
        public int Add(Node node) => inner.Add(node);
        public void AddRange(Node[] nodes) { inner.AddRange(nodes); }
        public void Remove(Node node) { inner.Remove(node); }
        public void RemoveAt(int index) { inner.RemoveAt(index); }
        public void Clear() { inner.Clear(); }
        public bool Contains(Node node) => inner.Contains(node);
        public int IndexOf(Node node) => inner.IndexOf(node);
        public void Insert(int index, Node node) { inner.Insert(index, node); }
        public IEnumerator GetEnumerator() => inner.GetEnumerator();
    }

    /// <summary>How nodes are joined; the tree draws its own lines.</summary>
    public class NodeConnector { }

    public enum eTreeAction { Mouse }

    /// <summary>A node's cell; only the first cell exists here.</summary>
    public class Cell
    {
        internal Cell(Node parent) { Parent = parent; }
        public Node Parent { get; }
        public bool Checked { get => Parent.Checked; set => Parent.Checked = value; }
        public string Text { get => Parent.Text; set => Parent.Text = value; }
        /// <summary>The node's first cell carries the node's tag.</summary>
        public object Tag { get => Parent.Tag; set => Parent.Tag = value; }
    }

    public class AdvTreeCellEventArgs : EventArgs
    {
        public AdvTreeCellEventArgs(eTreeAction action, Cell cell) { Action = action; Cell = cell; }
        public eTreeAction Action { get; }
        public Cell Cell { get; }
    }


    public delegate void AdvTreeCellEventHandler(object sender, AdvTreeCellEventArgs e);
}
