// Stand-in for UnityEngine.Resources (Unity engine): loads the JSON assets under Assets/Resources
// (Headless/Assets.cs documents the format).
using System.Linq;
using UnityEngine.Headless;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path)
        {
            return Assets.Load(path, null);
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Assets.Load(path, typeof(T));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return Assets.LoadAll(path, typeof(T)).Cast<T>().ToArray();
        }
    }
}
