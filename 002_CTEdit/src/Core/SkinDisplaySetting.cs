/*
 * Skin settings for one display: item settings and progress entries, with lookup methods over both
 * lists. Custom item and progress lookups first try a target of type "Function" with the
 * function's key. They then fall back to a target of type "FunctionType" with the function type's
 * key. Progress lookups also fall back from an entry for the given item type to an entry whose
 * ItemType is empty. GetSettings(type, style) throws when nothing matches, while the other lookups
 * return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CTEdit.Core
{
    public class SkinDisplaySetting
    {
        public SkinDisplaySetting()
        {
            this.Items = new List<SkinItemSetting>();
            this.Progress = new List<SkinProgress>();
        }

        public string Name { get; set; }

        public float DisplaySize { get; set; }

        public List<SkinItemSetting> Items { get; private set; }

        public List<SkinProgress> Progress { get; private set; }

        public SkinItemSetting GetSettings(ItemType type, ItemStyle style)
        {
            // Custom entries are skipped, so asking for ItemStyle.Custom always ends in the
            // exception; those entries are found through GetCustomSettings.
            foreach (SkinItemSetting s in this.Items)
            {
                if (s.Type == type )
                {
                    if (s.Style != ItemStyle.Custom)
                    {
                        if (s.Style == style)
                        {
                            return s;
                        }
                    }
                }
            }
            // Signals a missing skin entry by throwing rather than returning null, with type and
            // style in the message.
            throw new System.Exception("Skin settings for Type=" + type + " Style=" + style + " not available!");
        }

        /// <summary>
        /// retrieve skin settings for indivitual function setup
        /// </summary>
        public SkinItemSetting GetCustomSettings(ItemType type, Function function)
        {
            if (function != null)
            {
                // "Function" and "FunctionType" are the TargetType strings these lookups compare
                // against.
                SkinItemSetting skin = GetCustomSettings(type, "Function", function.Key);
                if (skin != null)
                {
                    return skin;
                }
                // A function without a function type and without its own entry yields null.
                if (function.FunctionType != null)
                {
                    // type not found fall back to function type
                    return GetCustomSettings(type, "FunctionType", function.FunctionType.Key);
                }
            }

            return null;
        }

        /// <summary>
        /// retrieve skin settings for given template name
        /// </summary>
        public SkinItemSetting GetSettings(string name, ItemType type)
        {
            // Matches by name and type only, so a Custom-style entry can be returned here; the
            // first match in list order wins.
            var items = Items.Where(item => item.Name.Equals(name) && item.Type.Equals(type));
            if (items.Count() > 0)
            {
                return items.First();
            }
            return null;
        }

        private SkinItemSetting GetCustomSettings(ItemType type, string targetType, string targetKey)
        {
            // TargetType and TargetKey of each entry must be non-null because Equals is called on
            // them.
            var items = Items.Where(item => item.Style.Equals(ItemStyle.Custom) &&
                                                item.Type.Equals(type) &&
                                                item.TargetType.Equals(targetType) &&
                                                item.TargetKey.Equals(targetKey));
            if (items.Count() > 0)
            {
                return items.First();
            }
            return null;
        }

        /// <summary>
        /// Example: for function "F1" of type "T1", with only an entry ("FunctionType","T1","")
        /// present, the "Function" query finds no elements and returns null. The "FunctionType"
        /// query then finds the untyped entry.
        /// </summary>
        public SkinProgress GetProgress(Function function, ItemType type)
        {
            if (function != null)
            {
                SkinProgress progress = GetProgress("Function", function.Key, type);
                if (progress != null)
                {
                    return progress;
                }
                if (function.FunctionType != null)
                {
                    return GetProgress("FunctionType",
                                       function.FunctionType.Key, type);
                }
            }

            return null;
        }
        
        /// <summary>
        /// Uses the FunctionType target with an empty key, meaning an entry not tied to any
        /// particular function type.
        /// </summary>
        public SkinProgress GetStatusIndicator(ItemType type)
        {
            return GetProgress("FunctionType", "", type);
        }

        /// <summary>
        /// Same fallback chain as GetProgress, but only entries whose RenderType is "Info" qualify.
        /// GetProgress itself applies no RenderType filter.
        /// </summary>
        public SkinProgress GetProgressInfo(Function function, ItemType type)
        {
            if (function != null)
            {
                SkinProgress progress = GetProgressInfo("Function", function.Key, type);
                if (progress != null)
                {
                    return progress;
                }
                if (function.FunctionType != null)
                {
                    return GetProgressInfo("FunctionType",
                                       function.FunctionType.Key, type);
                }
            }

            return null;
        }

        public SkinProgress GetProgressInfo(string targetType, string targetKey, ItemType type)
        {
            // An entry for this exact item type wins over a general one for the same target.
            SkinProgress progress = GetProgressInfo(targetType, targetKey, type.ToString());
            if (progress == null)
            {
                // try to find function setup without Item type
                progress = GetProgressInfo(targetType, targetKey, "");
            }
            return progress;
        }
        private SkinProgress GetProgressInfo(string targetType,
                                            string targetKey,
                                            string type)
        {
            // Comparing "Info" first tolerates a null RenderType; the other three fields must be
            // non-null.
            var items = Progress.Where(progressSetup => progressSetup.TargetType.Equals(targetType) &&
                                                progressSetup.TargetKey.Equals(targetKey) &&
                                                progressSetup.ItemType.Equals(type) &&
                                                "Info".Equals(progressSetup.RenderType));
            if (items.Count() > 0)
            {
                return items.First();
            }
            return null;
        }

        private SkinProgress GetProgress(string targetType,
                                        string targetKey,
                                        ItemType type)
        {

            // Filters by target first; if the target has no entries at all, null is returned
            // without checking item types.
            var elements = Progress.Where(progressSetup => progressSetup.TargetType.Equals(targetType) &&
                                                progressSetup.TargetKey.Equals(targetKey));
            if (elements.Count() > 0)
            {
                var items = elements.Where(progress => progress.ItemType.Equals( type.ToString()));
                if (items.Count() > 0)
                {
                    return items.First();
                }

                // try to find function setup without Item type
                var items2 = elements.Where(allProgress => allProgress.ItemType.Equals(""));
                if (items2.Count() > 0)
                {
                    return items2.First();
                }
            }
            return null;
        }
    }
}
