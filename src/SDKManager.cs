using System.Collections.Generic;
using UnityEngine;
using sdolib;

/// <summary>
/// The game's side of the platform SDK: signing in, the news the announcement shows, the social
/// network, the clipboard and payment.
/// </summary>
public class SDKManager : SingletonMonoBehaviour<SDKManager>
{
    /// <summary>
    /// One line of news, laid out as the announcement's scroll view draws it.
    /// </summary>
    public class News
    {
        public string text;
        public int iSpaceY;
        public Color color;
        public int iFontSize;
        public UIWidget.Pivot align;
    }

    // The layout of a news line: the platform gives plain text.
    const int NewsSpaceY = 10;
    const int NewsFontSize = 24;

    /// <summary>
    /// The page of the platform's news, shown in a web view; empty when the news comes as text
    /// (NewsList).
    /// </summary>
    public string NewsUrl
    {
        get { return PlatformSdk.NewsUrl; }
    }

    /// <summary>
    /// The platform's news as text lines, in its order.
    /// </summary>
    public List<News> NewsList
    {
        get
        {
            List<News> list = new List<News>();
            foreach (string line in PlatformSdk.GetNews())
            {
                News news = new News();
                news.text = line;
                news.iSpaceY = NewsSpaceY;
                news.color = Color.white;
                news.iFontSize = NewsFontSize;
                news.align = UIWidget.Pivot.TopLeft;
                list.Add(news);
            }
            return list;
        }
    }

    public static bool IsSupportFacebook()
    {
        return PlatformSdk.IsSocialSupported;
    }

    /// <summary>
    /// True when the game can list the player's social-network friends itself; otherwise only the
    /// platform's own friend list can be opened.
    /// </summary>
    public static bool IsSupportFacebookFriendList()
    {
        return PlatformSdk.IsSocialFriendListSupported;
    }

    /// <summary>
    /// Signs in through the platform; the account it answers with becomes Const.UserId.
    /// </summary>
    public void Login()
    {
        PlatformSdk.Login((errorCode, account) =>
        {
            if (errorCode != PlatformSdk.Ok || account == null)
            {
                DebugerLog.LogError("SDKManager: sign-in failed, error " + errorCode);
                return;
            }
            Const.UserId = account.userId;
            DebugerLog.Log("SDKManager: signed in as " + account.userId);
        });
    }

    /// <summary>
    /// Asks the platform to take a payment for the product; onResult gets true only when it was paid.
    /// </summary>
    public void Pay(string productId, int price, System.Action<bool> onResult)
    {
        PlatformSdk.Pay(productId, price, (errorCode) => onResult(errorCode == PlatformSdk.Ok));
    }

    public void copyToClipboard(string text)
    {
        PlatformSdk.CopyToClipboard(text);
    }
}
