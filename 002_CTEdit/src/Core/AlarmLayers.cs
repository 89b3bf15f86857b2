using System.Collections.Generic;
using System.Linq;

namespace CTEdit.Core
{
    /// <summary>
    /// The generated pages of the alarm or message group: the "no alarm" page and one detail page
    /// per channel. Existing pages are reused in their order, so a regeneration keeps their keys;
    /// pages are made from the templates named like the AlarmLayerType members.
    /// </summary>
    internal class AlarmLayers
    {
        private readonly AlarmLayerType mDetailType;
        private readonly AlarmLayerType mNoAlarmType;
        private readonly string mGroupKey;
        private readonly DataCollection mActiveData;
        private readonly List<Layer> mDetailLayers;
        private Layer mNoAlarm;
        private int mUsed;

        /// <param name="type">AlarmDetail or MessageDetail.</param>
        /// <param name="groupKey">Group of the generated pages ("@Alarm@" or "@Message@").</param>
        public AlarmLayers(AlarmLayerType type, string groupKey, DataCollection activeData)
        {
            mDetailType = type;
            mNoAlarmType = type == AlarmLayerType.AlarmDetail ? AlarmLayerType.NoAlarm : AlarmLayerType.NoMessage;
            mGroupKey = groupKey;
            mActiveData = activeData;
            List<Layer> layers = ControlLayerHandler.GetLayers(groupKey, activeData.Project);
            mNoAlarm = layers.FirstOrDefault(l => mNoAlarmType.ToString().Equals(l.LayerTemplate));
            mDetailLayers = layers.Where(l => mDetailType.ToString().Equals(l.LayerTemplate)).ToList();
        }

        /// <summary>
        /// The "no alarm" (or "no message") page; generated on first use when the project has
        /// none. Its key is the template key.
        /// </summary>
        public Layer NoAlarm
        {
            get
            {
                if (mNoAlarm == null)
                {
                    string key = mNoAlarmType.ToString();
                    mNoAlarm = ControlLayerHandler.GenerateLayer(key, mGroupKey, key, null, 0, mActiveData);
                    mActiveData.Project.Layers.Add(mNoAlarm);
                }
                return mNoAlarm;
            }
        }

        /// <summary>
        /// The next detail page: an existing one while there are any, then a new one from the
        /// template. The page's LayerID is its position, so the group keeps this order.
        /// </summary>
        public Layer GetLayer()
        {
            Layer layer;
            if (mUsed < mDetailLayers.Count)
            {
                layer = mDetailLayers[mUsed];
            }
            else
            {
                string templateKey = mDetailType.ToString();
                string layerKey = string.Format("{0}{1}:{2}", mGroupKey, templateKey, mUsed);
                layer = ControlLayerHandler.GenerateLayer(templateKey, mGroupKey, layerKey, null, mUsed, mActiveData);
                mActiveData.Project.Layers.Add(layer);
                mDetailLayers.Add(layer);
            }
            layer.LayerID = mUsed;
            mUsed++;
            return layer;
        }

        /// <summary>
        /// Removes the detail pages not taken by GetLayer; with all, every page of the group.
        /// </summary>
        public void CleanupUnusedLayers(bool all)
        {
            Project project = mActiveData.Project;
            if (all)
            {
                project.DeleteLayers(project.GetLayersByGroup(mGroupKey));
                mDetailLayers.Clear();
                mNoAlarm = null;
                mUsed = 0;
                return;
            }
            project.DeleteLayers(mDetailLayers.Skip(mUsed));
            mDetailLayers.RemoveRange(mUsed, mDetailLayers.Count - mUsed);
        }
    }
}
