using System;
using System.Collections.Generic;

namespace CTEdit.Core
{
  /// <summary>
  /// Position of an item among its siblings; Single means it is alone.
  /// </summary>
  public enum PositionInParentCollection { Single, First, Neutral, Last }
  public enum WheelbuttonPageDirection { MenuLeft, T1T3, T2T4, MenuRight };
  /// <summary>
  /// Defines the itemtype. 
  /// Only Body or Footer work properly when operating on ProjectControlPanelButtonsets level. 
  /// Also Handler items only reflect these two itemtypes. Header and Footer can only used by the Config file generation
  /// </summary>
  public enum ItemType { [Obsolete]Body, [Obsolete]Footer, Header, };
  /// <summary>
  /// Only Button, Text and Custom are meant for new items; the two directional styles are obsolete.
  /// </summary>
  public enum ItemStyle { Button, Text, [Obsolete]ButtonVertical, [Obsolete]ButtonHorizontal, Custom };
  public enum SkinTextAlign { Center, Left, Right }
  /// <summary>
  /// Chooses whether parameters are produced for the ETS setup tool or for the SD card.
  /// </summary>
  public enum ParameterTargetType { ets, sdcard };
  public enum FunctionValueConversionType { Number, Boolean, Percent };
  public enum FunctionValueEditorType { Number, List, FloatingPointNumber };

  /// <summary>
  /// The generationmode defines the output, event a reduced area, where the renderengine will be calculate the dimensions for a skin but not really generate the output.
  /// </summary>
  public enum GenerationMode { Preview, Output, MemoryCalculate };
  /// <summary>
  /// Explicit values are even and spaced by two, so they must not be renumbered; stored or
  /// generated data may depend on them.
  /// </summary>
  public enum SchedulerDataCategory { Heating = 2, Scene = 4, Channel = 6 }
}
