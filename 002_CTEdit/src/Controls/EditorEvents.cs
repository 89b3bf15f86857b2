/*
 * Declares EditorEventHandler, a delegate shaped like System.EventHandler but a separate type, so
 * the two do not convert to each other implicitly.
 */
using System;
using CTEdit.Controls.Attributes;
using System.Windows.Controls;
using System.Windows;
using CTEdit.GeneralTools;
using CTEdit.Persistence.Items;
using CTEdit.Controls.Commands;
using Infragistics.Windows.Editors;
using CTEdit.SkinsAndTags;
using CTEdit.Visualization.Interfaces;
using Log;

namespace CTEdit.Controls
{
  public delegate void EditorEventHandler(object sender, EventArgs e);
}
