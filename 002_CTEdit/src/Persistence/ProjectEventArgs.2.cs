using CTEdit.SkinsAndTags;
using CTEdit.Controls.Attributes;
using CTEdit.Core;
using CTEdit.GeneralTools;

namespace CTEdit.Persistence
{
  /// <summary>
  /// Handler signature for project events carrying ProjectEventArgs.
  /// </summary>
  public delegate void ProjectEventHandler(object sender, ProjectEventArgs e);
}
