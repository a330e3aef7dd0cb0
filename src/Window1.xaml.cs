/*
 * Shows the C drive as a lazily loaded tree in a xamDataGrid. The constructor wires the grid
 * events, lists the drive root's folders and files into source, and binds the grid to it.
 * Expanding a folder record reads that folder into its node's ChildNodes, and unreadable folders
 * lose their expansion arrow. Top-level records use the "master" layout and nested ones use
 * "nested". Each layout other than the first has its visible label widths bound to the first
 * layout's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using System.IO;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Windows.Shapes;
using System.Windows;

namespace XamTreeView
{
	/// <summary>
	/// Interaction logic for Window1.xaml
	/// </summary>
	public partial class Window1 : System.Windows.Window
	{
		ObservableCollection<Node> source = new ObservableCollection<Node>();
		FieldLayout parent;

		public Window1()
		{
			this.InitializeComponent();

			DriveInfo drive = new DriveInfo("C:\\");
			DirectoryInfo root = drive.RootDirectory;

			xamDataGrid1.AssigningFieldLayoutToItem += new EventHandler<AssigningFieldLayoutToItemEventArgs>(xamDataGrid1_AssigningFieldLayoutToItem);
			xamDataGrid1.FieldLayoutInitialized += new EventHandler<FieldLayoutInitializedEventArgs>(xamDataGrid_FieldLayoutInitialized);
			xamDataGrid1.RecordExpanding += new EventHandler<RecordExpandingEventArgs>(xamDataGrid1_RecordExpanding);

			// Read before DataSource is set, since the layout initialization handler dereferences
			// parent.
			parent = xamDataGrid1.FieldLayouts[0];

			LoadOnDemand(root, source);
			xamDataGrid1.DataSource = source;
		}

		void xamDataGrid1_AssigningFieldLayoutToItem(object sender, AssigningFieldLayoutToItemEventArgs e)
		{
			// A record with no parent expandable field record is top-level.
			if(e.ParentExpandableFieldRecord == null)
				e.FieldLayout = xamDataGrid1.FieldLayouts["master"];
			else
				e.FieldLayout = xamDataGrid1.FieldLayouts["nested"];
		}

		private void OnLabelPresenterSizeChanged(object sender, SizeChangedEventArgs e)
		{
			LabelPresenter labelPresenter = sender as LabelPresenter;

			if(labelPresenter == null)
				return;
			// Example: LabelWidth 100 and ActualWidth 100.6 give 0.6, which is ignored;
			// ActualWidth 120 sets LabelWidth to 120.
			double widthDiff = Math.Abs(labelPresenter.Field.Settings.LabelWidth - labelPresenter.ActualWidth);

			if(widthDiff <= 1)
				return;

			labelPresenter.Field.Settings.LabelWidth = labelPresenter.ActualWidth;
		}

		void xamDataGrid1_RecordExpanding(object sender, RecordExpandingEventArgs e)
		{
			try
			{
				// Only data records carry a Node; other record types are left alone.
				if(e.Record.RecordType != RecordType.DataRecord)
					return;

				Node node = (e.Record as DataRecord).DataItem as Node;

				if(node.IsDirectory)
				{
					DirectoryInfo currentFolder = new DirectoryInfo(node.FullName);
					// Reloads on every expansion, because LoadOnDemand clears the list first.
					LoadOnDemand(currentFolder, node.ChildNodes);
				}
				else
				{
					//Cannot expand a file node.
				}
			}
			catch(Exception ex) when(ex is UnauthorizedAccessException || ex is IOException)
			{
				// A folder that can't be read, or is gone, loses its arrow, so it cannot be expanded again.
				e.Record.ExpansionIndicatorVisibility = Visibility.Hidden;
			}
		}

		void xamDataGrid_FieldLayoutInitialized(object sender, FieldLayoutInitializedEventArgs e)
		{
			FieldLayout child = null;

			//Make sure we aren't initializing the parent field layout
			if(parent == e.FieldLayout)
				return;

			child = e.FieldLayout;

			List<Field> parentFields = parent.Fields.Where(f => f.VisibilityResolved == Visibility.Visible).ToList();
			List<Field> childFields = child.Fields.Where(f => f.VisibilityResolved == Visibility.Visible).ToList();

			// Fields are paired by position among visible ones: with 4 parent and 3 child fields,
			// only the first 3 are bound.
			int count = Math.Min(parentFields.Count, childFields.Count);

			for(int i = 0; i < count; i++)
			{
				Binding binding = new Binding();
				binding.Path = new PropertyPath("LabelWidthResolved");
				binding.Source = parentFields[i];

				// The child label then follows the parent's resolved width, so nested columns
				// match the top-level widths.
				BindingOperations.SetBinding(childFields[i].Settings, FieldSettings.LabelWidthProperty, binding);
			}
		}

		void LoadOnDemand(DirectoryInfo root, ObservableCollection<Node> source)
		{
			source.Clear();

			// Folders go in before files, so directories are listed first.
			foreach(DirectoryInfo dir in root.GetDirectories())
				source.Add(MakeNodeFromInfo(dir));

			foreach(FileInfo file in root.GetFiles())
				source.Add(MakeNodeFromInfo(file));
		}

		Node MakeNodeFromInfo(FileSystemInfo info)
		{
			return new Node
			{
				Name = info.Name,
				CreationTime = info.CreationTime,
				LastAcessTime = info.LastAccessTime,
				IsDirectory = info is DirectoryInfo,
				FullName = info.FullName
			};
		}
	}
}
