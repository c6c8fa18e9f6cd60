/*
 * Loads, caches and hands out AnimationClips for female and male actor bodies, faces, cameras and
 * other uses, keyed by integer id or by bare name. PreInit fills id-to-name maps and preload id
 * lists from the table readers, with dance rows overriding actor names, and Load then requests
 * every preload clip. Each Load method first asks ResourceManager for an already present asset and
 * adds it at once; otherwise it starts LoadAsync and records the full path in a pending map.
 * AssetLoadCompleted, subscribed in Awake, later matches the finished path against those maps,
 * stores the clip, releases the resource entry and advances the progress counter. The Add methods
 * rename and store a clip only the first time its key appears and notify listeners through
 * WeakAction, while the Clear methods drop pending requests and every non-preloaded clip.
 */
using System;
using System.Collections.Generic;
using sdolib;
using UnityEngine;

/// <summary>
/// Acts as a singleton and as an init data loader: PreInit must run before Load, because Load only
/// walks the preload lists that PreInit fills, and GetCurrent and GetAllCount expose the counters
/// those two set.
/// </summary>
public class AnimationManager : SingletonMonoBehaviour<AnimationManager>,InitDataLoaderInterface {

    /// <summary>
    /// Advanced only in AssetLoadCompleted, once per resolved pending entry; a clip found already
    /// present by a Load method is added without touching this count.
    /// </summary>
    private int _current;//current loaded
    /// <summary>
    /// Set in PreInit to the total of the four preload lists, then replaced in Load by the number
    /// of records ResourceManager returned.
    /// </summary>
    private int _allCount;//all count to be loaded

    /// <summary>
    /// Each callback receives the animation id and the gender value; AddActorAnimation fires it
    /// only when a clip is stored for the first time under that id.
    /// </summary>
    public List<Action<int, uint>> ActorAssetLoaded = new List<Action<int, uint>>();//角色动作资源加载完成
    /// <summary>
    /// Fired by AddFaceAnimation with id and gender, again only on first storage of an id.
    /// </summary>
    public List<Action<int, uint>> FaceAssetLoaded = new List<Action<int, uint>>();//角色表面动作资源加载完成
    /// <summary>
    /// Receives the bare name given to LoadOtherAnimationClip, not the prefixed path.
    /// </summary>
    public List<Action<string>> OtherAssetLoaded = new List<Action<string>>();//其他动作资源加载完成
    /// <summary>
    /// Receives the bare camera name, the same key used by GetCameraAnimationClip.
    /// </summary>
    public List<Action<string>> CameraAssetLoaded = new List<Action<string>>();//摄像机动作资源加载完成

    //待加载队列，用于完成后的通知
    private Dictionary<string, int> pendingActorLoadList = new Dictionary<string, int>();
    /// <summary>
    /// Like the female map above, keys are the full resource path and values the animation id; a
    /// path present here blocks a second LoadAsync until the completion arrives or
    /// ClearActorAnimation empties the map.
    /// </summary>
    private Dictionary<string, int> pendingMaleActorLoadList = new Dictionary<string, int>();
    /// <summary>
    /// Face paths are FaceAnimationPath plus the table name for both genders, so this map and the
    /// male one can hold the same path at once.
    /// </summary>
    private Dictionary<string, int> pendingFaceLoadList = new Dictionary<string, int>();
    private Dictionary<string, int> pendingMaleFaceLoadList = new Dictionary<string, int>();

    /// <summary>
    /// Maps prefixed path to bare name, so the completion handler can store the clip under the name
    /// callers use.
    /// </summary>
    private Dictionary<string, string> pendingOtherLoadList = new Dictionary<string, string>();
    /// <summary>
    /// Same path-to-name layout as the other-animation map, with the CameraAnimationPath prefix.
    /// </summary>
    private Dictionary<string, string> pendingCameraLoadList = new Dictionary<string, string>();

    //预加载队列
    private List<int> preloadActorAnimationList = new List<int>();
    /// <summary>
    /// Ids marked preload in the male actor table; LoadCommonAnimation requests them and
    /// ClearActorAnimation keeps their clips.
    /// </summary>
    private List<int> preloadMaleActorAnimationList = new List<int>();

    //角色动作数据
    private Dictionary<int, string> ActorAnimationDataList = new Dictionary<int, string>();

    //男角色动作数据
    private Dictionary<int, string> MaleActorAnimationDataList = new Dictionary<int, string>();

    //特殊的动作数据
    private Dictionary<int, string> DanceDataList = new Dictionary<int, string>();

    //角色动作
    private Dictionary<int, AnimationClip> ActorAnimationList = new Dictionary<int, AnimationClip>();

    //男角色动作
    private Dictionary<int, AnimationClip> MaleActorAnimationList = new Dictionary<int, AnimationClip>();

    //表情动作
    private List<int> preloadFaceAnimationList = new List<int>();
    /// <summary>
    /// Ids marked preload in the male face table; ClearFaceAnimation keeps these clips.
    /// </summary>
    private List<int> preloadMaleFaceAnimationList = new List<int>();

    //表情动作数据
    private Dictionary<int, string> FaceAnimationDataList = new Dictionary<int, string>();

    //男表情动作数据
    private Dictionary<int, string> MaleFaceAnimationDataList = new Dictionary<int, string>();

    //表情动作
    private Dictionary<int, AnimationClip> FaceAnimationList = new Dictionary<int, AnimationClip>();

    //男表情动作
    private Dictionary<int, AnimationClip> MaleFaceAnimationList = new Dictionary<int, AnimationClip>();

    //其他动作
    private Dictionary<string, AnimationClip> OtherAnimationList = new Dictionary<string, AnimationClip>();


    //摄像机动作
    private Dictionary<string, AnimationClip> CameraAnimationList = new Dictionary<string, AnimationClip>();
    //特殊动作队列
    private Dictionary<int, string> DanceFileList = new Dictionary<int, string>();


    //异步加载资源完成
    public void AssetLoadCompleted(string name) {
        // Branches are tried in this order and at most one runs per call; a name matching none of
        // the maps, for example after a Clear, is ignored and does not advance _current.
        if (pendingActorLoadList.ContainsKey(name)) {//角色动作
            // A non-clip asset becomes null here, which AddActorAnimation ignores, but the entry
            // is still counted and removed from the pending map.
            AnimationClip clip = ResourceManager.instance.GetAsset(name) as AnimationClip;
            AddActorAnimation(pendingActorLoadList[name], GenderPolicy.FEMALE, clip);
            // The clip is already held in this manager's maps before the resource entry is
            // removed.
            ResourceManager.instance.RemoveAsset(name, true);
            this._current++;
            pendingActorLoadList.Remove(name);
        } else if (pendingMaleActorLoadList.ContainsKey(name)) {//男角色动作
            AnimationClip clip = ResourceManager.instance.GetAsset(name) as AnimationClip;
            AddActorAnimation(pendingMaleActorLoadList[name], GenderPolicy.MALE, clip);
            ResourceManager.instance.RemoveAsset(name, true);
            this._current++;
            pendingMaleActorLoadList.Remove(name);
        } else if (pendingFaceLoadList.ContainsKey(name)) {//角色表情
            AnimationClip clip = ResourceManager.instance.GetAsset(name) as AnimationClip;
            AddFaceAnimation(pendingFaceLoadList[name], GenderPolicy.FEMALE, clip);
            // One finished face asset can satisfy both genders, since both pending maps key on the
            // same path; the male entry is consumed here so the male branch below never sees it.
            if (pendingMaleFaceLoadList.ContainsKey(name)) {
                AddFaceAnimation(pendingMaleFaceLoadList[name], GenderPolicy.MALE, clip);
                pendingMaleFaceLoadList.Remove(name);
            }
            ResourceManager.instance.RemoveAsset(name, true);
            this._current++;
            pendingFaceLoadList.Remove(name);
        } else if (pendingMaleFaceLoadList.ContainsKey(name)) {//男角色表情
            AnimationClip clip = ResourceManager.instance.GetAsset(name) as AnimationClip;
            AddFaceAnimation(pendingMaleFaceLoadList[name], GenderPolicy.MALE, clip);
            ResourceManager.instance.RemoveAsset(name, true);
            this._current++;
            pendingMaleFaceLoadList.Remove(name);
        } else if (pendingOtherLoadList.ContainsKey(name)) {//其他动作
            AnimationClip clip = ResourceManager.instance.GetAsset(name) as AnimationClip;
            AddOtherAnimation(pendingOtherLoadList[name], clip);
            ResourceManager.instance.RemoveAsset(name, true);
            this._current++;
            pendingOtherLoadList.Remove(name);
        } else if (pendingCameraLoadList.ContainsKey(name)) {//摄像机动作
            AnimationClip clip = ResourceManager.instance.GetAsset(name) as AnimationClip;
            AddCameraAnimation(pendingCameraLoadList[name],clip);
            ResourceManager.instance.RemoveAsset(name, true);
            this._current++;
            pendingCameraLoadList.Remove(name);
        }
    }

    /// <summary>
    /// Subscription happens in Awake so completions from any later LoadAsync reach
    /// AssetLoadCompleted.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        ResourceManager.instance.AssetDownloadComplete += this.AssetLoadCompleted;
    }

    #region 通用动作

    //通用角色动作
    private void LoadActorAnimReader() {
        // Upserts id to clip name and appends preload ids once; rerun through OnChanged, it only
        // adds or overwrites entries and never removes them.
        foreach (KeyValuePair<ActorAnimReader.TKey, ActorAnimReader.TInfo> pair in ActorAnimReader.instance.datas) {
            if (ActorAnimationDataList.ContainsKey(pair.Key.id)) {
                ActorAnimationDataList[pair.Key.id] = pair.Value.name;
            } else {
                ActorAnimationDataList.Add(pair.Key.id, pair.Value.name);
            }
            if (pair.Value.preload) {
                if (!preloadActorAnimationList.Contains(pair.Key.id)) {
                    preloadActorAnimationList.Add(pair.Key.id);
                }
            }

        }
    }
    //通用男角色动作
    private void LoadActorAnimMaleReader() {
        // Same upsert-and-preload pass as the female reader, into the male actor maps.
        foreach (KeyValuePair<ActorAnimMaleReader.TKey, ActorAnimMaleReader.TInfo> pair in ActorAnimMaleReader.instance.datas) {
            if (MaleActorAnimationDataList.ContainsKey(pair.Key.id)) {
                MaleActorAnimationDataList[pair.Key.id] = pair.Value.name;
            } else {
                MaleActorAnimationDataList.Add(pair.Key.id, pair.Value.name);
            }
            if (pair.Value.preload) {
                if (!preloadMaleActorAnimationList.Contains(pair.Key.id)) {
                    preloadMaleActorAnimationList.Add(pair.Key.id);
                }
            }
        }
    }
    //通用角色表情动作
    private void LoadFaceAnimReader() {
        // Same pass for the female face table.
        foreach (KeyValuePair<FaceAnimReader.TKey, FaceAnimReader.TInfo> pair in FaceAnimReader.instance.datas) {
            if (FaceAnimationDataList.ContainsKey(pair.Key.id)) {
                FaceAnimationDataList[pair.Key.id] = pair.Value.name;
            } else {
                FaceAnimationDataList.Add(pair.Key.id, pair.Value.name);
            }
            if (pair.Value.preload) {
                if (!preloadFaceAnimationList.Contains(pair.Key.id)) {
                    preloadFaceAnimationList.Add(pair.Key.id);
                }
            }
        }
    }
    //通用男角色表情动作
    private void LoadFaceAnimMaleReader() {
        // Same pass for the male face table.
        foreach (KeyValuePair<FaceAnimMaleReader.TKey, FaceAnimMaleReader.TInfo> pair in FaceAnimMaleReader.instance.datas) {
            if (MaleFaceAnimationDataList.ContainsKey(pair.Key.id)) {
                MaleFaceAnimationDataList[pair.Key.id] = pair.Value.name;
            } else {
                MaleFaceAnimationDataList.Add(pair.Key.id, pair.Value.name);
            }
            if (pair.Value.preload) {
                if (!preloadMaleFaceAnimationList.Contains(pair.Key.id)) {
                    preloadMaleFaceAnimationList.Add(pair.Key.id);
                }
            }
        }
    }
    //通用动作
    private void LoadCommonAnimationDataList() {
        //角色动作
        LoadActorAnimReader();
        //男角色动作
        LoadActorAnimMaleReader();
        //角色表情动作
        LoadFaceAnimReader();
        //男角色表情动作
        LoadFaceAnimMaleReader();
    }

    //舞蹈动作
    private void LoadDanceDataList() {
        // Each dance row is written both to DanceDataList and to ActorAnimationDataList, so a
        // dance id shares the female actor id space and its dance name wins over the actor table
        // name; for id 5 present in both tables, ActorAnimationDataList[5] ends as the dance name
        // and GetActorClipPath prefixes DancePath.
        foreach (KeyValuePair<DanceEditorReader.TKey, DanceEditorReader.TInfo> pair in DanceEditorReader.instance.datas) {
            // IsDance is just a key check, so this branch pair is an upsert.
            if (IsDance(pair.Key.id)) {
                DanceDataList[pair.Key.id] = pair.Value.name;
            } else {
                DanceDataList.Add(pair.Key.id, pair.Value.name);
            }
            // Only the female actor map receives dance names; the male map keeps its own table
            // names.
            if (ActorAnimationDataList.ContainsKey(pair.Key.id)) {
                ActorAnimationDataList[pair.Key.id] = pair.Value.name;
            } else {
                ActorAnimationDataList.Add(pair.Key.id, pair.Value.name);
            }
        }
    }
    //是否是特殊动作
    private bool IsDance(int id) {
        return DanceDataList.ContainsKey(id);
    }

    #region 通用角色动作
    //load common animation
    private void LoadCommonAnimation() {

        //load common actor animation
        foreach (int id in preloadActorAnimationList) {
            // Requests go through the normal load path, so present assets are added immediately
            // and the rest become pending completions counted by _current.
            LoadActorAnimationClip(id, GenderPolicy.FEMALE);
        }
        //load common actor animation
        foreach (int id in preloadMaleActorAnimationList) {
            LoadActorAnimationClip(id, GenderPolicy.MALE);
        }

        //load common face animation
        foreach (int id in preloadFaceAnimationList) {
            LoadFaceAnimationClip(id, GenderPolicy.FEMALE);
        }
        //load common face animation
        foreach (int id in preloadMaleFaceAnimationList) {
            LoadFaceAnimationClip(id, GenderPolicy.MALE);
        }
    }
    #endregion

    #endregion

    #region 动作管理
    //清除动作
    public void Clear() {
        // Preloaded actor and face clips survive, while camera and other clips are cleared
        // entirely.
        ClearActorAnimation();
        ClearFaceAnimation();
        ClearCameraAnimation();
        ClearOtherAnimation();
    }
    #endregion

    #region 表情动作
    /// <summary>
    /// Stores a clip only when the id exists in that gender's data table and has no stored clip
    /// yet, so the first clip wins and later ones are dropped without notification; a null clip is
    /// ignored.
    /// </summary>
    public void AddFaceAnimation(int id, uint gender, AnimationClip clip) {
        if (clip == null) return;

        if (gender == GenderPolicy.MALE) {
            if (MaleFaceAnimationDataList.ContainsKey(id)) {//check is different animation id
                if (!MaleFaceAnimationList.ContainsKey(id)) {
                    // The clip object itself is renamed; when AssetLoadCompleted passes one clip
                    // for both genders, the female call runs first and this male call leaves the
                    // male table name on it.
                    clip.name = GetMaleFaceAnimation(id);
                    MaleFaceAnimationList.Add(id, clip);
                    WeakAction.Execute(this.FaceAssetLoaded, id, GenderPolicy.MALE);
                }
            }
        } else {
            if (FaceAnimationDataList.ContainsKey(id)) {
                if (!FaceAnimationList.ContainsKey(id)) {
                    clip.name = GetFaceAnimation(id);
                    FaceAnimationList.Add(id, clip);
                    WeakAction.Execute(this.FaceAssetLoaded, id, GenderPolicy.FEMALE);
                }
            }
        }


    }

    //加载表情动作
    public void LoadFaceAnimationClip(int id, uint gender) {
        // Unknown ids do nothing; a path already pending does nothing; a present asset is added
        // and released at once; otherwise the load starts and the path is recorded for
        // AssetLoadCompleted.
        if (gender == GenderPolicy.MALE) {
            if (MaleFaceAnimationDataList.ContainsKey(id)) {

                string name = MaleFaceAnimationDataList[id];
                name = PathSetting.FaceAnimationPath + name;
                if (!pendingMaleFaceLoadList.ContainsKey(name)) {
                    UnityEngine.Object mObj = ResourceManager.instance.GetAsset(name);
                    if (mObj != null) {
                        AnimationClip mClip = mObj as AnimationClip;
                        // A present object that is not an AnimationClip is neither added nor
                        // queued, and its resource entry is left in place.
                        if (mClip != null) {
                            AddFaceAnimation(id, GenderPolicy.MALE, mClip);
                            ResourceManager.instance.RemoveAsset(name, true);
                        }
                    } else {
                        ResourceManager.instance.LoadAsync(name, true);
                        // The pending entry is added after LoadAsync; AssetLoadCompleted looks the
                        // path up in this map, so the entry must exist by the time the completion
                        // event runs.
                        pendingMaleFaceLoadList.Add(name, id);
                    }
                }
            }
        } else {
            if (FaceAnimationDataList.ContainsKey(id)) {

                string name = FaceAnimationDataList[id];
                name = PathSetting.FaceAnimationPath + name;
                if (!pendingFaceLoadList.ContainsKey(name)) {
                    UnityEngine.Object mObj = ResourceManager.instance.GetAsset(name);
                    if (mObj != null) {
                        AnimationClip mClip = mObj as AnimationClip;
                        if (mClip != null) {
                            AddFaceAnimation(id, GenderPolicy.FEMALE, mClip);
                            ResourceManager.instance.RemoveAsset(name, true);
                        }
                    } else {
                        ResourceManager.instance.LoadAsync(name, true);
                        pendingFaceLoadList.Add(name, id);
                    }
                }
            }
        }
    }
    //删除表情动作
    public void RemoveFaceAnimation(int id, uint gender) {
        // Drops only this manager's reference; ResourceManager is not called.
        if (gender == GenderPolicy.MALE) {
            MaleFaceAnimationList.Remove(id);
        } else {
            FaceAnimationList.Remove(id);
        }
    }

    //获取男角色表情动作名
    public string GetMaleFaceAnimation(int id) {
        // Returns the male table name for the id, or null when the male face table lacks it.
        if (MaleFaceAnimationDataList.ContainsKey(id)) {
            return MaleFaceAnimationDataList[id];
        }
        return null;
    }
    //获取女角色表情动作名
    public string GetFaceAnimation(int id) {
        if (FaceAnimationDataList.ContainsKey(id)) {
            return FaceAnimationDataList[id];
        }
        return null;
    }

    //获取男角色表情动作
    public AnimationClip GetMaleFaceAnimationClip(int id) {
        // Returns null until the clip has been added, including while its load is still pending.
        if (MaleFaceAnimationList.ContainsKey(id)) {
            return MaleFaceAnimationList[id];
        }
        return null;
    }
    //获取女角色表情动作
    public AnimationClip GetFaceAnimationClip(int id) {
        if (FaceAnimationList.ContainsKey(id)) {
            return FaceAnimationList[id];
        }
        return null;
    }
    //清除表情动作
    public void ClearFaceAnimation() {
        // Pending maps are emptied first so completions arriving later match no branch in
        // AssetLoadCompleted and are discarded.
        List<int> list = new List<int>();
        //clear female animation list

        pendingFaceLoadList.Clear();
        // Ids are gathered into a list first because removing from a Dictionary while enumerating
        // it throws InvalidOperationException.
        foreach (KeyValuePair<int, AnimationClip> pair in FaceAnimationList) {
            if (!preloadFaceAnimationList.Contains(pair.Key)) {
                list.Add(pair.Key);
            }
        }
        foreach (int id in list) {
            RemoveFaceAnimation(id, GenderPolicy.FEMALE);
        }
        // The same list is reused for the male pass.
        list.Clear();
        //clear male animation list
        pendingMaleFaceLoadList.Clear();
        foreach (KeyValuePair<int, AnimationClip> pair in MaleFaceAnimationList) {
            if (!preloadMaleFaceAnimationList.Contains(pair.Key)) {
                list.Add(pair.Key);
            }
        }
        foreach (int id in list) {
            RemoveFaceAnimation(id, GenderPolicy.MALE);
        }
    }
    #endregion

    #region 角色动作

    /// <summary>
    /// Stores only when the id is in the chosen table and not yet stored; first clip wins and a
    /// null clip is ignored.
    /// </summary>
    public void AddActorAnimation(int nAnimationID, uint gender, AnimationClip clip) {
        if (clip == null)
            return;
        //舞蹈动作播放完后停在最后一帧
        if (DanceFileList.ContainsKey(nAnimationID)) {
            clip.wrapMode = WrapMode.ClampForever;
        }

        // A male request for an id missing from the male table falls through to the female branch,
        // so the clip may be stored in the female map and announced with FEMALE.
        if (gender == GenderPolicy.MALE && MaleActorAnimationDataList.ContainsKey(nAnimationID)) {

            if (!MaleActorAnimationList.ContainsKey(nAnimationID)) {
                clip.name = GetMaleActorClipName(nAnimationID);
                MaleActorAnimationList.Add(nAnimationID, clip);
                WeakAction.Execute(this.ActorAssetLoaded, nAnimationID, GenderPolicy.MALE);
            }
        } else {

            if (ActorAnimationDataList.ContainsKey(nAnimationID)) {
                if (!ActorAnimationList.ContainsKey(nAnimationID)) {
                    clip.name = GetActorClipName(nAnimationID);
                    ActorAnimationList.Add(nAnimationID, clip);
                    WeakAction.Execute(this.ActorAssetLoaded, nAnimationID, GenderPolicy.FEMALE);
                }
            }
        }


    }

    //call this method after get animationclip from cache
    public void LoadActorAnimationClip(int id, uint gender) {
        // Same flow as LoadFaceAnimationClip, except the path comes from GetActorClipPath so dance
        // ids use DancePath.
        if (gender == GenderPolicy.MALE) {
            if (MaleActorAnimationDataList.ContainsKey(id)) {
                // IsDance checks DanceDataList regardless of gender, so a male id that matches a
                // dance id also gets DancePath.
                string name = GetActorClipPath(id, MaleActorAnimationDataList[id]);
                if (!pendingMaleActorLoadList.ContainsKey(name)) {
                    UnityEngine.Object mObj = ResourceManager.instance.GetAsset(name);
                    if (mObj != null) {
                        // A non-clip object becomes null and is ignored by AddActorAnimation, yet
                        // its resource entry is still removed.
                        AddActorAnimation(id, GenderPolicy.MALE, mObj as AnimationClip);
                        ResourceManager.instance.RemoveAsset(name, true);
                    } else {
                        ResourceManager.instance.LoadAsync(name, true);
                        pendingMaleActorLoadList.Add(name, id);
                    }
                }
            }
        } else {
            if (ActorAnimationDataList.ContainsKey(id)) {
                string name = GetActorClipPath(id, ActorAnimationDataList[id]);
                if (!pendingActorLoadList.ContainsKey(name)) {
                    UnityEngine.Object mObj = ResourceManager.instance.GetAsset(name);
                    if (mObj != null) {
                        AddActorAnimation(id, GenderPolicy.FEMALE, mObj as AnimationClip);
                        ResourceManager.instance.RemoveAsset(name, true);
                    }
                    else {
                        ResourceManager.instance.LoadAsync(name, true);
                        pendingActorLoadList.Add(name, id);
                    }
                }
            }
        }
    }

    //删除角色动作
    public void RemoveActorAnimation(int id, uint gender) {
        // Only this manager's map is changed; the resource entry and any pending request are
        // untouched.
        if (gender == GenderPolicy.MALE) {
            MaleActorAnimationList.Remove(id);
        } else {
            ActorAnimationList.Remove(id);
        }
    }

    //获取男角色资源名
    public string GetMaleActorClipName(int id) {
        if (MaleActorAnimationDataList.ContainsKey(id)) {
            return MaleActorAnimationDataList[id];
        }
        return null;
    }
    //获取角色资源名
    public string GetActorClipName(int id) {
        if (ActorAnimationDataList.ContainsKey(id)) {
            return ActorAnimationDataList[id];
        }
        return null;
    }

    /// <summary>
    /// A null name yields null, which AddDance uses to detect ids missing from the actor table; for
    /// a dance id with name n the result is DancePath + n, otherwise AnimationPath + n.
    /// </summary>
    public string GetActorClipPath(int id, string name) {
        if (name == null) {
            return null;
        }
        if (IsDance(id)) {
            return PathSetting.DancePath + name;
        }
        return PathSetting.AnimationPath + name;

    }

    //获取男角色动作
    public AnimationClip GetMaleActorAnimationClip(int id) {
        // Returns null when the male clip is not stored yet.
        if (MaleActorAnimationList.ContainsKey(id)) {
            return MaleActorAnimationList[id];
        }
        return null;
    }
    //获取角色动作
    public AnimationClip GetActorAnimationClip(int id) {
        if (ActorAnimationList.ContainsKey(id)) {
            return ActorAnimationList[id];
        }
        return null;
    }
    //清除角色动作
    public void ClearActorAnimation() {
        // Keeps only clips whose ids are in the preload lists; pending requests are dropped first,
        // as in ClearFaceAnimation.
        List<int> list = new List<int>();
        //clear female animation list
        pendingActorLoadList.Clear();
        // Keys are copied out before removal, since the dictionary cannot change during
        // enumeration.
        foreach (KeyValuePair<int, AnimationClip> pair in ActorAnimationList) {
            if (!preloadActorAnimationList.Contains(pair.Key)) {
                list.Add(pair.Key);
            }
        }
        foreach (int id in list) {
            RemoveActorAnimation(id, GenderPolicy.FEMALE);
        }
        list.Clear();
        //clear male animation list
        pendingMaleActorLoadList.Clear();
        foreach (KeyValuePair<int, AnimationClip> pair in MaleActorAnimationList) {
            if (!preloadMaleActorAnimationList.Contains(pair.Key)) {
                list.Add(pair.Key);
            }
        }
        foreach (int id in list) {
            RemoveActorAnimation(id, GenderPolicy.MALE);
        }
    }
    #endregion

    #region 摄像机动作

    //载入摄像机动作
    public void LoadCameraAnimationClip(string name) {

        // Stored clips are keyed by bare name while pending requests are keyed by prefixed path,
        // so both are checked before loading.
        if (CameraAnimationList.ContainsKey(name)) return;

        string path = PathSetting.CameraAnimationPath + name;

        if (pendingCameraLoadList.ContainsKey(path)) {
            return;
        }

        UnityEngine.Object obj = ResourceManager.instance.GetAsset(path);
        if (obj != null) {
            // A non-clip object becomes null and AddCameraAnimation ignores it; the resource entry
            // is removed either way.
            AddCameraAnimation(name, obj as AnimationClip);
            ResourceManager.instance.RemoveAsset(path, true);
        } else {
            ResourceManager.instance.LoadAsync(path, true);
            pendingCameraLoadList.Add(path, name);
        }
    }

    //获取摄像机动作
    public AnimationClip GetCameraAnimationClip(string name) {
        if (CameraAnimationList.ContainsKey(name)) {
            return CameraAnimationList[name];
        }
        return null;
    }

    //添加摄像机动作
    public void AddCameraAnimation(string name, AnimationClip clip) {

        // The first clip for a name is kept and renamed to that name; later ones are ignored
        // without notification.
        if (clip == null) {
            return;
        }
        if (!CameraAnimationList.ContainsKey(name)) {
            clip.name = name;
            CameraAnimationList.Add(name, clip);
            WeakAction.Execute(this.CameraAssetLoaded, name);
        }
    }
    //删除摄像机动作
    public void RemoveCameraAnimation(string name) {
        // CameraManager is told only when a clip was actually removed from this map.
        if (CameraAnimationList.Remove(name)) {
            CameraManager.instance.RemoveAnimationClip(name);
        }

    }
    //清除摄像机动作
    public void ClearCameraAnimation() {
        // Unlike RemoveCameraAnimation, this does not notify CameraManager.
        pendingCameraLoadList.Clear();
        CameraAnimationList.Clear();
    }
    #endregion

    #region 舞蹈动作
    //添加舞蹈
    public void AddDance(int nDanceID) {
        //获取浮空点
        if (nDanceID == 37)
            return;

        // A second AddDance for the same id is ignored, keeping the first recorded path.
        if (DanceFileList.ContainsKey(nDanceID))
            return;

        // The id must be present in ActorAnimationDataList; otherwise GetActorClipPath returns
        // null and the error is logged.
        string path = GetActorClipPath(nDanceID, GetActorClipName(nDanceID));
        if (path == null) {
            sdolib.DebugerLog.LogError(nDanceID + "Dance ID not Found");
            return;
        }
        // Membership in DanceFileList is what makes AddActorAnimation set ClampForever, so the id
        // should be added here before its clip arrives.
        DanceFileList.Add(nDanceID, path);
    }

    //加载舞蹈
    public void LoadDances() {
        //载入舞蹈
        foreach (KeyValuePair<int, string> pair in DanceFileList) {
            // Only female clips are requested for each registered dance, skipping ids already
            // stored.
            int nAnimationID = pair.Key;

            //must called by GetActorAnimation had called
            if (ActorAnimationList.ContainsKey(nAnimationID)) {
                continue;
            } else {
                this.LoadActorAnimationClip(nAnimationID, GenderPolicy.FEMALE);
            }
        }
    }

    //移除舞蹈
    public void RemoveAllDances() {
        //清除舞蹈
        foreach (KeyValuePair<int, string> pair in DanceFileList) {
            // Removal touches only the female actor map; male clips under the same ids remain.
            ActorAnimationList.Remove(pair.Key);
        }
        //载入资源集舞蹈并清除
        foreach (KeyValuePair<int, string> pair in DanceFileList) {
            // Each stored path is the one built by GetActorClipPath in AddDance, so it releases
            // the same resource entry the load used.
            ResourceManager.instance.RemoveAsset(pair.Value, true);
        }
        DanceFileList.Clear();
    }

    //加载通用舞蹈
    public void LoadCommonDanceClip() {

        // Each id is requested for both genders; an id missing from either table is silently
        // skipped by LoadActorAnimationClip.
        LoadActorAnimationClip(37, GenderPolicy.FEMALE);
        LoadActorAnimationClip(37, GenderPolicy.MALE);

        LoadActorAnimationClip(16, GenderPolicy.FEMALE);
        LoadActorAnimationClip(16, GenderPolicy.MALE);
        LoadActorAnimationClip(21, GenderPolicy.FEMALE);
        LoadActorAnimationClip(21, GenderPolicy.MALE);
        LoadActorAnimationClip(22, GenderPolicy.FEMALE);
        LoadActorAnimationClip(22, GenderPolicy.MALE);
        LoadActorAnimationClip(23, GenderPolicy.FEMALE);
        LoadActorAnimationClip(23, GenderPolicy.MALE);
        LoadActorAnimationClip(24, GenderPolicy.FEMALE);
        LoadActorAnimationClip(24, GenderPolicy.MALE);
        // Face ids go through LoadFaceAnimationClip, so both genders may share one pending path.
        LoadFaceAnimationClip(100, GenderPolicy.FEMALE);
        LoadFaceAnimationClip(100, GenderPolicy.MALE);

        LoadActorAnimationClip(20, GenderPolicy.FEMALE);
        LoadActorAnimationClip(20, GenderPolicy.MALE);
        LoadFaceAnimationClip(101, GenderPolicy.FEMALE);
        LoadFaceAnimationClip(101, GenderPolicy.MALE);

        LoadActorAnimationClip(30, GenderPolicy.FEMALE);
        LoadActorAnimationClip(30, GenderPolicy.MALE);
        LoadFaceAnimationClip(102, GenderPolicy.FEMALE);
        LoadFaceAnimationClip(102, GenderPolicy.MALE);
    }
    #endregion

    #region 其他动作

    /// <summary>
    /// Uses AnimationPath, the same prefix as non-dance actor clips, so an other clip and an actor
    /// clip with the same name resolve to one resource path.
    /// </summary>
    public void LoadOtherAnimationClip(string name) {
        if (OtherAnimationList.ContainsKey(name)) return;
        string path = PathSetting.AnimationPath + name;
        if (pendingOtherLoadList.ContainsKey(path)) {
            return;
        }
        UnityEngine.Object obj = ResourceManager.instance.GetAsset(path);
        if (obj != null) {
            AddOtherAnimation(name, obj as AnimationClip);
            ResourceManager.instance.RemoveAsset(path, true);
        } else {
            ResourceManager.instance.LoadAsync(path, true);
            pendingOtherLoadList.Add(path, name);
        }
    }

    //获取其他动作
    public AnimationClip GetOtherAnimationClip(string name) {
        if (OtherAnimationList.ContainsKey(name)) {
            return OtherAnimationList[name];
        }
        return null;
    }

    //添加其他动作
    public void AddOtherAnimation(string name, AnimationClip clip) {

        if (clip == null) {
            return;
        }
        if (!OtherAnimationList.ContainsKey(name)) {
            clip.name = name;
            OtherAnimationList.Add(name, clip);
            WeakAction.Execute(this.OtherAssetLoaded, name);
        }
    }
    //删除其他动作
    public void RemoveOtherAnimation(string name) {
        // Removes only this manager's reference; no resource call is made.
        OtherAnimationList.Remove(name);
    }

    //清除其他动作
    public void ClearOtherAnimation() {
        // Pending requests are cleared too, so late completions for them are dropped.
        pendingOtherLoadList.Clear();
        OtherAnimationList.Clear();
    }
    #endregion

    #region InitDataLoaderInterface Members


    /// <summary>
    /// Table data is loaded before dance data, so dance names override actor names; each call also
    /// adds another OnChanged subscription for every reader.
    /// </summary>
    public void PreInit() {

        _current = 0;

        // Fills the id-to-name maps and preload lists that Load walks.
        LoadCommonAnimationDataList();

        LoadDanceDataList();

        //加载完成监听资源变化
        ActorAnimReader.instance.OnChanged += this.LoadActorAnimReader;
        ActorAnimMaleReader.instance.OnChanged += this.LoadActorAnimMaleReader;
        FaceAnimReader.instance.OnChanged += this.LoadFaceAnimReader;
        FaceAnimMaleReader.instance.OnChanged += this.LoadFaceAnimMaleReader;
        DanceEditorReader.instance.OnChanged += this.LoadDanceDataList;

        // With preload counts 3, 2, 4 and 1 the total is 10; Load later replaces it with the
        // record count.
        _allCount = preloadActorAnimationList.Count + preloadMaleActorAnimationList.Count + preloadFaceAnimationList.Count + preloadMaleFaceAnimationList.Count;
    }

    public void Load() {
        // Recording brackets only LoadCommonAnimation, so the records reflect the requests made
        // for the preload lists.
        ResourceManager.instance.BeginRecord();

        LoadCommonAnimation();

        ResourceManager.instance.EndRecord();

        List<string> list = ResourceManager.instance.GetRecords(false);

        // Both counters are reset after the requests are issued; progress then runs from 0 toward
        // the record count as completions arrive.
        _current = 0;
        _allCount = list.Count;

    }

    /// <summary>
    /// Counts only asynchronous completions handled by AssetLoadCompleted since the last reset.
    /// </summary>
    public int GetCurrent() {
        return _current;
    }

    /// <summary>
    /// Holds whichever total was set last, by PreInit or by Load.
    /// </summary>
    public int GetAllCount() {
        return _allCount;
    }

    #endregion

}
