/*
 * One skin card in the change-cloth panel. LoadItem must be called first: it runs Init to cache
 * the buttons and subscribe DoRefresh to the parent panel's OnUIRefresh, parses the item number
 * from the template key, loads the ball sprite and sets the lock state. Selecting, buying with
 * coins or buying through the store goes through GameManager, then CallRefresh asks the parent
 * panel to refresh. Each card subscribes DoRefresh to that panel's event, and DoRefresh shows
 * exactly one of the using, select or price boards, or none for store items.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LockItem : MonoBehaviour {

    ChangeClothPanel clothUI;
    GameManager.LockType lockState;
    Button elementBtn;
    Button coinButton;
    GameObject usingGo;
    Button selectButton;
    Text btnText;
    GameObject newIconGo;

    int itemNo;
    string itemKey = "";
    GameObject itemGo;
    ItemTemplate itemTemplate;

    void Awake()
    {
        
    }

    void Init()
    {
        clothUI = gameObject.GetComponentInParent<ChangeClothPanel>();

        elementBtn = gameObject.GetComponent<Button>();

        elementBtn.onClick.AddListener(OnElementClick);

        coinButton = CandyUtils.FindGameObject(gameObject, "priceboard").GetComponent<Button>();
        usingGo = CandyUtils.FindGameObject(gameObject, "usingboard");
        selectButton = CandyUtils.FindGameObject(gameObject, "useboard").GetComponent<Button>();
        
        coinButton.onClick.AddListener(OnCoinBtnClick);
        selectButton.onClick.AddListener(OnSelectBtnClick);

        

        clothUI.OnUIRefresh += DoRefresh;
    }

    void OnDestroy()
    {
        clothUI.OnUIRefresh -= DoRefresh;
    }

    public void LoadItem(string itemKeyStr)
    {
        Init();

        itemTemplate = ItemTemplate.Tem(itemKeyStr);
        string[] infos = itemTemplate.key.Split(':');
        // The number is the part after the first ':' in the key; if parsing fails itemNo stays 0.
        int.TryParse(infos[1], out itemNo);

        var image = CandyUtils.FindGameObject(gameObject, "Image").GetComponent<UnityEngine.UI.Image>();
        // The format pads to two digits, so item 7 loads ball_07.
        image.sprite = UnityEngine.Resources.Load<Sprite>(string.Format("Entities/Textures/ball/ball_{0:00}", itemNo));
        image.SetNativeSize();
        


        itemKey = itemKeyStr;
        lockState = GameManager.Instance.GetItemLockState(itemKeyStr);
        // An item the template marks as free but the save does not yet record as unlocked is
        // unlocked in the save here.
        if((GameManager.LockType)itemTemplate.LockType == GameManager.LockType.Unlock && lockState != GameManager.LockType.Unlock)
        {
            GameManager.Instance.UnlockItem(itemKeyStr);
            lockState = GameManager.LockType.Unlock;
        }

        DoRefresh();
    }

    void Start () {
		
	}

    void OnSelectBtnClick()
    {
        GameManager.Instance.SetCurrentBallNo(itemNo);

        CallRefresh();
    }



    void OnIapBtnClick()
    {
        GameApplication.Instance.IapBuy(itemTemplate.purchaseKey, (bool result, string productidentifier, string receipt) =>
        {
            if (result)
            {
                GameManager.Instance.UnlockItem(itemKey);
                CallRefresh();
            }
        });
    }

    void OnCoinBtnClick()
    {
        // Coins are spent only when the balance covers the price; otherwise a flying tip reports
        // too few coins.
        if(GameManager.Instance.GetCurrentCoin() >= itemTemplate.coin)
        {
            GameManager.Instance.UseCoin(itemTemplate.coin);
            GameManager.Instance.UnlockItem(itemKey);

            GameApplication.Instance.UnityAnalyticsCustom("usecoin", new Dictionary<string, object>
            {
                {"coinnum", itemTemplate.coin },
                {"unlockitem", itemKey }
            });

            // A purchase also equips the skin; OnSelectBtnClick refreshes, so the refresh after it
            // runs a second time.
            OnSelectBtnClick();
            CallRefresh();
            var particleGo = CandyUtils.InstantiatePrefab("Effect/clothParticle");
            particleGo.transform.position = transform.position;
            SampleSound2D.PlayEffect("Buy");

        }
        else
        {
            PanelManager.Create<FlyTipPanel>("UI/Prefabs/FlyTextUI", GameObject.Find("Canvas"), (FlyTipPanel panel) =>
            {
                panel.SetText(StringTemplate.Tem("tip:nocoin").text);
            }, PanelManager.CloseType.None, 0.9f, Ease.InOutSine, null, 0f);
        }
    }

    void OnElementClick()
    {
        // Tapping the card selects an owned skin, buys a coin skin or asks the store for an IAP
        // one.
        if(lockState == GameManager.LockType.Unlock)
        {
            OnSelectBtnClick();
        }
        else if(lockState == GameManager.LockType.CoinLock)
        {
            OnCoinBtnClick();
        }
        else if(lockState == GameManager.LockType.IapLock)
        {
            OnIapBtnClick();
        }
        
    }

    public void DoRefresh()
    {
        // A saved Unlock always wins; any other saved state is replaced by the template's lock
        // type.
        lockState = GameManager.Instance.GetItemLockState(itemKey);
        if(lockState != GameManager.LockType.Unlock)
        {
            lockState = (GameManager.LockType)itemTemplate.LockType;
        }

        // Every board is hidden and the idle animation played first, so a card that lost "using"
        // status does not keep the old board.
        usingGo.SetActive(false);
        selectButton.gameObject.SetActive(false);
        coinButton.gameObject.SetActive(false);
        transform.GetComponent<Animator>().Play("BallElement@Idle");

        switch(lockState)
        {
            case GameManager.LockType.Unlock:
                if(GameManager.Instance.GetCurrentBallNo() == itemNo)
                {
                    usingGo.SetActive(true);
                    transform.GetComponent<Animator>().Play("BallElement@Using");
                }
                else
                {
                    selectButton.gameObject.SetActive(true);
                }
                break;
            case GameManager.LockType.CoinLock:
                coinButton.gameObject.SetActive(true);
                CandyUtils.FindGameObject(coinButton.gameObject, "num").GetComponent<Text>().text = itemTemplate.coin.ToString();
                break;
            // Store-locked cards show no board; tapping the card itself starts the purchase.
            case GameManager.LockType.IapLock:
                break;
        }
    }

    void CallRefresh()
    {
        clothUI.RefreshUI();
    }
}
