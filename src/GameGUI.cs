/*
 * Coroutine that fetches a sound asset bundle through the download cache. If the bundle arrives
 * with no error, its main asset is played as background audio through AudioManager.
 */
using System.Collections;
using UnityEngine;

public class GameGUI : MonoBehaviour
{
    public int SongID;
    public int SceneID;

    private IEnumerator LoadSong()
    {
        WWW www = WWW.LoadFromCacheOrDownload("http://assets.example/upload/Assets._Sound.0002.assetbundle", 0);
        yield return www;

        if (www.isDone && string.IsNullOrEmpty(www.error) && www.assetBundle != null)
        {
            SingletonBehaviour<AudioManager>.instance.PlayBG(www.assetBundle.mainAsset as AudioClip, false);
        }
    }
}
