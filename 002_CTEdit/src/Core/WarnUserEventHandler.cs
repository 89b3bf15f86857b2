/*
 * Declares a delegate for handlers that receive the sender and a WarnUserEventArgs.
 */
using System.Windows.Controls;
using System.Windows;
using CTEdit.Controls;
using CTEdit.Persistence;

namespace CTEdit.Core
{
  public delegate void WarnUserEventHandler(object sender, WarnUserEventArgs e);
}
