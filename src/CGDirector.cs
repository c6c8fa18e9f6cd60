using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The director on a wedding cutscene prefab: its timeline (the Animation on the prefab, whose
/// clip moves the cameras and the slots) with the actors put in the slots named for them (bride,
/// groom, npcb1, npcg1 ...), the camera the cutscene is seen through and the photos taken of it.
/// PlayEndCamera skips to the closing shot.
/// </summary>
public class CGDirector : MonoBehaviour
{
    /// <summary>
    /// The camera the cutscene is seen through; the photos are taken with it.
    /// </summary>
    public Camera mainCamera;

    /// <summary>
    /// The timeline; when none is set, the prefab's own Animation.
    /// </summary>
    public Animation timeline;

    /// <summary>
    /// The clip of the closing shot on the timeline, played by PlayEndCamera.
    /// </summary>
    public string endCameraClip = "end";

    /// <summary>
    /// Plays by itself when the prefab starts; the wedding mode turns it off and plays it when the
    /// flow reaches it.
    /// </summary>
    public bool autoStart = true;

    public int photoWidth = 512;
    public int photoHeight = 512;

    readonly List<Texture2D> m_Photos = new List<Texture2D>();
    readonly Dictionary<string, GameObject> m_Actors = new Dictionary<string, GameObject>();
    bool m_Started;

    /// <summary>
    /// The photos taken during the cutscene, in order.
    /// </summary>
    public List<Texture2D> TakeScreenShotPhotos
    {
        get { return m_Photos; }
    }

    /// <summary>
    /// The cutscene (or its closing shot) is still playing.
    /// </summary>
    public bool IsPlaying
    {
        get { return m_Started && Timeline != null && Timeline.isPlaying; }
    }

    Animation Timeline
    {
        get
        {
            if (timeline == null)
            {
                timeline = GetComponent<Animation>();
            }
            return timeline;
        }
    }

    void Start()
    {
        if (autoStart)
        {
            Play();
        }
    }

    /// <summary>
    /// Puts the actor in its slot: the child of that name (for a gender variant, the child
    /// "slot_b" or "slot_g" when there is one), at the slot's place. An actor without a slot is
    /// hidden.
    /// </summary>
    public void AddActor(string slot, GameObject actor, uint gender)
    {
        if (actor == null)
        {
            return;
        }
        Transform place = null;
        if (!string.IsNullOrEmpty(slot))
        {
            string variant = slot + (gender == GenderPolicy.FEMALE ? "_g" : "_b");
            GameObject found = GameUtils.FindGameObjectInChildrenByName(gameObject, variant);
            if (found == null)
            {
                found = GameUtils.FindGameObjectInChildrenByName(gameObject, slot);
            }
            if (found != null)
            {
                place = found.transform;
            }
        }
        if (place == null)
        {
            actor.SetActive(false);
            return;
        }
        actor.transform.parent = place;
        CSTransform.Reset(actor.transform);
        actor.SetActive(true);
        m_Actors[slot] = actor;
    }

    /// <summary>
    /// The actor in the slot, or null.
    /// </summary>
    public GameObject GetActor(string slot)
    {
        GameObject actor;
        m_Actors.TryGetValue(slot, out actor);
        return actor;
    }

    /// <summary>
    /// Plays the cutscene from its start.
    /// </summary>
    public void Play()
    {
        m_Started = true;
        if (Timeline != null)
        {
            Timeline.Stop();
            Timeline.Play();
        }
    }

    /// <summary>
    /// Skips to the closing shot: the rest of the cutscene stops and the end clip plays, or, when
    /// there is none, the cutscene ends here.
    /// </summary>
    public void PlayEndCamera()
    {
        if (Timeline == null)
        {
            return;
        }
        Timeline.Stop();
        if (!string.IsNullOrEmpty(endCameraClip) && Timeline.GetClip(endCameraClip) != null)
        {
            m_Started = true;
            Timeline.Play(endCameraClip);
        }
    }

    /// <summary>
    /// Takes a photo of what the cutscene camera sees.
    /// </summary>
    public void TakePhoto()
    {
        if (mainCamera == null)
        {
            return;
        }
        RenderTexture target = new RenderTexture(photoWidth, photoHeight, 24);
        RenderTexture oldTarget = mainCamera.targetTexture;
        RenderTexture oldActive = RenderTexture.active;
        mainCamera.targetTexture = target;
        mainCamera.Render();
        RenderTexture.active = target;
        Texture2D photo = new Texture2D(photoWidth, photoHeight, TextureFormat.RGB24, false);
        photo.ReadPixels(new Rect(0, 0, photoWidth, photoHeight), 0, 0);
        photo.Apply();
        RenderTexture.active = oldActive;
        mainCamera.targetTexture = oldTarget;
        m_Photos.Add(photo);
    }
}
