using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's main camera. It hangs under a rig: in the Dynamic state the rig follows its target
/// (a dancer's bone) at the target offset, in the Fixed state it stays where the Fixed target puts
/// it (the origin without one). Camera animations (clips cached by AnimationManager) move the
/// camera within the rig; whoever set the state hears when one starts and when one stops.
/// </summary>
public class CameraManager : SingletonBehaviour<CameraManager>
{
    public enum CameraState
    {
        Fixed,
        Dynamic,
    }

    /// <summary>
    /// The camera animation that holds the camera on the stage, played in place of the dance's
    /// own camera moves.
    /// </summary>
    public string fixedAnimName = "cam_fixed";

    Transform m_Rig;
    Camera m_MainCamera;
    Animation m_Animation;
    CameraState m_State = CameraState.Fixed;
    readonly Dictionary<CameraState, Transform> m_Targets = new Dictionary<CameraState, Transform>();
    Vector3 m_TargetOffset = Vector3.zero;
    Action<string> m_OnPlayAnim;
    Action<string> m_OnStopAnim;

    /// <summary>
    /// The animations started by PlayAnim that have not been told stopped yet.
    /// </summary>
    readonly List<string> m_Playing = new List<string>();

    protected override void Awake()
    {
        base.Awake();
        m_Rig = new GameObject("CameraRig").transform;
        m_Rig.parent = transform;
        GameObject cameraObject = new GameObject("MainCamera");
        cameraObject.tag = "MainCamera";
        cameraObject.transform.parent = m_Rig;
        m_MainCamera = cameraObject.AddComponent<Camera>();
        m_Animation = cameraObject.AddComponent<Animation>();
        m_Animation.playAutomatically = false;
        // The fixed camera's clip is asked for at once, so the first PlayAnim of it plays.
        SingletonMonoBehaviour<AnimationManager>.instance.LoadCameraAnimationClip(fixedAnimName);
    }

    public Camera MainCamera
    {
        get { return m_MainCamera; }
    }

    public Camera GetMainCamera()
    {
        return m_MainCamera;
    }

    public CameraState State
    {
        get { return m_State; }
    }

    /// <summary>
    /// Whether the main camera draws that layer.
    /// </summary>
    public bool MainCameraHasLayer(int layer)
    {
        return m_MainCamera != null && (m_MainCamera.cullingMask & (1 << layer)) != 0;
    }

    /// <summary>
    /// What the rig goes to in that state.
    /// </summary>
    public void SetTarget(CameraState state, Transform target)
    {
        m_Targets[state] = target;
        if (state == m_State)
        {
            PlaceRig();
        }
    }

    /// <summary>
    /// Where the rig stands from the Dynamic target.
    /// </summary>
    public void SetTargetOffset(Vector3 offset)
    {
        m_TargetOffset = offset;
        PlaceRig();
    }

    /// <summary>
    /// Moves to the state. A change of state (or force) stops the camera animations (telling the
    /// listeners that were set) and puts the camera back on its rig; onPlayAnim and onStopAnim
    /// then hear of the animations that start and stop from now on.
    /// </summary>
    public void SetCameraState(CameraState state, bool force = false, Action<string> onPlayAnim = null, Action<string> onStopAnim = null)
    {
        if (state != m_State || force)
        {
            StopAllAnims();
            m_State = state;
            CSTransform.Reset(m_MainCamera.transform);
            PlaceRig();
        }
        m_OnPlayAnim = onPlayAnim;
        m_OnStopAnim = onStopAnim;
    }

    /// <summary>
    /// Plays the camera animation of that name (AnimationManager must have its clip): at speed,
    /// on layer (a higher layer overrides a lower one), looping or once. A clip not yet loaded is
    /// asked for and not played.
    /// </summary>
    public void PlayAnim(string name, float speed = 1f, int layer = 0, bool loop = true)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        AnimationClip clip = m_Animation.GetClip(name);
        if (clip == null)
        {
            clip = SingletonMonoBehaviour<AnimationManager>.instance.GetCameraAnimationClip(name);
            if (clip == null)
            {
                sdolib.DebugerLog.LogWarning("CameraManager: camera animation not loaded: " + name);
                SingletonMonoBehaviour<AnimationManager>.instance.LoadCameraAnimationClip(name);
                return;
            }
            m_Animation.AddClip(clip, name);
        }
        AnimationState state = m_Animation[name];
        state.speed = speed;
        state.layer = layer;
        state.wrapMode = loop ? WrapMode.Loop : WrapMode.Once;
        m_Animation.Play(name);
        foreach (string other in m_Playing.ToArray())
        {
            if (other != name && !m_Animation.IsPlaying(other))
            {
                Stopped(other);
            }
        }
        if (!m_Playing.Contains(name))
        {
            m_Playing.Add(name);
        }
        if (m_OnPlayAnim != null)
        {
            m_OnPlayAnim(name);
        }
    }

    public void StopAnim(string name)
    {
        if (m_Animation.GetClip(name) != null)
        {
            m_Animation.Stop(name);
        }
        if (m_Playing.Contains(name))
        {
            Stopped(name);
        }
    }

    /// <summary>
    /// Drops the animation's clip (AnimationManager no longer keeps it), stopping it first.
    /// </summary>
    public void RemoveAnimationClip(string name)
    {
        StopAnim(name);
        m_Animation.RemoveClip(name);
    }

    /// <summary>
    /// Sets the field of view of the main camera and of the cameras under it (those drawing over
    /// it).
    /// </summary>
    public void SetFOV(float mainFov, float childFov)
    {
        m_MainCamera.fieldOfView = mainFov;
        foreach (Camera camera in m_MainCamera.GetComponentsInChildren<Camera>(true))
        {
            if (camera != m_MainCamera)
            {
                camera.fieldOfView = childFov;
            }
        }
    }

    /// <summary>
    /// Turns the UI's cameras back on.
    /// </summary>
    public void ShowUICamera()
    {
        foreach (UICamera uiCamera in FindObjectsOfType<UICamera>())
        {
            uiCamera.enabled = true;
            Camera camera = uiCamera.GetComponent<Camera>();
            if (camera != null)
            {
                camera.enabled = true;
            }
        }
    }

    void LateUpdate()
    {
        PlaceRig();
        // Animations played once end by themselves.
        foreach (string name in m_Playing.ToArray())
        {
            if (!m_Animation.IsPlaying(name))
            {
                Stopped(name);
            }
        }
    }

    void PlaceRig()
    {
        if (m_Rig == null)
        {
            return;
        }
        Transform target;
        m_Targets.TryGetValue(m_State, out target);
        if (m_State == CameraState.Dynamic)
        {
            if (target != null)
            {
                m_Rig.position = target.position + m_TargetOffset;
            }
        }
        else if (target != null)
        {
            m_Rig.position = target.position;
            m_Rig.rotation = target.rotation;
        }
        else
        {
            m_Rig.localPosition = Vector3.zero;
            m_Rig.localRotation = Quaternion.identity;
        }
    }

    void StopAllAnims()
    {
        m_Animation.Stop();
        foreach (string name in m_Playing.ToArray())
        {
            Stopped(name);
        }
    }

    void Stopped(string name)
    {
        m_Playing.Remove(name);
        if (m_OnStopAnim != null)
        {
            m_OnStopAnim(name);
        }
    }
}
