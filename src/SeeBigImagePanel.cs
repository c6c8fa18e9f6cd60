using System.Collections.Generic;

/// <summary>
/// The image viewer: one picture at a time from a list, with previous and next buttons and its
/// place in the list ("2/5").
/// </summary>
public class SeeBigImagePanel : BaseDialogPanel
{
    public UITexture m_Image;
    public UILabel m_PageLabel;
    public UIButton m_PrevButton;
    public UIButton m_NextButton;
    public UIButton m_CloseButton;

    private readonly List<string> m_ImageIds = new List<string>();
    private readonly List<string> m_ImageUrls = new List<string>();
    private int m_Index;

    /// <summary>
    /// The address of the picture on show; the picture is loaded from it.
    /// </summary>
    public string currentImageUrl
    {
        get { return m_Index < m_ImageUrls.Count ? m_ImageUrls[m_Index] : string.Empty; }
    }

    /// <summary>
    /// The id of the picture on show.
    /// </summary>
    public string currentImageId
    {
        get { return m_Index < m_ImageIds.Count ? m_ImageIds[m_Index] : string.Empty; }
    }

    protected override void Awake()
    {
        base.Awake();
        EventDelegate.Set(m_PrevButton.onClick, () => ShowImage(m_Index - 1));
        EventDelegate.Set(m_NextButton.onClick, () => ShowImage(m_Index + 1));
        EventDelegate.Set(m_CloseButton.onClick, Close);
    }

    public void SetImages(MessageBoxManager.ImageData data)
    {
        m_ImageIds.Clear();
        m_ImageUrls.Clear();
        if (data != null)
        {
            if (data.imageIds != null)
            {
                m_ImageIds.AddRange(data.imageIds);
            }
            if (data.imageUrls != null)
            {
                m_ImageUrls.AddRange(data.imageUrls);
            }
        }
        int index = data == null ? -1 : m_ImageUrls.IndexOf(data.currentImageUrl);
        ShowImage(index < 0 ? 0 : index);
    }

    void ShowImage(int index)
    {
        if (m_ImageUrls.Count == 0)
        {
            m_Index = 0;
            m_PageLabel.text = string.Empty;
            m_PrevButton.gameObject.SetActive(false);
            m_NextButton.gameObject.SetActive(false);
            return;
        }
        if (index < 0 || index >= m_ImageUrls.Count)
        {
            return;
        }
        m_Index = index;
        m_Image.mainTexture = null;
        m_PageLabel.text = string.Format("{0}/{1}", m_Index + 1, m_ImageUrls.Count);
        m_PrevButton.gameObject.SetActive(m_Index > 0);
        m_NextButton.gameObject.SetActive(m_Index < m_ImageUrls.Count - 1);
    }
}
