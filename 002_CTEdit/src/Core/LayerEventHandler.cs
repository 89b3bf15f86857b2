/*
 * Declares a delegate for handlers that receive the sender and a LayerEventArgs.
 */
using System.Windows.Controls;
using System.Windows;
using CTEdit.Controls;
using Log;
using System.Linq.Expressions;

namespace CTEdit.Core
{
  public delegate void LayerEventHandler(object sender, LayerEventArgs e);
}
