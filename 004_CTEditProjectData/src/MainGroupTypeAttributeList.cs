/*
 * Defines a group element's attributes: optional Description and Key strings, a required Name
 * string and a required Address typed as xs:short, the XML Schema 16-bit integer (-32768 to
 * 32767). All four are created against the parent passed in, each with an empty default. They are
 * then registered in ListOfAttributes.
 */
using System.Collections.Generic;
using XmlLib;

namespace CTEdit.ProjectData
{
	public class MainGroupTypeAttributeList : AttributeList
	{
		XmlAttribString	_attrDescription;
		XmlAttribString	_attrKey;
		XmlAttribString	_attrName;
		XmlAttribShort	_attrAddress;

		public MainGroupTypeAttributeList ( ElementBase parent )
			: base ( parent )
		{
			_attrDescription = new XmlAttribString( parent,
				  "Description" ,
				  "" ,
				  XmlElementUsage.Optional ,
				   "xs:string");
			_attrKey = new XmlAttribString( parent,
				  "Key" ,
				  "" ,
				  XmlElementUsage.Optional ,
				   "xs:string");
			_attrName = new XmlAttribString( parent,
				  "Name" ,
				  "" ,
				  XmlElementUsage.Required ,
				   "xs:string");
			_attrAddress = new XmlAttribShort( parent,
				  "Address" ,
				  "" ,
				  XmlElementUsage.Required ,
				   "xs:short");

			// Entries are added in the order Description, Key, Name, Address, and the capacity 4
			// matches that count.
			ListOfAttributes = new List<XmlAttribBase>(4);

			ListOfAttributes.Add ( _attrDescription );
			ListOfAttributes.Add ( _attrKey );
			ListOfAttributes.Add ( _attrName );
			ListOfAttributes.Add ( _attrAddress );
		} // Constructor

		public XmlLib.XmlAttribString Description
		{
			get
			{
				return _attrDescription;
			} // get

			set
			{
				// Setters replace only the field. ListOfAttributes keeps the object added in the
				// constructor, so the two can differ after an assignment.
				_attrDescription = value;
			} // set
		} // Property

		public XmlLib.XmlAttribString Key
		{
			get
			{
				return _attrKey;
			} // get

			set
			{
				_attrKey = value;
			} // set
		} // Property

		/// <summary>
		/// Gruppenname
		/// </summary>
		public XmlLib.XmlAttribString Name
		{
			get
			{
				return _attrName;
			} // get

			set
			{
				_attrName = value;
			} // set
		} // Property

		/// <summary>
		/// Gruppenadresse
		/// </summary>
		public XmlLib.XmlAttribShort Address
		{
			get
			{
				return _attrAddress;
			} // get

			set
			{
				_attrAddress = value;
			} // set
		} // Property
	} // Class
}
