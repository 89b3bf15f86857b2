/*
 * Internal enum in which Weather is 0 and the default, and Global is 4.
 */
using Log;

namespace CTEdit.Core
{
  internal enum ControlLayerKey { Weather, Alarm, Forcible, Message, Global }
}
