/*
 * Lists the visible symbols of the project's active skin as a sorted, grouped collection view and
 * starts a copy drag of the symbol under the pointer when the drag listener reports a drag.
 * Loading subscribes to the static project-loaded event and shows the DataContext's project.
 * Unloading unsubscribes, so the static event stops holding this control. Each newly loaded
 * project replaces the list.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using CTEdit.Core;
using CTEdit.Persistence;

namespace CTEdit.Layer_GUI
{
    /// <summary>
    /// Shows the visible symbols of the project's skin, grouped by category, as a source for
    /// dragging a symbol onto a layer item. DataContext is the DataCollection.
    /// </summary>
    public partial class SymbolsViewer : UserControl
    {
        public SymbolsViewer()
        {
            InitializeComponent();
            // Drag starts on symbolList arrive through DragStarted; the listener is not kept in a
            // field.
            DragListener dragListener = new DragListener(symbolList);
            dragListener.DragStarted += DragListener_DragStarted;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // In the designer there is no project, and the static event must not be subscribed.
            if (UiUtils.IsInDesignMode())
            {
                return;
            }
            // A control that is loaded again after Unloaded subscribes again, once per load.
            ProjectLoad.ProjectLoaded += ProjectLoad_ProjectLoaded;
            ShowSymbols((DataContext as DataCollection)?.Project);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ProjectLoad.ProjectLoaded -= ProjectLoad_ProjectLoaded;
        }

        private void ProjectLoad_ProjectLoaded(object sender, ProjectEventArgs e)
        {
            ShowSymbols(e.Project);
        }

        private void ShowSymbols(Project project)
        {
            // Without a project or skin the list is cleared rather than left showing symbols of an
            // earlier project.
            if (project == null || project.ActiveSkin == null)
            {
                symbolList.ItemsSource = null;
                return;
            }
            // Sorting is by SortOrder first, then Name: two symbols with SortOrder 1 named "B" and
            // "A" show as A, B, each under its CategoryDisplay header.
            ListCollectionView view = new ListCollectionView(project.ActiveSkin.Symbols.Where(s => s.Visible).ToList());
            view.SortDescriptions.Add(new SortDescription("SortOrder", ListSortDirection.Ascending));
            view.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            view.GroupDescriptions.Add(new PropertyGroupDescription("CategoryDisplay"));
            symbolList.ItemsSource = view;
        }

        /// <summary>
        /// Drags the symbol under the pointer; the layer items accept data of type Symbol.
        /// </summary>
        private void DragListener_DragStarted(object sender, MouseButtonEventArgs e)
        {
            // OriginalSource is the element actually hit, such as a text inside the item template,
            // whose DataContext is the Symbol.
            FrameworkElement element = e.OriginalSource as FrameworkElement;
            Symbol symbol = element == null ? null : element.DataContext as Symbol;
            if (symbol != null)
            {
                // Capture is released before DoDragDrop, which runs until the drop ends.
                symbolList.ReleaseMouseCapture();
                DragDrop.DoDragDrop(symbolList, new DataObject(typeof(Symbol), symbol), DragDropEffects.Copy);
            }
        }
    }
}
