using System.Windows.Controls;
using System.Windows;
using CTEdit.Controls.Attributes;
using CTEdit.Controls;
using CTEdit.Controls.Templates;
using CTEdit.Persistence.Items;
using CTEdit.SkinsAndTags;
using CTEdit.Controls.Commands;
using CTEdit.Persistence;
using CTEdit.GeneralTools;
using CTEdit.Core.Tools;

namespace CTEdit.Core
{
  /// <summary>
  /// WithDependency marks a layer whose handling depends on another layer.
  /// </summary>
  public enum LayerType { TopLayer, OtherLayer, HiddenLayer, WithDependency }
}
