// Stand-in for the Unity engine: LayerMask and the project's layer names. The built-in layers
// keep their Unity numbers; the user layers are the ones the game's scripts name, from 8 up.

namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>The layer names by number (32 layers; unnamed ones are empty).</summary>
        static readonly string[] s_names = BuildNames();

        static string[] BuildNames()
        {
            var names = new string[32];
            for (int i = 0; i < names.Length; i++) names[i] = "";
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            // User layers (8 and up) named by the scripts.
            names[8] = "Map";
            names[9] = "Ground";
            names[10] = "Entity";
            names[11] = "UI3d";
            names[12] = "CG";
            return names;
        }

        int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        /// <summary>The number of a named layer, or -1.</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            for (int i = 0; i < s_names.Length; i++)
                if (s_names[i] == layerName) return i;
            return -1;
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < s_names.Length ? s_names[layer] : "";
        }

        /// <summary>The mask of the named layers (unknown names add nothing).</summary>
        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null) throw new System.ArgumentNullException("layerNames");
            int mask = 0;
            foreach (var name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
