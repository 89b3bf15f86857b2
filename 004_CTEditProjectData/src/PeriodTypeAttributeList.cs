/*
 * Declares seven required boolean attributes, one per weekday from Monday to Sunday. Each is typed
 * xs:boolean, has an empty default and is bound to the parent element passed in. The constructor
 * creates all seven and then registers them in ListOfAttributes in week order. Each property
 * returns or replaces its own field.
 */
using System.Collections.Generic;
using XmlLib;

namespace CTEdit.ProjectData
{
	public class PeriodTypeAttributeList : AttributeList
	{
		XmlAttribBoolean	_attrMonday;
		XmlAttribBoolean	_attrTuesday;
		XmlAttribBoolean	_attrWednesday;
		XmlAttribBoolean	_attrThursday;
		XmlAttribBoolean	_attrFriday;
		XmlAttribBoolean	_attrSaturday;
		XmlAttribBoolean	_attrSunday;

		public PeriodTypeAttributeList ( ElementBase parent )
			: base ( parent )
		{
			// Every day uses the same four settings, so only the attribute name differs between
			// the seven calls.
			_attrMonday = new XmlAttribBoolean( parent,
				  "Monday" ,
				  "" ,
				  XmlElementUsage.Required ,
				   "xs:boolean");
			_attrTuesday = new XmlAttribBoolean( parent,
				  "Tuesday" ,
				  "" ,
				  XmlElementUsage.Required ,
				   "xs:boolean");
			_attrWednesday = new XmlAttribBoolean( parent,
				  "Wednesday" ,
				  "" ,
				  XmlElementUsage.Required ,
				   "xs:boolean");
			_attrThursday = new XmlAttribBoolean( parent,
				  "Thursday" ,
				  "" ,
				  XmlElementUsage.Required ,
				   "xs:boolean");
			_attrFriday = new XmlAttribBoolean( parent,
				  "Friday" ,
				  "" ,
				  XmlElementUsage.Required ,
				   "xs:boolean");
			_attrSaturday = new XmlAttribBoolean( parent,
				  "Saturday" ,
				  "" ,
				  XmlElementUsage.Required ,
				   "xs:boolean");
			_attrSunday = new XmlAttribBoolean( parent,
				  "Sunday" ,
				  "" ,
				  XmlElementUsage.Required ,
				   "xs:boolean");

			// Capacity 7 matches the seven days; Monday is entry 0 and Sunday is entry 6.
			ListOfAttributes = new List<XmlAttribBase>(7);

			// This order decides the position of each day in ListOfAttributes. Any code that walks
			// the list by index depends on Monday coming first.
			ListOfAttributes.Add ( _attrMonday );
			ListOfAttributes.Add ( _attrTuesday );
			ListOfAttributes.Add ( _attrWednesday );
			ListOfAttributes.Add ( _attrThursday );
			ListOfAttributes.Add ( _attrFriday );
			ListOfAttributes.Add ( _attrSaturday );
			ListOfAttributes.Add ( _attrSunday );
		} // Constructor

		public XmlLib.XmlAttribBoolean Monday
		{
			get
			{
				return _attrMonday;
			} // get

			set
			{
				// Assigning a property replaces only the field. ListOfAttributes still holds the
				// Monday object created in the constructor, so the two can then differ.
				_attrMonday = value;
			} // set
		} // Property

		public XmlLib.XmlAttribBoolean Tuesday
		{
			get
			{
				return _attrTuesday;
			} // get

			set
			{
				_attrTuesday = value;
			} // set
		} // Property

		public XmlLib.XmlAttribBoolean Wednesday
		{
			get
			{
				return _attrWednesday;
			} // get

			set
			{
				_attrWednesday = value;
			} // set
		} // Property

		public XmlLib.XmlAttribBoolean Thursday
		{
			get
			{
				return _attrThursday;
			} // get

			set
			{
				_attrThursday = value;
			} // set
		} // Property

		public XmlLib.XmlAttribBoolean Friday
		{
			get
			{
				return _attrFriday;
			} // get

			set
			{
				_attrFriday = value;
			} // set
		} // Property

		public XmlLib.XmlAttribBoolean Saturday
		{
			get
			{
				return _attrSaturday;
			} // get

			set
			{
				_attrSaturday = value;
			} // set
		} // Property

		public XmlLib.XmlAttribBoolean Sunday
		{
			get
			{
				return _attrSunday;
			} // get

			set
			{
				// The same holds here: after Sunday is set, entry 6 of ListOfAttributes is still
				// the constructor's object.
				_attrSunday = value;
			} // set
		} // Property
	} // Class
}
