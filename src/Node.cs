/*
 * Describes one file or folder entry in the tree; ChildNodes starts as an empty observable list so
 * children can be added later.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace XamTreeView
{
	public class Node
	{
	    public string Name { get; set; }
	    public DateTime CreationTime { get; set; }
	    public DateTime LastAcessTime { get; set; }
	    public bool IsDirectory { get; set; }
		public ObservableCollection<Node> ChildNodes { get; set; }
		public string FullName { get; set; }

		public Node()
		{
			ChildNodes = new ObservableCollection<Node>();
		}
	}
}
