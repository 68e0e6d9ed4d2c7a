/*
 * Drives the in-level overlay: the home or continue screen, the level progress bar and the
 * countdown text. On awake it finds its children and plays the home-in or in animation, while a
 * static flag keeps the logo to the first panel created in the process. On start it hooks the
 * joystick's OnMoveStart, so the first touch after the overlay is shown plays the out animation.
 * The game calls SetTimeText, HideTime and the pause methods, and a level reborn event resets the
 * countdown display.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class InLevelPanel : EffectWidget
{
    /// <summary>
    /// Static, so it outlives each panel: only the first InLevelPanel built while the process runs
    /// shows the logo.
    /// </summary>
    static bool needShowLogo = true;
    /// <summary>
    /// An instance field that starts true, so the first SuperOnAwake or ShowPauseUI on a panel
    /// takes the home branch and later calls take the continue branch.
    /// </summary>
    bool needShowHome = true;


    bool isShow;
    private HandlePanel handlePanel;
    
    GameObject mLogoLayerGo;
    GameObject mHintLayerGo;
    GameObject mHintStartGo;
    GameObject mHintContinueGo;

    GameObject mTimeLayerGo;
    GameObject mTimeTextRootGo;
    Text mTimeText;
    Animator mAnimator;
    Animator mTimeTextRootAnimator;

    GameObject mLevelLayerGo;
    Text mNowLevelNumText;
    Text mNextLevelNumText;

    bool isCurrentHomeShow;
    bool isHurryColor;

    protected override void SuperOnAwake()
    {
        isShow = false;

        CandyUtils.AutoSetLabel(gameObject);

        mAnimator = gameObject.GetComponent<Animator>();
        mLogoLayerGo = CandyUtils.FindGameObject(gameObject, "LogoLayer");
        mHintLayerGo = CandyUtils.FindGameObject(gameObject, "HintLayer");
        mHintStartGo = CandyUtils.FindGameObject(mHintLayerGo, "@Inlevel:Hintstart");
        mHintContinueGo = CandyUtils.FindGameObject(mHintLayerGo, "@Inlevel:HintContinue");

        mLevelLayerGo = CandyUtils.FindGameObject(gameObject, "LevelLayer");
        var nowlevelGo = CandyUtils.FindGameObject(mLevelLayerGo, "NowLevel");
        mNowLevelNumText = CandyUtils.FindComponent<Text>(nowlevelGo, "num");
        var nextlevelGo = CandyUtils.FindGameObject(mLevelLayerGo, "NextLevel");
        mNextLevelNumText = CandyUtils.FindComponent<Text>(nextlevelGo, "num");

        mTimeLayerGo = CandyUtils.FindGameObject(gameObject, "TimeLayer");
        mTimeText = CandyUtils.FindComponent<Text>(mTimeLayerGo, "Time");
        mTimeTextRootGo = CandyUtils.FindGameObject(gameObject, "TimeTextRoot");
        mTimeTextRootAnimator = mTimeTextRootGo.GetComponent<Animator>();
        CandyUtils.FindGameObject(gameObject, "cloth").GetComponent<Button>().onClick.AddListener(() => PanelManager.Create<ChangeClothPanel>("UI/Prefabs/ChangeClothPanel", GameObject.Find("Canvas")));

        if(needShowHome)
        {
            mLogoLayerGo.SetActive(true);

            mHintStartGo.SetActive(true);
            mHintContinueGo.SetActive(false);

            needShowHome = false;
            mAnimator.Play("InLevelPanel@HomeIn");
            isCurrentHomeShow = true;
        }
        else
        {
            mLogoLayerGo.SetActive(false);

            mHintStartGo.SetActive(false);
            mHintContinueGo.SetActive(true);

            mAnimator.Play("InLevelPanel@In");
            isCurrentHomeShow = false;
        }


        // Runs after the branch above and overrides the logo visibility it set, so only the static
        // flag decides whether the logo shows.
        if(needShowLogo)
        {
            mLogoLayerGo.SetActive(true);
            needShowLogo = false;
        }
        else
        {
            mLogoLayerGo.SetActive(false);
        }

        // Removed again in OnDestroy; without that GameManager would keep calling Reborn on a
        // destroyed panel.
        GameManager.Instance.OnLevelReborn += Reborn;
    }

    protected override void SuperOnStart()
    {
        isShow = true;

        // The joystick is optional; without it nothing dismisses the overlay on touch.
        GameObject handleGo = CandyUtils.FindGameObject("Canvas", "HandlePanel");
        if (handleGo)
        {
            handlePanel = handleGo.GetComponent<HandlePanel>();
            handlePanel.OnMoveStart += OnContinueClick;
        }


        SetLevelInfo();
    }

    private void InitUI()
    {
        
    }

    private void OnContinueClick()
    {
        // isShow makes only the first joystick touch after showing play an out animation;
        // ShowPauseUI re-arms it.
        if (!isShow)
            return;
        if(isCurrentHomeShow)
        {
            mAnimator.Play("InLevelPanel@HomeOut");
            // The hint layer appears only on leaving the home screen at big level 1, sub level 1.
            if(GameManager.Instance.GetCurrentShowBigLevel() == 1 && GameManager.Instance.GetCurrentSubLevel() == 1)
                mHintLayerGo.SetActive(true);
        }
        else
        {
            mAnimator.Play("InLevelPanel@Out");
        }
        isCurrentHomeShow = false;

        isShow = false;


        GameApplication.Instance.TapticImpact(MTApplication.TapticImpactType.Light);
        SampleSound2D.PlayEffect("Button1");
    }

    public void SetLevelInfo()
    {
        int nowLevel = GameManager.Instance.GetCurrentShowBigLevel();
        int nextLevel = nowLevel + 1;
        mNowLevelNumText.text = nowLevel.ToString();
        mNextLevelNumText.text = nextLevel.ToString();

        int currentSubLevel = GameManager.Instance.GetCurrentSubLevel();

        // Sub-level markers are children named "1" to "3": with current sub level 2, marker 1 is
        // filled, marker 2 shows "now" and marker 3 shows neither.
        for(int subLevel = 1; subLevel <= 3; ++subLevel)
        {
            var subLevelGo = CandyUtils.FindGameObject(mLevelLayerGo, subLevel.ToString());
            var nowGo = CandyUtils.FindGameObject(subLevelGo, "now");
            var fillGo = CandyUtils.FindGameObject(subLevelGo, "fill");
            if(subLevel == currentSubLevel)
            {
                nowGo.SetActive(true);
                fillGo.SetActive(false);
            }
            else if(subLevel < currentSubLevel)
            {
                fillGo.SetActive(true);
                nowGo.SetActive(false);
            }
            else
            {
                fillGo.SetActive(false);
                nowGo.SetActive(false);
            }
        }
        
    }


    public void ShowPauseUI()
    {
        if (needShowHome)
        {
            mLogoLayerGo.SetActive(true);

            mHintStartGo.SetActive(true);
            mHintContinueGo.SetActive(false);

            needShowHome = false;
            mAnimator.Play("InLevelPanel@HomeIn");
        }
        else
        {
            mLogoLayerGo.SetActive(false);

            mHintStartGo.SetActive(false);
            mHintContinueGo.SetActive(true);

            mAnimator.Play("InLevelPanel@In");
        }

        isShow = true;
    }

    /// <summary>
    /// Plays the out animation without clearing isShow, so the next joystick touch can still run
    /// OnContinueClick.
    /// </summary>
    public void HidePauseUI()
    {
        mAnimator.Play("InLevelPanel@Out");
    }

    public void ShowTutorialUI()
    {
        mHintLayerGo.SetActive(false);

        var changeButtonGo = CandyUtils.FindGameObject(gameObject, "cloth");
        changeButtonGo.SetActive(false);

        var rankButtonGo = CandyUtils.FindGameObject(gameObject, "ranking");
        rankButtonGo.SetActive(false);
    }

    public void SetTimeText(float leftTime)
    {
        // Negative times show as zero.
        if (leftTime < 0)
            leftTime = 0;

        // isHurryColor makes each animation start once per crossing of the 3 second mark rather
        // than on every call.
        if (leftTime <= 3f && isHurryColor == false)
        {
            isHurryColor = true;
            mTimeTextRootAnimator.Play("TimeTextRoot@ShakeIn");
        }
        else if (leftTime > 3f && isHurryColor)
        {
            isHurryColor = false;
            mTimeTextRootAnimator.Play("TimeTextRoot@Idle");
        }

        // Invariant culture fixes the decimal point as '.', so the Replace always works: 5.25
        // gives "05.25", shown as "05:25".
        mTimeText.text = string.Format(CultureInfo.InvariantCulture, "{0:00.00}", leftTime).Replace('.', ':');
    }

    public void SetText(string text)
    {
        mTimeText.text = text;
    }

    public void HideTime()
    {
        mTimeTextRootAnimator.Play("TimeTextRoot@SpecialIn");
        SetText(StringTemplate.Tem("BonusLevel").text);
    }

    private void OnDestroy()
    {
        // During shutdown GameManager.Instance is not touched, and the unsubscribes are skipped.
        if (Singleton<GameManager>.applicationIsQuitting == false)
        {
            if (handlePanel)
            {
                handlePanel.OnMoveStart -= OnContinueClick;
            }

            GameManager.Instance.OnLevelReborn -= Reborn;
        }
    }

    private void Reborn()
    {
        mTimeTextRootAnimator.Play("TimeTextRoot@Idle");
        // Resetting isHurryColor first lets SetTimeText replay the shake if the restored time is
        // still 3 seconds or less.
        isHurryColor = false;
        SetTimeText(GameManager.Instance.mCurrentLeftTime);
    }
}
