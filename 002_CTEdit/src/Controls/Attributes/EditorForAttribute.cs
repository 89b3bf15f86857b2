using System;

namespace CTEdit.Controls.Attributes
{
    /// <summary>
    /// Marks a control as the editor of values of the given type. EditorManager finds the editors
    /// of a registered assembly by this attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class EditorForAttribute : Attribute
    {
        public EditorForAttribute(Type editedType)
        {
            EditedType = editedType;
        }

        public Type EditedType { get; private set; }
    }
}
