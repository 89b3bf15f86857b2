/*
 * Declares three internal enums with implicit values counting from 0 in declaration order, so
 * reordering members changes their numbers.
 */
using System;
using CTEdit.Core;
using Log;

namespace CTEdit.Core
{
  enum AlarmLayerType { AlarmDetail, MessageDetail, NoAlarm, NoMessage }
  enum AlarmParamType { Unknown, Boolean, Text, Time, Enum, Numerical, SymbolOnlyForMessage, SymbolOnlyForAlarm }
  enum AlarmParamName { Alarmfunktion, AlarmPriority, AlarmSymbol, AlarmTextDisplay, AlarmSymbolValue1, AlarmSymbolValue0, AlarmTextValue1, AlarmTextValue0 }
}
