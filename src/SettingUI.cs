/*
 * Builds a drop-down settings menu. When the object wakes, it creates one hidden image button for
 * each entry in m_buttonNameList, and the settings button toggles the menu open and closed. Show
 * and Hide tween the buttons, a dim mask and the settings button's rotation, tagging their tweens
 * "Show" or "Hide" so each can kill the other's unfinished work. isSettingShow drives the toggle
 * and becomes false only once the hide fade finishes. Toggle buttons read their state from
 * SampleSound2D or PlayerPrefs when created; on a click they flip it, find their button by its
 * enum name to swap the sprite, and send an analytics event.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SettingUI : MonoBehaviour
{
    public enum SettingBtnEnum
    {
        Rate,
        Music,
        Sound,
        Share,
        Restore,
        NoAds,
        Vibrate,
        GameCenter,
        Aim
    }
    /// <summary>
    /// Sprite folder under Resources; each button appends a fixed name such as "rate" or
    /// "music_on".
    /// </summary>
    public string btnSpritePath = "GameTexture/home/setting/";
    /// <summary>
    /// Vertical spacing between opened buttons; the button at index i ends at y = -offset * (i +
    /// 1).
    /// </summary>
    public float offset = 90;
    public float openTime = 0.2f;
    /// <summary>
    /// The order here sets the drop order in Show: the first entry lands nearest the settings
    /// button.
    /// </summary>
    public List<SettingBtnEnum> m_buttonNameList = new List<SettingBtnEnum>();

    private GameObject mSettingGo;
    private GameObject mSettingMaskGo;
    private Image mSettingMaskImage;
    /// <summary>
    /// Buttons in the same order as m_buttonNameList, used by Show and Hide for positioning.
    /// </summary>
    private List<Image> mImageList = new List<Image>();
    private bool isSettingShow;
    /// <summary>
    /// Alpha the mask fades to when the menu opens.
    /// </summary>
    public float maskAlpha = 0.039215688f;

    private void Awake()
    {
        // Buttons are created before the mask is looked up, so the mask's SetAsFirstSibling below
        // runs after every button's own SetAsFirstSibling.
        for (int i = 0; i < m_buttonNameList.Count; i++)
        {
            AddButton(m_buttonNameList[i]);
        }
        mSettingGo = CandyUtils.FindGameObject(gameObject, "settingBtn");
        mSettingGo.GetComponent<Button>().onClick.AddListener(OnSettingClick);
        mSettingGo.AddComponent<CustomButton>();
        mSettingMaskGo = CandyUtils.FindGameObject(gameObject, "settingMask");
        // The mask starts hidden; Show activates it, the Hide fade deactivates it, and clicking it
        // closes the menu.
        mSettingMaskGo.SetActive(false);
        mSettingMaskGo.GetComponent<Button>().onClick.AddListener(OnMaskClick);
        mSettingMaskImage = mSettingMaskGo.GetComponent<Image>();
        mSettingMaskImage.rectTransform.SetAsFirstSibling();
    }

    private void AddButton(SettingBtnEnum settingBtn)
    {
        // The GameObject is named after the enum value, which the click handlers later use to find
        // this button again.
        GameObject go = new GameObject(settingBtn.ToString());
        Image img = go.AddComponent<Image>();
        Button btn = go.AddComponent<Button>();
        go.AddComponent<CustomButton>();
        go.transform.SetParent(this.gameObject.transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one * 0.9f;
        switch (settingBtn)
        {
            case SettingBtnEnum.Rate:
                img.sprite = Resources.Load<Sprite>(btnSpritePath + "rate");
                btn.onClick.AddListener(OnRateClick);
                break;
            case SettingBtnEnum.Music:
                // Music and Sound sprites show the current mute state when the button is built.
                if (SampleSound2D.IsBackgroundMute)
                    img.sprite = Resources.Load<Sprite>(btnSpritePath + "music_off");
                else
                    img.sprite = Resources.Load<Sprite>(btnSpritePath + "music_on");
                btn.onClick.AddListener(OnMusicClick);
                break;
            case SettingBtnEnum.Sound:
                if (SampleSound2D.IsSoundEffectMute)
                    img.sprite = Resources.Load<Sprite>(btnSpritePath + "sound_off");
                else
                    img.sprite = Resources.Load<Sprite>(btnSpritePath + "sound_on");
                btn.onClick.AddListener(OnSoundClick);
                break;
            case SettingBtnEnum.Share:
                img.sprite = Resources.Load<Sprite>(btnSpritePath + "share");
                btn.onClick.AddListener(OnShareClick);
                break;
            case SettingBtnEnum.Restore:
                img.sprite = Resources.Load<Sprite>(btnSpritePath + "restore");
                btn.onClick.AddListener(OnRestoreClick);
                break;
            case SettingBtnEnum.NoAds:
                img.sprite = Resources.Load<Sprite>(btnSpritePath + "noads");
                btn.onClick.AddListener(OnNoadsClick);
                break;
            case SettingBtnEnum.Vibrate:
                // A vibrate key that was never saved counts as on (default 1).
                if (PlayerPrefs.GetInt("is_vibrate_on", 1) == 1)
                    img.sprite = Resources.Load<Sprite>(btnSpritePath + "vibrate_on");
                else
                    img.sprite = Resources.Load<Sprite>(btnSpritePath + "vibrate_off");
                btn.onClick.AddListener(OnVibrateClick);
                break;
            case SettingBtnEnum.GameCenter:
                img.sprite = Resources.Load<Sprite>(btnSpritePath + "gamecenter");
                btn.onClick.AddListener(OnGameCenterClick);
                break;
            case SettingBtnEnum.Aim:
                // An aim key that was never saved counts as off (default 0).
                if (PlayerPrefs.GetInt("is_aim_on", 0) == 1)
                    img.sprite = Resources.Load<Sprite>(btnSpritePath + "aim_on");
                else
                    img.sprite = Resources.Load<Sprite>(btnSpritePath + "aim_off");
                btn.onClick.AddListener(OnAimClick);
                break;
            default:
                return;
        }
        // Buttons start inactive and stacked at the origin until Show moves them out.
        go.SetActive(false);
        // Each new button moves to the front of its siblings, so later buttons sit earlier in the
        // hierarchy and are drawn beneath earlier ones.
        img.rectTransform.SetAsFirstSibling();
        img.SetNativeSize();
        mImageList.Add(img);
    }

    private void OnSettingClick()
    {
        // isSettingShow stays true while a hide is still fading, so a click during that time runs
        // Hide again rather than reopening the menu.
        if (isSettingShow)
        {
            Hide();
        }
        else
        {
            Show();
        }
    }

    private void OnMaskClick()
    {
        Hide();
    }

    private void Show()
    {
        // Killing the Hide tweens also drops their OnComplete callbacks, so a half-finished close
        // cannot deactivate the buttons or mask, or reset isSettingShow, after this reopens them.
        DOTween.Kill("Hide");
        isSettingShow = true;
        var targetPosY = 0f;
        for (int i = 0; i < mImageList.Count; i++)
        {
            // Offsets accumulate: with offset 90 and three buttons, the targets are -90, -180 and
            // -270.
            targetPosY -= offset;
            mImageList[i].gameObject.SetActive(true);
            mImageList[i].rectTransform.DOAnchorPosY(targetPosY, openTime).SetEase(Ease.OutBack).SetId("Show");
        }
        mSettingMaskGo.SetActive(true);
        // The mask restarts from fully transparent, so the fade always begins at zero, even when
        // reopening in the middle of a close.
        mSettingMaskImage.color = new Color(0, 0, 0, 0);
        DOTween.ToAlpha(() => mSettingMaskImage.color, x => mSettingMaskImage.color = x, maskAlpha, 0.2f).SetId("Show");
        // The settings button turns to -90 degrees on z while open; Hide turns it back to zero.
        mSettingGo.transform.DOLocalRotate(new Vector3(0, 0, -90), 0.2f).SetEase(Ease.OutBack).SetId("Show");
    }

    private void Hide()
    {
        DOTween.Kill("Show");
        for (int i = 0; i < mImageList.Count; i++)
        {
            var go = mImageList[i].gameObject;
            // Each button is made active so it stays visible while it slides back to y 0, where
            // its OnComplete switches it off.
            go.SetActive(true);
            mImageList[i].rectTransform.DOAnchorPosY(0, openTime).OnComplete(() => { go.SetActive(false); }).SetId("Hide");
        }
        mSettingGo.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.2f).SetId("Hide");
        // The menu counts as closed only when this fade ends; a Show called before then kills this
        // tween together with its callback.
        DOTween.ToAlpha(() => mSettingMaskImage.color, x => mSettingMaskImage.color = x, 0, 0.2f).OnComplete(() => { mSettingMaskGo.SetActive(false); isSettingShow = false; }).SetId("Hide");
    }

    private void OnRateClick()
    {
        if (!CandyUtils.CanClick("rate"))
            return;
        GameApplication.Instance.RateByUrl();
        // Logs the active scene name as the place the rating came from.
        GameApplication.Instance.UnityAnalyticsCustom("rate", new Dictionary<string, object>() {
            { "from",SceneManager.GetActiveScene().name }
        });
    }

    private void OnShareClick()
    {
        if (!CandyUtils.CanClick("share"))
            return;
        // DoSnapshot is called before s_lastCSTexture is read as the image to share.
        CandyUtils.DoSnapshot();
        GameApplication.Instance.Share(StringTemplate.Tem("Share:Text1").text, CandyUtils.s_lastCSTexture);
        GameApplication.Instance.UnityAnalyticsCustom("share", new Dictionary<string, object>() {
            { "from",SceneManager.GetActiveScene().name }
        });
    }
    void OnMusicClick()
    {
        // The button is found by the name AddButton gave it. After the flip, the sprite and the
        // analytics isopen value follow the new state, so isopen is false when music is now muted.
        var img = CandyUtils.FindGameObject(gameObject, SettingBtnEnum.Music.ToString()).GetComponent<Image>();
        SampleSound2D.IsBackgroundMute = !SampleSound2D.IsBackgroundMute;

        if (SampleSound2D.IsBackgroundMute)
        {
            img.sprite = Resources.Load<Sprite>(btnSpritePath + "music_off");
            GameApplication.Instance.UnityAnalyticsCustom("setting", new Dictionary<string, object>() {
                { "type",SettingBtnEnum.Music.ToString() },
                { "isopen",false },
            });
        }
        else
        {
            img.sprite = Resources.Load<Sprite>(btnSpritePath + "music_on");
            GameApplication.Instance.UnityAnalyticsCustom("setting", new Dictionary<string, object>() {
                { "type",SettingBtnEnum.Music.ToString() },
                { "isopen",true },
            });
        }
    }

    void OnSoundClick()
    {
        var img = CandyUtils.FindGameObject(gameObject, SettingBtnEnum.Sound.ToString()).GetComponent<Image>();
        // Same flow as music, for sound effects.
        SampleSound2D.IsSoundEffectMute = !SampleSound2D.IsSoundEffectMute;
        if (SampleSound2D.IsSoundEffectMute)
        {
            img.sprite = Resources.Load<Sprite>(btnSpritePath + "sound_off");
            GameApplication.Instance.UnityAnalyticsCustom("setting", new Dictionary<string, object>() {
                { "type",SettingBtnEnum.Sound.ToString() },
                { "isopen",false },
            });
        }
        else
        {
            img.sprite = Resources.Load<Sprite>(btnSpritePath + "sound_on");
            GameApplication.Instance.UnityAnalyticsCustom("setting", new Dictionary<string, object>() {
                { "type",SettingBtnEnum.Sound.ToString() },
                { "isopen",true },
            });
        }
    }

    void OnNoadsClick()
    {
        // The no-ads flag is written only on a successful purchase; a failed result changes
        // nothing.
        GameApplication.Instance.IapBuy("noads", (bool result, string productidentifier, string receipt) =>
        {
            if (result)
                PlayerPrefs.SetInt("is_noads", 1);
        });
    }

    /// <summary>
    /// Unlocks each skin whose purchase key the store gives back.
    /// </summary>
    private void OnRestoreClick()
    {
        GameApplication.Instance.IapRestore((string[] productIds) =>
        {
            // Compares each item's purchaseKey with the returned product ids and unlocks by item
            // key; an empty array unlocks nothing.
            foreach (ItemTemplate tem in ItemTemplate.GetAll())
            {
                if (System.Array.IndexOf(productIds, tem.purchaseKey) >= 0)
                    GameManager.Instance.UnlockItem(tem.key);
            }
        });
    }

    void OnVibrateClick()
    {
        var img = CandyUtils.FindGameObject(gameObject, SettingBtnEnum.Vibrate.ToString()).GetComponent<Image>();
        // Vibrate is kept as a saved 1/0 flag rather than a property. It is flipped here, and the
        // sprite and analytics then follow the new value.
        if (PlayerPrefs.GetInt("is_vibrate_on", 1) == 1)
        {
            PlayerPrefs.SetInt("is_vibrate_on", 0);
            img.sprite = Resources.Load<Sprite>(btnSpritePath + "vibrate_off");
            GameApplication.Instance.UnityAnalyticsCustom("setting", new Dictionary<string, object>() {
                { "type",SettingBtnEnum.Vibrate.ToString() },
                { "isopen",false },
            });
        }
        else
        {
            PlayerPrefs.SetInt("is_vibrate_on", 1);
            img.sprite = Resources.Load<Sprite>(btnSpritePath + "vibrate_on");
            GameApplication.Instance.UnityAnalyticsCustom("setting", new Dictionary<string, object>() {
                { "type",SettingBtnEnum.Vibrate.ToString() },
                { "isopen",true },
            });
        }
    }

    private void OnGameCenterClick()
    {
        GameApplication.Instance.ShowAchievements();
        // Logged with only a type, since this button has no on/off state.
        GameApplication.Instance.UnityAnalyticsCustom("setting", new Dictionary<string, object>() {
                { "type",SettingBtnEnum.GameCenter.ToString() },
        });
    }

    private void OnAimClick()
    {
        var img = CandyUtils.FindGameObject(gameObject, SettingBtnEnum.Aim.ToString()).GetComponent<Image>();
        // Both the saved flag and HandlePanel.IsInvertAim are updated, so the live setting and the
        // stored one stay in step.
        if (PlayerPrefs.GetInt("is_aim_on", 0) == 1)
        {
            PlayerPrefs.SetInt("is_aim_on", 0);
            HandlePanel.IsInvertAim = false;
            img.sprite = Resources.Load<Sprite>(btnSpritePath + "aim_off");
            GameApplication.Instance.UnityAnalyticsCustom("setting", new Dictionary<string, object>() {
                { "type",SettingBtnEnum.Aim.ToString() },
                { "isopen",false },
            });
        }
        else
        {
            PlayerPrefs.SetInt("is_aim_on", 1);
            HandlePanel.IsInvertAim = true;
            img.sprite = Resources.Load<Sprite>(btnSpritePath + "aim_on");
            GameApplication.Instance.UnityAnalyticsCustom("setting", new Dictionary<string, object>() {
                { "type",SettingBtnEnum.Aim.ToString() },
                { "isopen",true },
            });
        }
    }
}
