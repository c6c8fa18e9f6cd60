using UnityEngine;

/// <summary>
/// Makes the game's entities: players of a gender and monsters of an id, each on a GameObject of
/// its own put under a parent (the entity root of the scene when none is given) on a layer (a UI
/// view's layer for the models shown in panels). HideEntity and ShowEntity take the scene's
/// entities (the Entity layer) out of the main camera's view and put them back.
/// </summary>
public class EntityManager : SingletonBehaviour<EntityManager>
{
    public const string EntityLayerName = "Entity";

    GameObject m_Root;

    /// <summary>
    /// What the scene's entities stand under.
    /// </summary>
    public Transform EntityRoot
    {
        get
        {
            if (m_Root == null)
            {
                m_Root = new GameObject("Entities");
                DontDestroyOnLoad(m_Root);
            }
            return m_Root.transform;
        }
    }

    public bool EntityShown
    {
        get
        {
            CameraManager cameraManager = SingletonBehaviour<CameraManager>.instance;
            return cameraManager.MainCameraHasLayer(EntityLayer);
        }
    }

    static int EntityLayer
    {
        get { return LayerMask.NameToLayer(EntityLayerName); }
    }

    /// <summary>
    /// A player of the gender under parent, on parent's layer (the Entity layer under the entity
    /// root).
    /// </summary>
    public Player CreatePlayer(uint gender, GameObject parent = null)
    {
        int layer = parent != null ? parent.layer : EntityLayer;
        return CreatePlayer(gender, layer, parent);
    }

    /// <summary>
    /// A player of the gender at parent's origin, on layer.
    /// </summary>
    public Player CreatePlayer(uint gender, int layer, GameObject parent)
    {
        GameObject go = CreateEntityObject("Player", layer, parent);
        Player player = go.AddComponent<Player>();
        // The body has its control from the start, as its prefab would, even under a hidden parent.
        go.AddComponent<AvatarCharacterControl>();
        player.mGender = gender;
        // Awake runs now, with the gender known.
        go.SetActive(true);
        return player;
    }

    /// <summary>
    /// The monster of the id at parent's origin, on layer, on an object named "Monster".
    /// </summary>
    public Monster CreateMonster(int monsterId, int layer, GameObject parent)
    {
        GameObject go = CreateEntityObject("Monster", layer, parent);
        Monster monster = go.AddComponent<Monster>();
        monster.monsterId = monsterId;
        go.SetActive(true);
        return monster;
    }

    /// <summary>
    /// Puts the scene's entities back in the main camera's view.
    /// </summary>
    public void ShowEntity()
    {
        Camera camera = SingletonBehaviour<CameraManager>.instance.MainCamera;
        if (camera != null)
        {
            camera.cullingMask |= 1 << EntityLayer;
        }
    }

    /// <summary>
    /// Takes the scene's entities out of the main camera's view (they go on living).
    /// </summary>
    public void HideEntity()
    {
        Camera camera = SingletonBehaviour<CameraManager>.instance.MainCamera;
        if (camera != null)
        {
            camera.cullingMask &= ~(1 << EntityLayer);
        }
    }

    /// <summary>
    /// An inactive object at parent's origin on layer: its components wake once it is set up and
    /// activated.
    /// </summary>
    GameObject CreateEntityObject(string name, int layer, GameObject parent)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.layer = layer;
        go.transform.parent = parent != null ? parent.transform : EntityRoot;
        CSTransform.Reset(go.transform);
        return go;
    }
}
