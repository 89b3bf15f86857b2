/*
 * Lets code outside an implementing editor fire ContentValueChanged through
 * RaiseContentValueChanged, because C# events can only be invoked inside their declaring type.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using Infragistics.Windows.Editors;
using Log;

namespace CTEdit.Controls.Scheduler.Editors
{
  public interface ICustomEditor
  {
    event EventHandler ContentValueChanged;
    void RaiseContentValueChanged(EventArgs e);
  }
}
