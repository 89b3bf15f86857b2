/*
 * Wraps one reflected member, either a property or a field, so that its name, declared type,
 * reflected type and current value on an object can be read the same way. Each constructor sets
 * only one of the two infos, and every accessor prefers PropertyInfo when it is non-null and
 * otherwise falls back to FieldInfo. GetValue turns read failures into text made of the exception
 * type name, a space and the message, so each member yields something displayable.
 */
using System;
using System.Reflection;

namespace Ets.Plugin.Helper.RcEditUnitTests
{
    /// <summary>
    /// Daten zu einem Feld aufbereiten
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class DumpElementInfo
    {
        /// <summary>
        /// 05.09.2012
        /// </summary>
        public System.Reflection.PropertyInfo PropertyInfo
        {
            get;
            set;
        }
        /// <summary>
        /// 05.09.2012
        /// </summary>
        public System.Reflection.FieldInfo FieldInfo
        {
            get;
            set;
        }
        /// <summary>
        /// 05.09.2012
        /// </summary>
        public DumpElementInfo(System.Reflection.FieldInfo fieldInfo)
        {
            this.FieldInfo = fieldInfo;
        }

        /// <summary>
        /// 05.09.2012
        /// </summary>
        public DumpElementInfo(System.Reflection.PropertyInfo info)
        {
            this.PropertyInfo = info;
        }

        /// <summary>
        /// 05.09.2012
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public object GetValue(object obj)
        {
            object retValue;
            // The property branch wins; the field branch runs only when PropertyInfo is null, as
            // after the FieldInfo constructor.
            if (this.PropertyInfo != null)
            {
                ParameterInfo[] paraInfo = this.PropertyInfo.GetIndexParameters();
                // Konnte auch ein indexed Property sein. 
                // Bsp. this[CommandType A, t B, msg M]
                // Geht so nicht
                if (paraInfo.Length > 0)
                {
                    return "Indexed property";
                }
                else if (obj == null)
                {
                    // For properties a null target gives this marker text, while the field branch
                    // passes null on unchanged.
                    return "obj==null";
                }
                else
                    try
                    {
                        retValue = this.PropertyInfo.GetValue(obj, null);
                    }
                    catch (Exception getException)
                    {
                        // A throwing getter yields its exception type name and message instead of
                        // a value.
                        retValue = getException.GetType().Name + " " + getException.Message;
                    }
            }
            else
            {
                try
                {
                    // A field read failure, such as an instance field read with a null target, is
                    // caught below and reported the same way.
                    return this.FieldInfo.GetValue(obj);
                }
                catch (Exception ex)
                {
                    retValue = ex.GetType().Name + " " + ex.Message;
                }
            }
            return retValue;
        }
        /// <summary>
        /// 17.08.2015
        /// </summary>
        public string SortText
        {
            // Mirrors Name, so sorting by this text orders members alphabetically by name.
            get { return Name; }
        }
        /// <summary>
        /// 05.09.2012
        /// </summary>
        public string Name
        {
            get
            {
                // Same property-first rule as GetValue; with both infos null this line falls
                // through and throws.
                if (this.PropertyInfo != null)
                {
                    return this.PropertyInfo.Name;
                }
                else return this.FieldInfo.Name;

            }
        }
        /// <summary>
        /// 12.09.2012
        /// </summary>
        public Type Type
        {
            get
            {
                if (this.PropertyInfo != null)
                {
                    return this.PropertyInfo.PropertyType;
                }
                else return this.FieldInfo.FieldType;

            }
        }
        /// <summary>
        /// Gibt das reflizierte Objekt zurück.
        /// </summary>
        public Type ReflectedType
        {
            get
            {
                if (this.PropertyInfo != null)
                {
                    return this.PropertyInfo.ReflectedType;
                }
                else return this.FieldInfo.ReflectedType;//kann aber null sein.

            }
        }
        /// <summary>
        /// Gibt den Namen als Text zurück.
        /// </summary>
        public override string ToString()
        {
            // Lists and debug views show the member name.
            return this.Name;
        }
    }
}
