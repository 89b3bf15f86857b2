using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using CTEdit.Controls.Attributes;

namespace CTEdit.Controls.Scheduler
{
    /// <summary>
    /// Finds the editor control for a value type. Editors are the FrameworkElement classes of the
    /// registered assemblies that carry an EditorFor attribute.
    /// </summary>
    public static class EditorManager
    {
        private static readonly Dictionary<Type, Type> s_editors = new Dictionary<Type, Type>();
        private static readonly List<Assembly> s_registered = new List<Assembly>();

        /// <summary>
        /// Collects the editors of the assembly. An assembly already registered is skipped, so the
        /// editor can call this on every load. A later registration of the same edited type wins.
        /// </summary>
        public static void RegisterAssembly(Assembly assembly)
        {
            if (assembly == null || s_registered.Contains(assembly))
            {
                return;
            }
            s_registered.Add(assembly);

            foreach (Type type in assembly.GetTypes())
            {
                if (type.IsAbstract || !typeof(FrameworkElement).IsAssignableFrom(type))
                {
                    continue;
                }
                EditorForAttribute attribute = (EditorForAttribute)Attribute.GetCustomAttribute(type, typeof(EditorForAttribute));
                if (attribute != null && attribute.EditedType != null)
                {
                    s_editors[attribute.EditedType] = type;
                }
            }
        }

        /// <summary>
        /// Returns a new editor for values of the given type, or null when the type is null or no
        /// editor is registered for it or for one of its base types.
        /// </summary>
        public static FrameworkElement CreateEditors(Type valueType)
        {
            for (Type type = valueType; type != null; type = type.BaseType)
            {
                Type editorType;
                if (s_editors.TryGetValue(type, out editorType))
                {
                    return (FrameworkElement)Activator.CreateInstance(editorType);
                }
            }
            return null;
        }
    }
}
