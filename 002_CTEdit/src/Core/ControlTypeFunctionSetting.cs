/*
 * Thirteen settings numbered 0 to 12 in declaration order; without a Flags attribute each value is
 * one setting, not combinable bits.
 */
using System.Windows;

namespace CTEdit.Core
{
  public enum ControlTypeFunctionSetting { Selectable, GenerateEmptyPictureForSelected, GenerateEmptyPictureForDisabled, GenerateEmptyPicture, UseBackColor, TransparentBackground, StatusIndicator, ClickedLong, PictureOnly, SimulateFunction, RotateSign, RotateSignSolid, RotateSignSolidWithBorder };
}
