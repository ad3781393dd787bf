/*
 * Lists tutorial topics in a tree that is fully expanded once it loads, and opens the selected
 * topic's URL through the shell.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using PackageExplorer.Models;

namespace PackageExplorer.Pages
{
	public partial class PdTutorials
	{
		public PdTutorials()
		{
			InitializeComponent();
			Loaded += PdTutorials_Loaded;
			DataContext = MainWindow._model;
		}

		private void Expand (ItemCollection items)
		{
			// Items without a generated container give null and are skipped.
			foreach (var item in items)
				(TopicsTreeView.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem)?.ExpandSubtree();
		}

		private void PdTutorials_Loaded (object sender, RoutedEventArgs e)
		{
			Expand(TopicsTreeView.Items);
		}

		private void Topics_SelectedItemChanged(object sender, RoutedEventArgs e)
		{
			TopicInfo ti = (TopicInfo)TopicsTreeView.SelectedItem;
			if (ti == null || ti.Url == null)
				return;
			// The URL opens only on tab 2, and only when more than 50 ms have passed since
			// _libSelectStart. Selections made inside that interval are ignored.
			if (MainWindow._model.CurrentTab == 2 && (Environment.TickCount - MainWindow._model._libSelectStart) > 50)
				Process.Start(ti.Url);
		}
	}
}
