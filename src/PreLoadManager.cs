using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One file a resource package brought to the device, from the package version list.
/// </summary>
public class VersionFileData
{
    public string fileName;
    /// <summary>
    /// 0: inside the installed client, under the platform's folder; otherwise downloaded into
    /// Util.DataPath.
    /// </summary>
    public int fileLocalType;
}

/// <summary>
/// The resource packages kept apart from the client (MultiExternalPackage): which are on the
/// device, loading the missing ones, and the version list of their files. This build carries every
/// package's resources, so all packages are on the device from the start.
/// </summary>
public class PreLoadManager : SingletonMonoBehaviour<PreLoadManager>
{
    const string VersionFileTable = "VersionFile";

    /// <summary>
    /// Called with the package's value when a package has finished loading.
    /// </summary>
    public List<Action<int>> PackageLoadCompleteAction = new List<Action<int>>();

    readonly HashSet<MultiExternalPackage> m_Packages = new HashSet<MultiExternalPackage>
    {
        MultiExternalPackage.UI,
        MultiExternalPackage.Avatar,
        MultiExternalPackage.Song,
        MultiExternalPackage.Total,
    };
    readonly HashSet<MultiExternalPackage> m_Loading = new HashSet<MultiExternalPackage>();
    Dictionary<string, VersionFileData> m_VersionFiles;

    /// <summary>
    /// True when the package is on the device (Total: when every package is).
    /// </summary>
    public bool HasPackage(MultiExternalPackage package)
    {
        if (m_Packages.Contains(package))
        {
            return true;
        }
        return package == MultiExternalPackage.Total
            && m_Packages.Contains(MultiExternalPackage.UI)
            && m_Packages.Contains(MultiExternalPackage.Avatar)
            && m_Packages.Contains(MultiExternalPackage.Song);
    }

    /// <summary>
    /// Starts loading a package that is not on the device; it is there from the next frame, and
    /// PackageLoadCompleteAction is called then.
    /// </summary>
    public void LoadPackage(MultiExternalPackage package)
    {
        if (HasPackage(package) || m_Loading.Contains(package))
        {
            return;
        }
        m_Loading.Add(package);
        StartCoroutine(Load(package));
    }

    /// <summary>
    /// True when the package is on the device; otherwise starts loading it and gives false, so the
    /// caller tries again once it has loaded.
    /// </summary>
    public bool CheckAndLoadPackage(MultiExternalPackage package)
    {
        if (HasPackage(package))
        {
            return true;
        }
        LoadPackage(package);
        return false;
    }

    /// <summary>
    /// True when the item's model and texture files are on the device (they come with the avatar
    /// package); otherwise, with hintDownload, starts loading that package.
    /// </summary>
    public bool CheckItemFileInLocal(uint itemId, bool hintDownload = true)
    {
        if (HasPackage(MultiExternalPackage.Avatar))
        {
            return true;
        }
        if (hintDownload)
        {
            LoadPackage(MultiExternalPackage.Avatar);
        }
        return false;
    }

    /// <summary>
    /// The version list's entry for a file a package brought, or null when the file is read from
    /// its path in the build.
    /// </summary>
    public VersionFileData GetVersionFileData(string fileName)
    {
        if (m_VersionFiles == null)
        {
            m_VersionFiles = new Dictionary<string, VersionFileData>();
            foreach (TableLoader.Row row in TableLoader.Load(VersionFileTable))
            {
                VersionFileData data = new VersionFileData();
                data.fileName = row.GetString("File");
                data.fileLocalType = row.GetInt("LocalType");
                m_VersionFiles[data.fileName] = data;
            }
        }
        VersionFileData found;
        m_VersionFiles.TryGetValue(fileName ?? string.Empty, out found);
        return found;
    }

    IEnumerator Load(MultiExternalPackage package)
    {
        yield return null;
        m_Loading.Remove(package);
        m_Packages.Add(package);
        if (package == MultiExternalPackage.Total)
        {
            m_Packages.Add(MultiExternalPackage.UI);
            m_Packages.Add(MultiExternalPackage.Avatar);
            m_Packages.Add(MultiExternalPackage.Song);
        }
        WeakAction.Execute(PackageLoadCompleteAction, (int)package);
    }
}
