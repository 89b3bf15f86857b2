/*
 * Gives each element class of the project data model one tag. The element classes here pass their
 * own member to the base constructor, and the list classes pass it to their
 * CustomListElementInfos. The indentation mirrors the element nesting: SchedulerIntervalType sits
 * under IntervalsType, Value1Type under SchedulerIntervalType, and ChannelValue2Type,
 * Temperature1Type and Scene1Type under Value1Type.
 */
namespace CTEdit.ProjectData
{
    public enum ClassNameEnumeration
    {
        /// <summary>
        /// Members take implicit values from 0 in declaration order (ConTouch is 0, ChannelsType is
        /// 1), so inserting or moving a member shifts the number of every later member.
        /// </summary>
        ConTouch,
        ChannelsType,
        RCEditCoreChannelType,
            EtsDeviceCommunicationObjectsType,
            CommunicationObjectType,
        LanguagesType,
            LanguageType,
        LayersType,
            LayerType,
        ScenesType,
            SceneType,
        SchedulerDataType,
            ScenariosType,
                SchedulerScenarioType,
        ETSParameters2SaveType,
            ETSParameterType,
                Names1Type,
                    ChannelLocalizedItemType,
        AssociationsType,
            AssociationType,
                ChildrenType,
        LayerItemType,
        TextsType,
            LocalizedItem1Type,
                LocalizedValueType,
            LocalizedItem2Type,
        GroupAddressType,
            MiddleGroupType,
                MainGroupType,
        FunctionValuesType,
            ChannelFunctionValueType,
        IntervalsType,
            SchedulerIntervalType,
                Value1Type,
                ChannelValue2Type,
                Temperature1Type,
                Scene1Type,
            PeriodType,
            ReferenceType,
        ScenarioNameType,
        Channel1Type,
            Names2Type,
                LocalizedItem3Type,
            Channels2Type,
                ChannelValue3Type
    }
}
