// Stand-in for the mobile platform's SDK that the game signs in through: account sign-in, the
// platform's news, its social network (friends and invites), the clipboard, payment, the photo
// library and camera, and the device's location. It works on this machine alone: sign-in answers
// with a local account, the news is what the host set (none at first), the social network is not
// supported, the clipboard is kept in memory, a payment comes back unpaid, the photo library is a
// local folder and there is no camera, and there is no location fix. Each answer is given at once, through its callback.
// GrantNextPayment, SetNews, SetLocation and Reset are the host's (the tests'), not the SDK's.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class PlatformSdk
{
    /// <summary>The answer's code: done.</summary>
    public const int Ok = 0;
    /// <summary>The answer's code: the platform does not offer this.</summary>
    public const int ErrorNotSupported = 1;
    /// <summary>The answer's code: the player backed out (no photo picked).</summary>
    public const int ErrorCancelled = 2;
    /// <summary>The answer's code: the device has no such hardware (no camera).</summary>
    public const int ErrorNoDevice = 3;
    /// <summary>The answer's code: the payment was not made.</summary>
    public const int ErrorUnpaid = 4;

    public class Account
    {
        public string userId;
        public string token;
    }

    /// <summary>A friend on the platform's social network.</summary>
    public class SocialFriend
    {
        public string id;
        public string name;
        public uint gender;
        public string picture;
    }

    static string s_clipboard = string.Empty;
    static bool s_grantNextPayment;
    static List<string> s_news = new List<string>();
    static readonly List<string> s_payments = new List<string>();
    static bool s_locationOn;
    static bool s_hasFix;
    static float s_latitude;
    static float s_longitude;

    #region Sign-in
    /// <summary>Signs in; the answer is this device's local account.</summary>
    public static void Login(Action<int, Account> onResult)
    {
        Account account = new Account();
        account.userId = "local-" + SystemInfo.deviceUniqueIdentifier;
        account.token = string.Empty;
        onResult(Ok, account);
    }
    #endregion

    #region News
    /// <summary>The page of the platform's news; empty: there is none.</summary>
    public static string NewsUrl { get { return string.Empty; } }

    /// <summary>The platform's news as lines of text: those the host set.</summary>
    public static string[] GetNews()
    {
        return s_news.ToArray();
    }

    /// <summary>The host's (a test's): the news the platform serves from now on.</summary>
    public static void SetNews(params string[] lines)
    {
        s_news = new List<string>(lines);
    }
    #endregion

    #region Social network
    public static bool IsSocialSupported { get { return false; } }
    public static bool IsSocialFriendListSupported { get { return false; } }

    /// <summary>The player's friends there: not supported, so none.</summary>
    public static void GetSocialFriends(Action<int, List<SocialFriend>> onResult)
    {
        onResult(ErrorNotSupported, new List<SocialFriend>());
    }

    /// <summary>Invites a friend; the answer gives the number of friends invited so far.</summary>
    public static void InviteSocialFriend(string friendId, Action<int, int> onResult)
    {
        onResult(ErrorNotSupported, 0);
    }

    /// <summary>Opens the platform's own friend list.</summary>
    public static void OpenSocialFriendList(Action<int> onResult)
    {
        onResult(ErrorNotSupported);
    }
    #endregion

    #region Clipboard
    public static void CopyToClipboard(string text)
    {
        s_clipboard = text ?? string.Empty;
    }

    /// <summary>What was last copied.</summary>
    public static string Clipboard { get { return s_clipboard; } }
    #endregion

    #region Payment
    /// <summary>
    /// Asks the player to pay for a product. The answer is ErrorUnpaid, unless the host granted
    /// this one payment with GrantNextPayment.
    /// </summary>
    public static void Pay(string productId, int price, Action<int> onResult)
    {
        s_payments.Add(productId);
        bool paid = s_grantNextPayment;
        s_grantNextPayment = false;
        onResult(paid ? Ok : ErrorUnpaid);
    }

    /// <summary>The products asked for, in order.</summary>
    public static IList<string> Payments { get { return s_payments.AsReadOnly(); } }

    /// <summary>The host's (a test's): the next payment asked for comes back paid.</summary>
    public static void GrantNextPayment()
    {
        s_grantNextPayment = true;
    }
    #endregion

    #region Photos
    /// <summary>
    /// The device's photo library: a folder on this machine. Picking takes its newest picture.
    /// </summary>
    public static string PhotoLibraryPath
    {
        get
        {
            string path = Path.Combine(Application.temporaryCachePath, "PhotoLibrary");
            Directory.CreateDirectory(path);
            return path;
        }
    }

    /// <summary>
    /// The player picks a picture from the library; it is saved at savePath (no cropping to
    /// width and height is done here). An empty library is a pick the player backed out of.
    /// </summary>
    public static void PickPhoto(int width, int height, string savePath, Action<int, string> onResult)
    {
        string newest = null;
        DateTime newestTime = DateTime.MinValue;
        foreach (string file in Directory.GetFiles(PhotoLibraryPath))
        {
            DateTime time = File.GetLastWriteTimeUtc(file);
            if (newest == null || time > newestTime)
            {
                newest = file;
                newestTime = time;
            }
        }
        if (newest == null)
        {
            onResult(ErrorCancelled, null);
            return;
        }
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(savePath)));
        File.Copy(newest, savePath, true);
        onResult(Ok, savePath);
    }

    /// <summary>The player takes a photo with the camera: this machine has none.</summary>
    public static void TakePhoto(int width, int height, string savePath, Action<int, string> onResult)
    {
        onResult(ErrorNoDevice, null);
    }
    #endregion

    #region Location
    public static void StartLocation()
    {
        s_locationOn = true;
    }

    public static void StopLocation()
    {
        s_locationOn = false;
    }

    /// <summary>The device's position while location is on and has a fix; there is none here.</summary>
    public static bool TryGetLocation(out float latitude, out float longitude)
    {
        latitude = s_latitude;
        longitude = s_longitude;
        return s_locationOn && s_hasFix;
    }

    /// <summary>The host's (a test's): the device's position, in degrees.</summary>
    public static void SetLocation(float latitude, float longitude)
    {
        s_latitude = latitude;
        s_longitude = longitude;
        s_hasFix = true;
    }
    #endregion

    /// <summary>The host's: back to the state at start.</summary>
    public static void Reset()
    {
        s_clipboard = string.Empty;
        s_grantNextPayment = false;
        s_news = new List<string>();
        s_payments.Clear();
        s_locationOn = false;
        s_hasFix = false;
        s_latitude = 0f;
        s_longitude = 0f;
    }
}
