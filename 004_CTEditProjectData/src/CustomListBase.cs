/*
 * Turns an XML element name into a new project-data element for the typed lists in this namespace.
 * Each list subclass registers a CustomListElementInfos under its element name through
 * AddElementInfo. CreateObject looks that name up, reads the ClassNameEnumeration stored in the
 * infos and builds the matching class with the same infos. The new element thus takes its default
 * value and usage from the list. For example, an AssociationTypeList built with the name
 * "Association" registers infos tagged AssociationType, so CreateObject("Association") on it
 * returns new AssociationType(infos).
 */
using XmlLib;

namespace CTEdit.ProjectData {
	//
	// CustomListBase is a special implementation of a ListBase class with a controlled CreateObject 
	//
	public abstract class CustomListBase : ListBase {
		/// <summary>
		/// This constructor only forwards the occurrence bounds to ListBase. Subclass constructor
		/// bodies run after it and add their element infos.
		/// </summary>
		public CustomListBase(ElementBase parent, int minOccurs, int maxOccurs) : base(parent, minOccurs, maxOccurs) 
        {
        }

        public override ElementBase CreateObject(string sElementName)
        {
            // The as cast yields null when GetElementInfo returns null or returns infos that are
            // not a CustomListElementInfos; in both cases control reaches the throw below.
            CustomListElementInfos listElementInfos = GetElementInfo(sElementName) as CustomListElementInfos;
            if (listElementInfos != null)
            {
                // Each case uses the ListElementInfos constructor, which in the classes shown is
                // the one that also builds the "value" attribute. A new element class needs a
                // ClassNameEnumeration value, a list that registers infos with it, and a case
                // here; without the case, creating it ends in the exception.
                switch (listElementInfos.ClassNameEnumeration)
                {
                    case ClassNameEnumeration.ConTouch: return new ConTouch(listElementInfos);
                    case ClassNameEnumeration.RCEditCoreChannelType: return new RCEditCoreChannelType(listElementInfos);
                    case ClassNameEnumeration.ChannelsType: return new ChannelsType(listElementInfos);
                    case ClassNameEnumeration.EtsDeviceCommunicationObjectsType: return new EtsDeviceCommunicationObjectsType(listElementInfos);
                    case ClassNameEnumeration.CommunicationObjectType: return new CommunicationObjectType(listElementInfos);
                    case ClassNameEnumeration.LanguagesType: return new LanguagesType(listElementInfos);
                    case ClassNameEnumeration.LanguageType: return new LanguageType(listElementInfos);
                    case ClassNameEnumeration.LayersType: return new LayersType(listElementInfos);
                    case ClassNameEnumeration.LayerType: return new LayerType(listElementInfos);
                    case ClassNameEnumeration.ScenesType: return new ScenesType(listElementInfos);
                    case ClassNameEnumeration.SceneType: return new SceneType(listElementInfos);
                    case ClassNameEnumeration.SchedulerDataType: return new SchedulerDataType(listElementInfos);
                    case ClassNameEnumeration.ScenariosType: return new ScenariosType(listElementInfos);
                    case ClassNameEnumeration.SchedulerScenarioType: return new SchedulerScenarioType(listElementInfos);
                    case ClassNameEnumeration.ETSParameters2SaveType: return new ETSParameters2SaveType(listElementInfos);
                    case ClassNameEnumeration.ETSParameterType: return new ETSParameterType(listElementInfos);
                    case ClassNameEnumeration.Names1Type: return new Names1Type(listElementInfos);
                    case ClassNameEnumeration.ChannelLocalizedItemType: return new ChannelLocalizedItemType(listElementInfos);
                    case ClassNameEnumeration.AssociationsType: return new AssociationsType(listElementInfos);
                    case ClassNameEnumeration.AssociationType: return new AssociationType(listElementInfos);
                    case ClassNameEnumeration.ChildrenType: return new ChildrenType(listElementInfos);
                    case ClassNameEnumeration.LayerItemType: return new LayerItemType(listElementInfos);

					case ClassNameEnumeration.TextsType: return new TextsType(listElementInfos);
					case ClassNameEnumeration.LocalizedItem1Type: return new LocalizedItem1Type(listElementInfos);
					case ClassNameEnumeration.LocalizedValueType: return new LocalizedValueType(listElementInfos);
					case ClassNameEnumeration.LocalizedItem2Type: return new LocalizedItem2Type(listElementInfos);
					case ClassNameEnumeration.GroupAddressType: return new GroupAddressType(listElementInfos);
					case ClassNameEnumeration.MiddleGroupType: return new MiddleGroupType(listElementInfos);
					case ClassNameEnumeration.MainGroupType: return new MainGroupType(listElementInfos);
					case ClassNameEnumeration.FunctionValuesType: return new FunctionValuesType(listElementInfos);
					case ClassNameEnumeration.ChannelFunctionValueType: return new ChannelFunctionValueType(listElementInfos);
						
					case ClassNameEnumeration.IntervalsType: return new IntervalsType(listElementInfos);
					case ClassNameEnumeration.SchedulerIntervalType: return new SchedulerIntervalType(listElementInfos);
					case ClassNameEnumeration.Value1Type: return new Value1Type(listElementInfos);
					// ChannelValue2TypeList registers infos tagged ChannelValue2Type, and this
					// case resolves them.
					case ClassNameEnumeration.ChannelValue2Type: return new ChannelValue2Type(listElementInfos);
					case ClassNameEnumeration.Temperature1Type: return new Temperature1Type(listElementInfos);
					case ClassNameEnumeration.Scene1Type: return new Scene1Type(listElementInfos);
					case ClassNameEnumeration.PeriodType: return new PeriodType(listElementInfos);
					case ClassNameEnumeration.ReferenceType: return new ReferenceType(listElementInfos);
					case ClassNameEnumeration.ScenarioNameType: return new ScenarioNameType(listElementInfos);
					case ClassNameEnumeration.Channel1Type: return new Channel1Type(listElementInfos);
					case ClassNameEnumeration.Names2Type: return new Names2Type(listElementInfos);
					case ClassNameEnumeration.LocalizedItem3Type: return new LocalizedItem3Type(listElementInfos);
					// The enumeration value, not the element name, picks the class: ChannelsType
					// and Channels2Type both default to the name "Channels" yet build different
					// types.
					case ClassNameEnumeration.Channels2Type: return new Channels2Type(listElementInfos);
					case ClassNameEnumeration.ChannelValue3Type: return new ChannelValue3Type(listElementInfos);
				}
            }
            // Reached when the name has no CustomListElementInfos, or when its enumeration value
            // has no case above.
            throw new XmlLibException("unexpected class type");
        }
    }
}
