// Stand-in for UnityEngine.Rect (Unity engine), written from what src/ calls.
using System;

namespace UnityEngine
{
    // x and y are the minimum corner.
    [Serializable]
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }
}
