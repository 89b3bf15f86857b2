namespace XmlLib
{
    /// <summary>
    /// How often an attribute or element may occur. The generated classes use several names for
    /// the same meaning, so the aliases share the value of Required or Optional.
    /// </summary>
    public enum XmlElementUsage
    {
        Required,
        Optional,
        ELEMENT_REQUIRED = Required,
        required = Required,
        minOccursMaxOccurs1 = Required,
        minOccursMaxOccurs0 = Optional,
        minOccurs0maxOccurs1 = Optional
    }

    /// <summary>
    /// The kind of value an attribute holds; EnumType and xtEnum both name an enumeration.
    /// </summary>
    public enum XmlType
    {
        xtString,
        xtBoolean,
        xtInteger,
        xtShort,
        xtFloat,
        xtEnum,
        EnumType = xtEnum
    }
}
