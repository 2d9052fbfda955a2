// Stand-in for the Unity engine: ScriptableObject (a data object made by class or class name).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        /// <summary>
        /// Only runs the constructor through Activator; Unity's CreateInstance also calls the new
        /// object's Awake and OnEnable.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);

        public static ScriptableObject CreateInstance(string className)
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                foreach (var t in Types(a))
                    if (t.Name == className && typeof(ScriptableObject).IsAssignableFrom(t) && !t.IsAbstract) return CreateInstance(t);
            Debug.Log("Instance of " + className + " couldn't be created because there is no script with that name.");
            return null;
        }

        static Type[] Types(System.Reflection.Assembly a)
        {
            try { return a.GetTypes(); }
            catch (System.Reflection.ReflectionTypeLoadException e) { return Array.FindAll(e.Types, t => t != null); }
        }
    }
}
