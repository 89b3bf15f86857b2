using System.Windows;
using System.Windows.Controls;
using CTEdit.Core;

namespace CTEdit.Controls
{
    /// <summary>
    /// Base of the editor's user controls that work on the application data. ActiveData is an
    /// inherited dependency property, so a control placed inside the editor (also one made by a
    /// template) gets the editor's data without code setting it. It is registered as attached,
    /// because only then does WPF pass an inherited value through elements of other types.
    /// </summary>
    public class RCUserControl : UserControl
    {
        public static readonly DependencyProperty ActiveDataProperty = DependencyProperty.RegisterAttached("ActiveData",
            typeof(DataCollection), typeof(RCUserControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Context of the application, the static place for the project, library and workspace data.
        /// </summary>
        public DataCollection ActiveData
        {
            get { return (DataCollection)GetValue(ActiveDataProperty); }
            set { SetValue(ActiveDataProperty, value); }
        }
    }
}
