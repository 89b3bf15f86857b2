/*
 * AccessLevels starts at 1, so default(AccessLevels), which is 0, names no level.
 */
using System.Windows.Controls;
using System.Windows;

namespace CTEdit.Core
{
  public enum AccessLevels { User = 1, Admin = 2 }
}
