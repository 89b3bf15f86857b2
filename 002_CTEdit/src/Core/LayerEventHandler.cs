using System.Windows.Controls;
using System.Windows;
using CTEdit.Controls.Attributes;
using CTEdit.Controls;
using CTEdit.Controls.Templates;
using CTEdit.Persistence.Items;
using CTEdit.SkinsAndTags;
using CTEdit.Controls.Commands;
using Log;
using System.Linq.Expressions;
using CTEdit.GeneralTools;
using CTEdit.Core.Tools;

namespace CTEdit.Core
{
  /// <summary>
  /// Handler signature for layer events carrying LayerEventArgs.
  /// </summary>
  public delegate void LayerEventHandler(object sender, LayerEventArgs e);
}
