/*
 * Event argument carrying the Layer an event refers to, fixed at construction and read-only
 * afterwards.
 */
using System;

namespace CTEdit.Core
{
    public class LayerEventArgs : EventArgs
    {
        private Layer mLayer;

        public LayerEventArgs(Layer layer)
        {
            mLayer = layer;
        }

        public Layer Layer
        {
            get { return mLayer; }
        }
    }
}
