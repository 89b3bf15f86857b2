/*
 * Declares a delegate for handlers that receive the sender and a ProjectEventArgs.
 */
using CTEdit.Core;

namespace CTEdit.Persistence
{
  public delegate void ProjectEventHandler(object sender, ProjectEventArgs e);
}
