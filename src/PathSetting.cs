/// <summary>
/// Where the game's assets are, by kind (ResourceManager paths under "assets/customassets/"), and
/// how an asset path becomes the name of its bundle and the address the bundle is fetched from.
/// </summary>
public static class PathSetting
{
    public const string AssetsRoot = "assets/customassets/";

    /// <summary>
    /// Body animations of the roles, and the other animations (NPCs, creatures) by their name.
    /// </summary>
    public const string AnimationPath = AssetsRoot + "animation/";
    public const string DancePath = AssetsRoot + "dance/";
    public const string FaceAnimationPath = AssetsRoot + "animation/face/";
    public const string CameraAnimationPath = AssetsRoot + "animation/camera/";
    public const string IconPath = AssetsRoot + "icon/";

    /// <summary>
    /// The models of the avatar items, named by item id.
    /// </summary>
    public const string AvatarPath = AssetsRoot + "avatar/";

    /// <summary>
    /// The models of the creatures, named by monster id.
    /// </summary>
    public const string MonsterPath = AssetsRoot + "monster/";

    /// <summary>
    /// The bundle an asset is packed in: its path with '.' for '/', e.g. "assets/customassets/icon/a"
    /// is in "assets.customassets.icon.a.assetbundle".
    /// </summary>
    public static string ConvertToAssetBundleName(string path)
    {
        return path.Replace('/', '.') + ".assetbundle";
    }

    /// <summary>
    /// Where a bundle is fetched from: the folder the downloaded bundles are kept in, as a file://
    /// address (the 7 characters of "file://" come off to give the file's path).
    /// </summary>
    public static string ConvertToFtpPath(string bundleName)
    {
        return "file://" + Util.DataPath + bundleName;
    }
}
