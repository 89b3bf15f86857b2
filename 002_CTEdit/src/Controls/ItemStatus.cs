/*
 * Defines ItemStatus, whose explicit values run from None 0 to Error 3, so integer comparison
 * orders them.
 */
using Infragistics.Windows.DataPresenter;
using System.Windows.Controls;
using CTEdit.Controls;
using CTEdit.Core;
using CTEdit.Persistence;

namespace CTEdit.Controls
{
  public enum ItemStatus { None = 0, Ok = 1, Warning = 2, Error = 3 };

}
