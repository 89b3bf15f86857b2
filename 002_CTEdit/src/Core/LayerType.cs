/*
 * Declares four layer kinds numbered 0 to 3, with TopLayer as the default value.
 */
using System.Windows.Controls;
using System.Windows;
using CTEdit.Controls;
using CTEdit.Persistence;

namespace CTEdit.Core
{
  public enum LayerType { TopLayer, OtherLayer, HiddenLayer, WithDependency }
}
