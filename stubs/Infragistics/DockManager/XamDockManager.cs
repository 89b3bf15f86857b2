// Stand-in for the commercial Infragistics WPF control suite: the dock manager and its panes.
// Panes are docked around the content (left, right, bottom) and do not float or move; the saved
// layout is the visibility of each named content pane.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Xml.Linq;

namespace Infragistics.Windows.DockManager
{
    /// <summary>
    /// This enum has only three docked values; the Infragistics enum also has DockedTop and
    /// floating locations such as DockableFloating and FloatingOnly.
    /// </summary>
    public enum InitialPaneLocation
    {
        DockedLeft,
        DockedRight,
        DockedBottom,
    }

    /// <summary>Shows Content in the middle and each split pane of Panes docked at its InitialLocation.</summary>
    public class XamDockManager : ContentControl
    {
        public static readonly DependencyProperty InitialLocationProperty = DependencyProperty.RegisterAttached(
            "InitialLocation", typeof(InitialPaneLocation), typeof(XamDockManager),
            new FrameworkPropertyMetadata(InitialPaneLocation.DockedLeft, OnInitialLocationChanged));

        private readonly ObservableCollection<SplitPane> _panes = new ObservableCollection<SplitPane>();
        private DockPanel _dock;

        static XamDockManager()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XamDockManager), new FrameworkPropertyMetadata(typeof(XamDockManager)));
            FrameworkElementFactory dock = new FrameworkElementFactory(typeof(DockPanel), "PART_Dock");
            dock.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            TemplateProperty.OverrideMetadata(typeof(XamDockManager),
                new FrameworkPropertyMetadata(new ControlTemplate(typeof(XamDockManager)) { VisualTree = dock }));
        }

        public XamDockManager()
        {
            _panes.CollectionChanged += OnPanesChanged;
        }

        public ObservableCollection<SplitPane> Panes
        {
            get { return _panes; }
        }

        protected override IEnumerator LogicalChildren
        {
            get
            {
                List<object> children = new List<object>();
                if (Content != null)
                    children.Add(Content);
                children.AddRange(Panes);
                return children.GetEnumerator();
            }
        }

        public static InitialPaneLocation GetInitialLocation(DependencyObject element)
        {
            return (InitialPaneLocation)element.GetValue(InitialLocationProperty);
        }

        public static void SetInitialLocation(DependencyObject element, InitialPaneLocation value)
        {
            element.SetValue(InitialLocationProperty, value);
        }

        /// <summary>Writes the name and visibility of every named content pane as XML.</summary>
        public void SaveLayout(Stream stream)
        {
            // Only name and visibility are written here, while the Infragistics layout XML also
            // records where each pane is docked, its size and whether it floats.
            XElement root = new XElement("xamDockManager", new XAttribute("name", Name ?? string.Empty),
                ContentPanes().Select(p => new XElement("contentPane",
                    new XAttribute("name", p.Name),
                    new XAttribute("visibility", p.Visibility))));
            new XDocument(root).Save(stream);
        }

        /// <summary>Reads a layout written by SaveLayout and gives the named panes their saved
        /// visibility; names without a pane here are skipped.</summary>
        public void LoadLayout(Stream stream)
        {
            XDocument document = XDocument.Load(stream);
            Dictionary<string, ContentPane> panes = ContentPanes().ToDictionary(p => p.Name);
            foreach (XElement element in document.Root.Elements("contentPane"))
            {
                ContentPane pane;
                if (panes.TryGetValue((string)element.Attribute("name") ?? string.Empty, out pane))
                    pane.Visibility = (Visibility)Enum.Parse(typeof(Visibility), (string)element.Attribute("visibility"));
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _dock = GetTemplateChild("PART_Dock") as DockPanel;
            ArrangePanes();
        }

        private static void OnInitialLocationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamDockManager manager = LogicalTreeHelper.GetParent(d) as XamDockManager;
            if (manager != null)
                manager.ArrangePanes();
        }

        private void OnPanesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (SplitPane pane in e.OldItems)
                {
                    if (_dock != null)
                        _dock.Children.Remove(pane);
                    RemoveLogicalChild(pane);
                }
            }
            if (e.NewItems != null)
            {
                foreach (SplitPane pane in e.NewItems)
                    AddLogicalChild(pane);
            }
            ArrangePanes();
        }

        /// <summary>Puts the panes, in order, before the content in the template's DockPanel.</summary>
        private void ArrangePanes()
        {
            if (_dock == null)
                return;
            foreach (SplitPane pane in _dock.Children.OfType<SplitPane>().ToList())
                _dock.Children.Remove(pane);
            for (int i = 0; i < Panes.Count; i++)
            {
                InitialPaneLocation location = GetInitialLocation(Panes[i]);
                DockPanel.SetDock(Panes[i], location == InitialPaneLocation.DockedRight ? Dock.Right
                    : location == InitialPaneLocation.DockedBottom ? Dock.Bottom : Dock.Left);
                _dock.Children.Insert(i, Panes[i]);
            }
        }

        /// <summary>The named content panes below this manager (not those of a nested manager).</summary>
        private List<ContentPane> ContentPanes()
        {
            List<ContentPane> panes = new List<ContentPane>();
            CollectContentPanes(this, panes);
            return panes;
        }

        private static void CollectContentPanes(DependencyObject parent, List<ContentPane> panes)
        {
            foreach (DependencyObject child in LogicalTreeHelper.GetChildren(parent).OfType<DependencyObject>())
            {
                ContentPane pane = child as ContentPane;
                if (pane != null && !string.IsNullOrEmpty(pane.Name))
                    panes.Add(pane);
                if (!(child is XamDockManager))
                    CollectContentPanes(child, panes);
            }
        }
    }

    /// <summary>The document area of a dock manager; shows its split panes filling the area.</summary>
    [ContentProperty("Panes")]
    public class DocumentContentHost : Grid
    {
        public UIElementCollection Panes
        {
            get { return Children; }
        }
    }

    /// <summary>A group of panes one after another: side by side, or stacked when the splitter
    /// orientation is horizontal. The last pane takes the space left.</summary>
    [ContentProperty("Panes")]
    public class SplitPane : DockPanel
    {
        public static readonly DependencyProperty SplitterOrientationProperty = DependencyProperty.Register(
            "SplitterOrientation", typeof(Orientation), typeof(SplitPane),
            new FrameworkPropertyMetadata(Orientation.Vertical, (d, e) => ((SplitPane)d).UpdateDocks()));

        public Orientation SplitterOrientation
        {
            get { return (Orientation)GetValue(SplitterOrientationProperty); }
            set { SetValue(SplitterOrientationProperty, value); }
        }

        public UIElementCollection Panes
        {
            get { return Children; }
        }

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
            UpdateDocks();
        }

        /// <summary>
        /// Panes here sit one after another with no splitter between them, unlike Infragistics
        /// split panes, which put a draggable splitter between panes for resizing.
        /// </summary>
        private void UpdateDocks()
        {
            foreach (UIElement pane in Children)
                SetDock(pane, SplitterOrientation == Orientation.Horizontal ? Dock.Top : Dock.Left);
        }
    }

    /// <summary>Content panes as tabs; each tab shows its pane's Header.</summary>
    public class TabGroupPane : TabControl
    {
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            TabItem tab = element as TabItem;
            ContentPane pane = item as ContentPane;
            if (tab != null && pane != null)
                tab.SetBinding(HeaderedContentControl.HeaderProperty, new Binding("Header") { Source = pane });
        }
    }

    /// <summary>A pane with a header bar above its content.</summary>
    public class ContentPane : HeaderedContentControl
    {
        static ContentPane()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ContentPane), new FrameworkPropertyMetadata(typeof(ContentPane)));
            FrameworkElementFactory header = new FrameworkElementFactory(typeof(ContentPresenter));
            header.SetValue(ContentPresenter.ContentSourceProperty, "Header");
            FrameworkElementFactory bar = new FrameworkElementFactory(typeof(Border));
            bar.SetValue(DockPanel.DockProperty, Dock.Top);
            bar.SetValue(Border.BackgroundProperty, SystemColors.ControlBrush);
            bar.SetValue(Border.PaddingProperty, new Thickness(4, 2, 4, 2));
            bar.AppendChild(header);
            FrameworkElementFactory dock = new FrameworkElementFactory(typeof(DockPanel));
            dock.AppendChild(bar);
            dock.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            // The header bar in this stub shows only the Header, whereas the Infragistics content
            // pane header also carries buttons such as close and pin.
            TemplateProperty.OverrideMetadata(typeof(ContentPane),
                new FrameworkPropertyMetadata(new ControlTemplate(typeof(ContentPane)) { VisualTree = dock }));
        }
    }
}
