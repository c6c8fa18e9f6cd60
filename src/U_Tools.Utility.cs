using UnityEngine;

namespace U_Tools
{
    /// <summary>
    /// The tool library's object helpers: showing and hiding as the game's Utility does, and
    /// getting a component.
    /// </summary>
    public static class Utility
    {
        public static void Show(GameObject go, bool show = true)
        {
            global::Utility.Show(go, show);
        }

        public static void Hide(GameObject go)
        {
            global::Utility.Hide(go);
        }

        /// <summary>
        /// The object's component of type T, added when it has none.
        /// </summary>
        public static T Get<T>(GameObject go) where T : Component
        {
            T comp = go.GetComponent<T>();
            if (comp == null)
            {
                comp = go.AddComponent<T>();
            }
            return comp;
        }

        public static T Get<T>(Component comp) where T : Component
        {
            return Get<T>(comp.gameObject);
        }
    }
}
