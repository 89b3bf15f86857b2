using System.Windows.Controls;
using System.Windows;
using CTEdit.Controls.Attributes;
using CTEdit.Controls;
using CTEdit.Controls.Templates;
using CTEdit.Persistence.Items;
using CTEdit.SkinsAndTags;
using CTEdit.Controls.Commands;
using CTEdit.Persistence;
using CTEdit.Core.Tools;
using CTEdit.GeneralTools;

namespace CTEdit.Core
{
  /// <summary>
  /// Handler signature for warnings that are meant to be shown to the user.
  /// </summary>
  public delegate void WarnUserEventHandler(object sender, WarnUserEventArgs e);
}
