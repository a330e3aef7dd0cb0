// A plain stand-in for the data grid library that the window is written against, which can't be
// had here. It holds only what the window uses: it makes a record per item, raises the grid's
// events where the grid would, and shows one row of field labels per layout in use. It draws no
// data rows, cells or themes, and doesn't sort, hide or generate fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using Infragistics.Windows.DataPresenter.Events;

[assembly: XmlnsDefinition("http://infragistics.com/DataPresenter", "Infragistics.Windows.DataPresenter")]

namespace Infragistics.Windows.DataPresenter
{
	public class XamDataGrid : ContentControl
	{
		StackPanel labelRows = new StackPanel();
		HashSet<FieldLayout> initializedLayouts = new HashSet<FieldLayout>();
		IEnumerable dataSource;
		List<Record> records;

		public XamDataGrid()
		{
			Content = labelRows;
		}

		public event EventHandler<AssigningFieldLayoutToItemEventArgs> AssigningFieldLayoutToItem;
		public event EventHandler<FieldLayoutInitializedEventArgs> FieldLayoutInitialized;
		public event EventHandler<RecordExpandingEventArgs> RecordExpanding;

		public FieldLayoutSettings FieldLayoutSettings { get; set; }
		public FieldLayoutCollection FieldLayouts { get; } = new FieldLayoutCollection();

		public IEnumerable DataSource
		{
			get { return dataSource; }
			set
			{
				dataSource = value;
				records = MakeRecords(value, null);
			}
		}

		List<Record> MakeRecords(IEnumerable items, ExpandableFieldRecord parent)
		{
			List<Record> made = new List<Record>();

			foreach(object item in items)
				made.Add(new DataRecord(this, item, AssignFieldLayout(parent)));

			return made;
		}

		FieldLayout AssignFieldLayout(ExpandableFieldRecord parent)
		{
			AssigningFieldLayoutToItemEventArgs args = new AssigningFieldLayoutToItemEventArgs(parent);
			AssigningFieldLayoutToItem?.Invoke(this, args);

			if(initializedLayouts.Add(args.FieldLayout))
			{
				FieldLayoutInitialized?.Invoke(this, new FieldLayoutInitializedEventArgs(args.FieldLayout));

				StackPanel labels = new StackPanel { Orientation = Orientation.Horizontal };

				foreach(Field field in args.FieldLayout.Fields)
					labels.Children.Add(new LabelPresenter(field));

				labelRows.Children.Add(labels);
			}

			return args.FieldLayout;
		}

		internal void Expand(Record record)
		{
			RecordExpanding?.Invoke(this, new RecordExpandingEventArgs(record));

			DataRecord dataRecord = record as DataRecord;

			if(dataRecord == null)
				return;

			// Children are made afresh from the collections as the handler left them.
			dataRecord.ChildRecords.Clear();

			foreach(Field field in dataRecord.FieldLayout.Fields)
			{
				ICollection items = dataRecord.DataItem.GetType().GetProperty(field.Name)?.GetValue(dataRecord.DataItem) as ICollection;

				if(items == null)
					continue;

				ExpandableFieldRecord expandable = new ExpandableFieldRecord(this);
				expandable.ChildRecords.AddRange(MakeRecords(items, expandable));
				dataRecord.ChildRecords.Add(expandable);
			}
		}
	}

	public class FieldLayoutSettings
	{
		public bool AutoGenerateFields { get; set; }
	}

	public class FieldLayoutCollection : List<FieldLayout>
	{
		public FieldLayout this[string key]
		{
			get { return Find(layout => layout.Key == key); }
		}
	}

	public class FieldLayout
	{
		public string Key { get; set; }
		public List<Field> Fields { get; } = new List<Field>();
	}

	public class Field : DependencyObject
	{
		public static readonly DependencyProperty LabelWidthResolvedProperty = DependencyProperty.Register("LabelWidthResolved", typeof(double), typeof(Field), new PropertyMetadata(double.NaN));

		public Field()
		{
			BindingOperations.SetBinding(this, LabelWidthResolvedProperty, new Binding("LabelWidth") { Source = Settings });
		}

		public string Name { get; set; }
		public FieldSettings Settings { get; } = new FieldSettings();
		/// <summary>
		/// Always Visible in this stub, whatever the field is set to, while the library resolves a
		/// field's visibility from its Visibility setting.
		/// </summary>
		public Visibility VisibilityResolved { get { return Visibility.Visible; } }
		/// <summary>
		/// Follows only this field's own Settings.LabelWidth, so it stays NaN until that is set,
		/// while the library also falls back to layout-wide and grid-wide field settings.
		/// </summary>
		public double LabelWidthResolved { get { return (double)GetValue(LabelWidthResolvedProperty); } }
	}

	public class FieldSettings : DependencyObject
	{
		public static readonly DependencyProperty LabelWidthProperty = DependencyProperty.Register("LabelWidth", typeof(double), typeof(FieldSettings), new PropertyMetadata(double.NaN));

		public double LabelWidth
		{
			get { return (double)GetValue(LabelWidthProperty); }
			set { SetValue(LabelWidthProperty, value); }
		}
	}

	public class LabelPresenter : TextBlock
	{
		public LabelPresenter(Field field)
		{
			Field = field;
			Text = field.Name;
			SetBinding(WidthProperty, new Binding("LabelWidth") { Source = field.Settings });
		}

		public Field Field { get; }
	}

	public enum RecordType
	{
		DataRecord,
		ExpandableFieldRecord
	}

	public class Record
	{
		XamDataGrid grid;
		bool isExpanded;
		internal readonly List<Record> ChildRecords = new List<Record>();

		internal Record(XamDataGrid grid, RecordType recordType)
		{
			this.grid = grid;
			RecordType = recordType;
		}

		public RecordType RecordType { get; }
		public Visibility ExpansionIndicatorVisibility { get; set; } = Visibility.Visible;

		public bool IsExpanded
		{
			get { return isExpanded; }
			set
			{
				isExpanded = value;

				if(value)
					grid.Expand(this);
			}
		}
	}

	public class DataRecord : Record
	{
		internal DataRecord(XamDataGrid grid, object dataItem, FieldLayout fieldLayout) : base(grid, RecordType.DataRecord)
		{
			DataItem = dataItem;
			FieldLayout = fieldLayout;
		}

		public object DataItem { get; }
		internal FieldLayout FieldLayout { get; }
	}

	public class ExpandableFieldRecord : Record
	{
		internal ExpandableFieldRecord(XamDataGrid grid) : base(grid, RecordType.ExpandableFieldRecord)
		{
		}
	}
}

namespace Infragistics.Windows.DataPresenter.Events
{
	public class AssigningFieldLayoutToItemEventArgs : EventArgs
	{
		public AssigningFieldLayoutToItemEventArgs(ExpandableFieldRecord parentExpandableFieldRecord)
		{
			ParentExpandableFieldRecord = parentExpandableFieldRecord;
		}

		public ExpandableFieldRecord ParentExpandableFieldRecord { get; }
		public FieldLayout FieldLayout { get; set; }
	}

	public class FieldLayoutInitializedEventArgs : EventArgs
	{
		public FieldLayoutInitializedEventArgs(FieldLayout fieldLayout)
		{
			FieldLayout = fieldLayout;
		}

		public FieldLayout FieldLayout { get; }
	}

	public class RecordExpandingEventArgs : EventArgs
	{
		public RecordExpandingEventArgs(Record record)
		{
			Record = record;
		}

		public Record Record { get; }
	}
}
